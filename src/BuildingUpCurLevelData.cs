/*
 * Holds a snapshot of a building's current level read from a UJObject. LoadFromUJObject copies
 * seven keyed values into private fields, and read-only properties expose them; Tid is the only
 * one that can be reassigned afterward.
 */
using SelveLix.Data;

	public class BuildingUpCurLevelData
	{
		public void LoadFromUJObject(UJObject param)
		{
			cbid = param.GetLong("cbid");
			bid = param.GetLong("bid");
			tid = param.GetInt("tid");
			name = param.GetUtfString("name");
			desc = param.GetUtfString("des");
			level = param.GetInt("level");
			// The "func" key fills BuildingType, so the wire key and the property name differ.
			buildingType = param.GetInt("func");
		}

		public long Bid
		{
			get
			{
				return bid;
			}
		}

		public int BuildingType
		{
			get
			{
				return buildingType;
			}
		}

		public long Cbid
		{
			get
			{
				return cbid;
			}
		}

		public string Desc
		{
			get
			{
				return desc;
			}
		}

		public int Level
		{
			get
			{
				return level;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public int Tid
		{
			get
			{
				return tid;
			}
			set
			{
				tid = value;
			}
		}

		private long cbid;
		private long bid;
		private int tid;
		private string name;
		private string desc;
		private int level;
		private int buildingType;
	}
