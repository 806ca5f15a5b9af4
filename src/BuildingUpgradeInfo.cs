/*
 * Pairs a building's current-level data with its next-level data. LoadFromUJObject builds new
 * instances of both from the "curdata" and "nexdata" sub-objects, replacing any earlier pair, and
 * the properties expose them read-only.
 */
using SelveLix.Data;

	public class BuildingUpgradeInfo
	{
		public BuildingUpCurLevelData CurData
		{
			get
			{
				return curData;
			}
		}

		public BuildingUpNextLevelData NextData
		{
			get
			{
				return nextData;
			}
		}

		public void LoadFromUJObject(UJObject param)
		{
			curData = new BuildingUpCurLevelData();
			curData.LoadFromUJObject(param.GetUJObject("curdata"));
			nextData = new BuildingUpNextLevelData();
			nextData.LoadFromUJObject(param.GetUJObject("nexdata"));
		}

		private BuildingUpCurLevelData curData;
		private BuildingUpNextLevelData nextData;
	}
