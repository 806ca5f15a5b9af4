/*
 * Holds one army entry tied to a building, read from a UJObject and exposed through read-only
 * properties. The finish time is stored with DELAY_TIME already added, and HasAccUsed compares the
 * acceleration state with BATTRI_ACCEEFFECT_USE.
 */
using SelveLix.Data;

	public class CityCampArmy
	{
		private const int DELAY_TIME = 2;
		public const int BATTRI_ACCEFFECT_USE = 1;
		public const int BATTRI_ACCEFFECT_UNUSE = 0;

		public void LoadFromUJObject(UJObject param)
		{
			id = param.GetLong("id");
			cbid = param.GetLong("cbid");
			armyPrototypeId = param.GetInt("pid");
			aid = param.GetInt("aid");
			armyName = param.GetUtfString("name");
			count = param.GetInt("count");
			// Adds DELAY_TIME to the received value, so a "tftime" of 1000 is stored as 1002.
			// Callers only ever see the shifted value.
			finishTime = param.GetLong("tftime") + DELAY_TIME;
			accEffectState = param.GetInt("acceffect");
		}

		public long Id
		{
			get
			{
				return id;
			}
		}

		/// <summary>
		/// Exposes the value read from the "cbid" key under a different name.
		/// </summary>
		public long BuildingId
		{
			get
			{
				return cbid;
			}
		}

		public int Aid
		{
			get
			{
				return aid;
			}
		}

		public int ArmyPrototypeId
		{
			get
			{
				return armyPrototypeId;
			}
		}

		public string ArmyName
		{
			get
			{
				return armyName;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public long FinishTime
		{
			get
			{
				return finishTime;
			}
		}

		public bool HasAccUsed()
		{
			return accEffectState == BATTRI_ACCEFFECT_USE;
		}

		public int AccEffectState
		{
			get
			{
				return accEffectState;
			}
		}

		private long id;
		private long cbid;
		private int armyPrototypeId;
		private int aid;
		private string armyName;
		private int count;
		private long finishTime;
		private int accEffectState; //战斗队列使用0,1：未使用，已使用
	}
