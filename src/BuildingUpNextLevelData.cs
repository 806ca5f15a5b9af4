/*
 * Describes what a building's next upgrade would need, or that no upgrade remains.
 * LoadFromUJObject reads the "lfull" flag first and uses it to choose which keys to read. The
 * max-level branch stores only a description, while the next-level branch reads the level, the
 * costs, the timings and the list of required buildings. AdditionRes is read in every case, and
 * HasAddition reports whether it is positive.
 */
using System.Collections.Generic;
using SelveLix.Data;


	public class BuildingUpNextLevelData
	{
		public const int LFULL_NEXT_LEVEL = 0;
		public const int LFULL_MAX = 1;

		public void LoadFromUJObject(UJObject param)
		{
			levelFull = param.GetInt("lfull");
			// A fresh list is made on each load, so RequireBuildings is empty rather than null
			// when the flag is LFULL_MAX or any other value, or when "rbps" is absent.
			requireBuildings = new List<CityRequireConditonData>();
			additionRes = param.GetFloat("addition");
			// Fields of the branch not taken are left untouched, so on a reused instance they keep
			// values from an earlier load.
			switch (levelFull)
			{
				case LFULL_MAX:
					maxLevelDesc = param.GetUtfString("info");
					break;
				case LFULL_NEXT_LEVEL:
					nextLevel = param.GetInt("nlevel");
					nextDesc = param.GetUtfString("ndes");
					costGood = param.GetInt("cgold");
					costFood = param.GetInt("cfood");
					costWood = param.GetInt("cwood");
					costStone = param.GetInt("cstone");
					costIron = param.GetInt("ciron");
					costTime = param.GetLong("ctime");
					actTime = param.GetLong("acttime");
					UJArray requestBuildings = param.GetUJArray("rbps");
					// Each array entry becomes one CityRequireConditonData, and the list keeps the
					// array's order.
					if (requestBuildings != null)
					{
						int size = requestBuildings.Size();
						for (int i = 0; i < size; i++)
						{
							UJObject uj = requestBuildings.GetUJObject(i);
							CityRequireConditonData requireBuilding = new CityRequireConditonData();
							requireBuilding.LoadFromUJObject(uj);
							requireBuildings.Add(requireBuilding);
						}
					}
					break;
				default:break;
			}
			
		}

		public long ActTime
		{
			get
			{
				return actTime;
			}
		}

		public int CostFood
		{
			get
			{
				return costFood;
			}
		}

		public int CostGood
		{
			get
			{
				return costGood;
			}
		}

		public int CostIron
		{
			get
			{
				return costIron;
			}
		}

		public int CostStone
		{
			get
			{
				return costStone;
			}
		}

		public long CostTime
		{
			get
			{
				return costTime;
			}
		}

		public int CostWood
		{
			get
			{
				return costWood;
			}
		}

		public int LevelFull
		{
			get
			{
				return levelFull;
			}
		}

		public string MaxLevelDesc
		{
			get
			{
				return maxLevelDesc;
			}
		}

		public string NextDesc
		{
			get
			{
				return nextDesc;
			}
		}

		public int NextLevel
		{
			get
			{
				return nextLevel;
			}
		}

		public List<CityRequireConditonData> RequireBuildings
		{
			get
			{
				return requireBuildings;
			}
		}

		public float AdditionRes
		{
			get
			{
				return additionRes;
			}
		}

		public bool HasAddition()
		{
			return additionRes > 0;
		}

		private int levelFull;
		private int costGood;
		private int costFood;
		private int costWood;
		private int costStone;
		private int costIron;
		private long costTime;
		private long actTime;
		private string nextDesc;
		private int nextLevel;
		private string maxLevelDesc;
		private List<CityRequireConditonData> requireBuildings; //升级要求的建筑
		private float additionRes; //提升资源
	}
