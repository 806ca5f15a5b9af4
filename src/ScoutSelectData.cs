/*
 * Holds one scout option read from a UJObject. The "cash" key fills CostJade and "name" fills
 * Desc, while the scout type is read but has no property.
 */
using SelveLix.Data;


	public class ScoutSelectData
	{
		private int id;
		private int scoutType;
		private int costJade;
		private string desc;

		public void LoadFromUJObject(UJObject param)
		{
			id = param.GetInt("id");
			costJade = param.GetInt("cash");
			scoutType = param.GetInt("type");
			desc = param.GetUtfString("name");
		}

		public int CostJade
		{
			get
			{
				return costJade;
			}
		}

		public string Desc
		{
			get
			{
				return desc;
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
