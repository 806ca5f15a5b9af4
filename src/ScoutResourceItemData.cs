/*
 * Holds one scouted resource entry read from a UJObject: its name, a display id from "disid" and a
 * count, all exposed read-only.
 */
using SelveLix.Data;


	public class ScoutResourceItemData
	{
		private string resName;
		private int displayId;
		private int count;

		public void LoadFromUJObject(UJObject param)
		{
			resName = param.GetUtfString("name");
			displayId = param.GetInt("disid");
			count = param.GetInt("count");
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public int DisplayId
		{
			get
			{
				return displayId;
			}
		}

		public string ResName
		{
			get
			{
				return resName;
			}
		}
	}
