/*
 * Holds a list of goods together with a truce state and finish time, a type and a current cash
 * amount. LoadFromUJObject fills all of them from one UJObject.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;

	public class GoodsContentData
	{
		private List<GoodsItemData> allGoods;
		private int truceState;
		private long truceFinishTime;
		private int type;
		private int curCash;

		public void LoadFromUJObject(UJObject param)
		{
			UJArray arr = param.GetUJArray("arrdata");
			// A new list is made on each load, so AllGoods is empty, not null, when "arrdata" is
			// missing.
			allGoods = new List<GoodsItemData>();
			if (arr != null)
			{
				for (int i = 0; i < arr.Size(); i++)
				{
					GoodsItemData goods = new GoodsItemData();
					goods.LoadFromUJObject(arr.GetUJObject(i));
					allGoods.Add(goods);
				}
			}

			UJObject truceObj = param.GetUJObject("objdata");
			// Without "objdata", the truce fields keep their previous values, which are zero on a
			// new instance.
			if (truceObj != null)
			{
				truceState = truceObj.GetInt("state");
				truceFinishTime = truceObj.GetLong("finish");
			}

			type = param.GetInt("type");
			curCash = param.GetInt("curcash");
		}

		public List<GoodsItemData> AllGoods
		{
			get
			{
				return allGoods;
			}
		}

		public int CurCash
		{
			get
			{
				return curCash;
			}
		}

		public long TruceFinishTime
		{
			get
			{
				return truceFinishTime;
			}
		}

		public int TruceState
		{
			get
			{
				return truceState;
			}
		}

		public int Type
		{
			get
			{
				return type;
			}
		}
    }
