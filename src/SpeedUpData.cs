/*
 * Holds a speed-up offer for one timed task: the target id, the current jade, the remaining and
 * finish times, and a type, with the ACCELERATE_TYPE constants naming values 1 to 9. It also holds
 * an array of speed-up options parsed from "data" into SpeedUpItemData.
 */
using System;
using SelveLix.Data;


	public class SpeedUpData
	{
		public const int ACCELERATE_TYPE_BUILDING = 1;
		public const int ACCELERATE_TYPE_CROP = 2;
		public const int ACCELERATE_TYPE_ARMY = 3;
		public const int ACCELERATE_TYPE_GENERAL = 4;
		public const int ACCELERATE_TYPE_LEA_BUILDING = 5;
		public const int ACCELERATE_TYPE_LEA_CROP = 6;
		public const int ACCELERATE_TYPE_SEEK = 7;
		public const int ACCELERATE_TYPE_TECHNOLOGY = 8;
		public const int ACCELERATE_TYPE_GERERAL_UPGRADE_STAR = 9;
		

		public void LoadFromUJObject(UJObject param)
		{
			// The "id" key fills BuildingId whatever the type is.
			buildingId = param.GetLong("id");
			curJade = param.GetInt("curcash");
			remainTime = param.GetLong("remtim");
			finishTime = param.GetLong("finish");
			type = param.GetInt("type");
			UJArray speedUpArr = param.GetUJArray("data");
			// The array is sized to match "data" and replaced on each load that has it. Without
			// "data", it stays null on a new instance or keeps the earlier array.
			if (speedUpArr != null)
			{
				requireSpeedUps = new SpeedUpItemData[speedUpArr.Size()];
				for (int i = 0; i < requireSpeedUps.Length; i++)
				{
					requireSpeedUps[i] = new SpeedUpItemData();
					requireSpeedUps[i].LoadFromUJObject(speedUpArr.GetUJObject(i));
				}
			}
		}

		public int CurJade
		{
			get
			{
				return curJade;
			}
		}

		public SpeedUpItemData[] RequireSpeedUps
		{
			get
			{
				return requireSpeedUps;
			}
		}

		/// <summary>
		/// Returns true when the array holds at least one option.
		/// </summary>
		public bool HasItems()
		{
			return requireSpeedUps.Length > 0;
		}

		public long RemainTime
		{
			get
			{
				return remainTime;
			}
		}

		public int Type
		{
			get
			{
				return type;
			}
		}
		public long BuildingId
		{
			get
			{
				return buildingId;
			}
		}

		public long FinishTime {
			get {
				return finishTime;
			}
		}


		private int curJade;
		private long remainTime;
		private long finishTime;
		private SpeedUpItemData[] requireSpeedUps;
		private int type;
		private long buildingId;
	}
