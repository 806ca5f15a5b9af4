/*
 * Holds one speed-up option read from a UJObject: its id, name, type, cash cost, state and
 * acceleration time.
 */
using System;
using SelveLix.Data;


	public class SpeedUpItemData
	{
		public const int COMPLETE_AT_ONCE = -1;

		private int id;
		private string desc;
		private int type;
		private int costCash;
		private int state;
		private int accTime;

		public void LoadFromUJObject(UJObject param)
		{
			id = param.GetInt("id");
			desc = param.GetUtfString("name");
			type = param.GetInt("type");
			costCash = param.GetInt("cash");
			state = param.GetInt("stae");
			accTime = param.GetInt("acctime");
		}

		public int CostCash
		{
			get
			{
				return costCash;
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

		public int State
		{
			get
			{
				return state;
			}
		}

		public int Type
		{
			get
			{
				return type;
			}
		}

		public int AccTime
		{
			get
			{
				return accTime;
			}
		}

		/// <summary>
		/// Returns true only when AccTime equals COMPLETE_AT_ONCE, which is -1. Any other value,
		/// including 0, gives false.
		/// </summary>
		public bool IsCompleteAtOnce()
		{
			return accTime == COMPLETE_AT_ONCE;
		}
	}
