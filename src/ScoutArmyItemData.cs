/*
 * Holds one scouted army or defense entry read from a UJObject: an id, an army id, a name, a type,
 * a count and a display id taken from the "icon" key. All of them are exposed read-only.
 */
using SelveLix.Data;


	public class ScoutArmyItemData
	{
		private int id;
		private string armyName;
		private long armyId;
		private int armyType;
		private int count;
		private int displayId;

		public void LoadFromUJObject(UJObject param)
		{
			id = param.GetInt("id");
			// ArmyId is a long read from "aid" and is separate from the int Id.
			armyId = param.GetLong("aid");
			armyName = param.GetUtfString("name");
			armyType = param.GetInt("type");
			count = param.GetInt("count");
			displayId = param.GetInt("icon");
		}

		public int DisplayId
		{
			get
			{
				return displayId;
			}
		}

		public long ArmyId
		{
			get
			{
				return armyId;
			}
		}

		public string ArmyName
		{
			get
			{
				return armyName;
			}
		}

		public int ArmyType
		{
			get
			{
				return armyType;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public int Id
		{
			get
			{
				return id;
			}
		}
	}
