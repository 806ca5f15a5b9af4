/*
 * Describes one shop goods item read from a UJObject: its ids, name, type, prices, time window,
 * sort order, description and count. The "productid" value is split on '@' into a device type and
 * the product id that is finally stored. Several properties have setters, so callers can edit the
 * item after loading. Public fields for order and payment details sit alongside but are not filled
 * by LoadFromUJObject.
 */
using System;
using SelveLix.Data;


	public class GoodsItemData
	{
		private int gid;
		private string name;
		private int type;
		private int itemId;
		private float sellPrice;
		private float buyPrice;
		private long startTime;
		private long endTime;
		private int sortId;
		private string desc;
		private int count;
		private string productID;
		private int deviceType;

		public void LoadFromUJObject(UJObject param)
		{
			gid = param.GetInt("gid");
			name = param.GetUtfString("name");
			type = param.GetInt("type");
			itemId = param.GetInt("itemid");
			// The buy and sell prices are read as floats and exposed read-only.
			sellPrice = param.GetFloat("sprice");
			buyPrice = param.GetFloat("bprice");
			startTime = param.GetLong("stime");
			endTime = param.GetLong("etime");
			sortId = param.GetInt("sortid");
			desc = param.GetUtfString("desc");
			count = param.GetInt("count");
			productID = param.GetUtfString("productid");
			// Example: "3@abc" yields DeviceType 3 and ProductID "abc". Because of
			// RemoveEmptyEntries, "@3@abc" splits the same way. A null or empty value leaves
			// deviceType unchanged.
			if (!string.IsNullOrEmpty(productID))
			{
				string[] productInfo = productID.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
				deviceType = int.Parse(productInfo[0]);
				productID = productInfo[1];
			}
		}

		public string Desc
		{
			get
			{
				return desc;
			}
            set
            {
                desc = value;
            }
		}

		public long EndTime
		{
			get
			{
				return endTime;
			}
            set
            {
                endTime = value;
            }
		}

		public int ItemId
		{
			get
			{
				return itemId;
			}
            set
            {
                itemId = value;
            }
		}

		public string Name
		{
			get
			{
				return name;
			}
            set
            {
                name = value;
            }
		}

		public int SortId
		{
			get
			{
				return sortId;
			}
            set
            {
                sortId = value;
            }
		}

		public long StartTime
		{
			get
			{
				return startTime;
			}
            set
            {
                startTime = value;
            }
		}

		public int Type
		{
			get
			{
				return type;
			}
            set
            {
                type = value;
            }
		}

		public float BuyPrice
		{
			get
			{
				return buyPrice;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
		}

		public float SellPrice
		{
			get
			{
				return sellPrice;
			}
		}

		public int Gid
		{
			get
			{
				return gid;
			}
		}

        public string ProductID
        {
            get { return productID; }
        }

        public int DeviceType
        {
            get { return deviceType; }
        }

        /// <summary>
        /// LoadFromUJObject does not set these fields, so they stay null or zero until they are
        /// assigned from outside.
        /// </summary>
        public string orderId;
        public string productName;
        public double price;
        public double oriPrice;
        public int productCount;
        public string payDesc;

    }
