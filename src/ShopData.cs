/*
 * Shop and VIP data are read from server messages. ShopContentData loads a list of
 * ShopProductData, each of which splits its raw product id into a device type and a product id.
 * ShopVipItemData parses a packed privilege string into key and text pairs through
 * AnalysisArivlegeStr. StoreKitServerPaymentData is a settable holder for a completed payment's
 * receipt, product identifier and states, filled by callers rather than by a loader.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SelveLix.Data;

/// <summary>
/// Container for one shop page, holding the product list, a type and the current cash, all read in
/// one LoadFromUJObject call; AllShopProducts is null until then.
/// </summary>
public class ShopContentData {
    private List<ShopProductData> allShopProducts;
    private int type;
    private int curCash;

    public ShopContentData() {
    }

    /// <summary>
    /// Rebuilds the product list on every call; a missing "arrdata" array gives an empty list, and
    /// each product is logged with its product id and device type as it is added.
    /// </summary>
    public void LoadFromUJObject(UJObject param) {
        UJArray array = param.GetUJArray("arrdata");

        allShopProducts = new List<ShopProductData>();
        if (array != null){
            for (int i = 0; i < array.Size(); i++){
                ShopProductData spd = new ShopProductData();
                spd.LoadFromUJObject(array.GetUJObject(i));
                Debug.Log("ShopContentData [" + i + "] : " + spd.ProductID + "   : " + spd.DeviceType);
                allShopProducts.Add(spd);
            }
        }
        // type and curcash are read after the products and do not depend on them.
        type = param.GetInt("type");
        curCash = param.GetInt("curcash");
    }

    public List<ShopProductData> AllShopProducts {
        get {
            return allShopProducts;
        }
    }

    public int CurCash {
        get {
            return curCash;
        }
    }

    public int Type {
        get {
            return type;
        }
    }
}


/// <summary>
/// 此类用来装在服务器端上游戏道具数据
/// </summary> 
public class ShopProductData
{
    /// <summary>
    /// 游戏里道具ID
    /// </summary> 
    private int gid;
    /// <summary>
    /// 服务器返回的道具名
    /// </summary> 
    private string name;
    /// <summary>
    /// 道具类型们
    /// 1¥
    /// 11补给包
    /// 12特惠包
    /// 2礼券商店
    /// 21钻石商店
    /// 22其他补给
    /// 3小狗商店
    /// </summary> 
    private int type;

    /// <summary>
    /// 道具ID
    /// </summary> 
    private int itemId;
    /// <summary>
    /// 道具售出价格
    /// </summary> 
    private float sellPrice;
    /// <summary>
    /// 道具购买价格
    /// </summary> 
    private float buyPrice;
    /// <summary>
    /// 买上架销售时间
    /// </summary> 
    private long startTime;
    /// <summary>
    /// 下架时间
    /// </summary> 
    private long endTime;
    /// <summary>
    /// 商店里出现顺序
    /// </summary> 
    private int sortId;
    /// <summary>
    /// 道具描述
    /// </summary> 
    private string desc;
    /// <summary>
    /// 道具数量
    /// </summary>
    private int count;
    /// <summary>
    /// Product ID
    /// </summary>
    private string productID;
    /// <summary>
    /// 设备类型
    /// </summary>
    private int deviceType;
    /// <summary>
    /// 商店图标
    /// </summary>
    private int shopIcon;
    /// <summary>
    /// 促销图标
    /// </summary>
    private int hotIcon;
    private int channelType;
    
    /// <summary>
    /// init
    /// </summary> 
    public ShopProductData()
    {
    }
    /// <summary>
    /// 装载数据
    /// </summary> 
    public void LoadFromUJObject(UJObject param)
    {
        // Fields are read one key at a time; prices come in as floats and the shelf times as
        // longs.
        gid = param.GetInt ("gid");
        name = param.GetUtfString ("name");
        type = param.GetInt ("type");
        
        itemId = param.GetInt ("itemid");
        
        sellPrice = param.GetFloat ("sprice");
        
        buyPrice = param.GetFloat ("bprice");
        
        startTime = param.GetLong ("stime");
        
        endTime = param.GetLong ("etime");
        
        sortId = param.GetInt ("sortid");
        
        desc = param.GetUtfString ("desc");
        
        count = param.GetInt ("count");
        
        productID = param.GetUtfString("productid");

        // For example, a raw value "2@pack_a" yields deviceType 2 and productID "pack_a". When
        // productid is null or empty, both the device type and the raw value are left as they are,
        // so a fresh instance keeps deviceType 0.
        if (!string.IsNullOrEmpty(productID))
        {
            //product id中带有设备类型
            //格式为  devicetype@productid 
            string[] splitArry = productID.Split(new char[]{ '@' },StringSplitOptions.RemoveEmptyEntries); 
            // int.Parse on the text before '@' requires the device part to be numeric; empty
            // pieces from repeated '@' are dropped before indexing, and the product id is the
            // second remaining piece.
            deviceType = int.Parse(splitArry[0]);
            productID = splitArry[1]; 

        }
        
        shopIcon=param.GetInt("icon");
        
        hotIcon=param.GetInt("hot"); 
    }
    /// <summary>
    /// 获得游戏道德描述
    /// </summary> 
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
    /// <summary>
    /// 获得下架时间
    /// </summary> 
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
    /// <summary>
    /// 获得道具ID
    /// </summary> 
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
    /// <summary>
    /// 获得游戏道具名字
    /// </summary> 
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
    /// <summary>
    /// 获得商店里出现位置
    /// </summary> 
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
    /// <summary>
    /// 获得上架开始时间
    /// </summary> 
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
    /// <summary>
    /// 获得道具类型
    /// </summary> 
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
    /// <summary>
    /// BuyPrice, SellPrice and Count are read-only, while name, type, times, sort order and
    /// description have setters.
    /// </summary>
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
    /// <summary>
    /// 游戏里道具ID
    /// </summary> 
    public int Gid
    {
        get
        {
            return gid;
        }
    }

    /// <summary>
    /// AppStore的ProductID
    /// </summary>  
    public string ProductID
    {
        get
        {
            return productID;
        }
    }
    /// <summary>
    /// 商店图标
    /// </summary>
    public int ShopIcon
    {
        get
        {
            return shopIcon;
        }
    }

    /// <summary>
    /// 促销图标
    /// </summary>
    public int HotIcon
    {
        get
        {
            return hotIcon;
        }
    }
    /// <summary>
    /// 设备类型
    /// </summary>
    public int DeviceType
    {
        get
        {
            return deviceType;
        }
    }
    /// <summary>
    /// 是否显示促销标签
    /// </summary>
    public bool isHot()
    {
        // Any nonzero hot icon id, positive or negative, marks the product as hot; only 0 gives
        // false.
        return hotIcon==0?false:true;
    }
}

/// <summary>
/// VIP offer fields (vid, name, cost, duration) plus cvid, cid, expire and cretime read from the
/// same message, with a parsed privilege list.
/// </summary>
public class ShopVipItemData
{
    private int vid;
    private string vname;
    private string desc;
    private int costCash;
    private int durtime;
    private List<KeyValuePair<int, KeyValuePair<string, string>>> privleges;

    private long cvid;
    private long cid;
    private long expire;
    private long cretime;

    /// <summary>
    /// init
    /// </summary>
    public ShopVipItemData()
    {
    }

    /// <summary>
    /// Reads the offer and record fields, then replaces the privilege list with a freshly parsed
    /// one.
    /// </summary>
    public void LoadFromUJObject(UJObject param)
    {
        vid = param.GetInt("vid");
        vname = param.GetUtfString("vname");
        desc = param.GetUtfString("desc");
        costCash = param.GetInt("costcash");
        durtime = param.GetInt("durtime");

        cvid = param.GetLong("cvid");
        cid = param.GetLong("cid");
        expire = param.GetLong("expire");
        cretime = param.GetLong("cretime");

        // The raw "privlege" text is parsed once at load; Privleges then returns the parsed list.
        string privleges = param.GetUtfString("privlege");
        this.privleges = this.AnalysisArivlegeStr(privleges); 

    }

    /// <summary>
    /// 解析特权字符串
    /// 
    /// 特权描述：@父级特权  overlord表示能访问男爵，剿匪功能， 由overlord@##$xxx 这种方式来表示

    /// </summary>
    /// <param name="privlegeStr"></param>
    /// <returns></returns>
    public List<KeyValuePair<int, KeyValuePair<string, string>>> AnalysisArivlegeStr(string privlegeStr)
    {
        // Entries are separated by '&' and each gives one pair in input order; a null string
        // returns an empty list.
        List<KeyValuePair<int, KeyValuePair<string, string>>> result = new List<KeyValuePair<int, KeyValuePair<string, string>>>();

        if (privlegeStr == null)
        {
            return result;
        }

        //解析特权用&分隔每一个特权
        string[] privalegeArray = privlegeStr.Split('&');
        for (int i = 0; i < privalegeArray.Length; i++)
        {
            // Every entry yields exactly one pair, so the result count equals the number of
            // '&'-separated pieces, empty pieces included.
            KeyValuePair<int, KeyValuePair<string, string>> item;
            KeyValuePair<string, string> secondPart;

            //分隔父级特权 @
            int indexOfAtSplit = privalegeArray[i].IndexOf('@');

            //没有父级特权
            if (indexOfAtSplit == -1)
            {
                // An entry without '@' is keyed by its position i and gets two empty strings, so
                // "abc" as the third entry becomes (2, ("", "")).
                secondPart = new KeyValuePair<string, string>(string.Empty, string.Empty);
                item = new KeyValuePair<int, KeyValuePair<string, string>>(i, secondPart);
            }
            //有父级特权
            else
            {
                // Text before the first '@' is parsed as the int key, and the rest is split at its
                // first '$': "5@abc$def" gives (5, ("abc", "def")), and "5@a$b$c" gives (5, ("a",
                // "b$c")).
                int groupType = int.Parse(privalegeArray[i].Substring(0, indexOfAtSplit));
                string substr = privalegeArray[i].Substring(indexOfAtSplit + 1, privalegeArray[i].Length - indexOfAtSplit - 1);
                int index = substr.IndexOf('$');
                // secondPart holds the name before '$' and the text after it.
                secondPart = new KeyValuePair<string, string>(
                    substr.Substring(0, index),
                    substr.Substring(index + 1, substr.Length - index - 1)
                );

                item = new KeyValuePair<int, KeyValuePair<string, string>>(groupType, secondPart);
            }
                result.Add(item);
        }

        return result;
    }


    public long Cid
    {
        get
        {
            return cid;
        }
    }

    public int CostCash
    {
        get
        {
            return costCash;
        }
    }

    public long Cretime
    {
        get
        {
            return cretime;
        }
    }

    public long Cvid
    {
        get
        {
            return cvid;
        }
    }

    public string Desc
    {
        get
        {
            return desc;
        }
    }

    public int Durtime
    {
        get
        {
            return durtime;
        }
    }

    public long Expire
    {
        get
        {
            return expire;
        }
    }

    public int Vid
    {
        get
        {
            return vid;
        }
    }

    public string Vname
    {
        get
        {
            return vname;
        }
    }

    /// <summary>
    /// Privleges is null until LoadFromUJObject runs; after a load it is never null, since the
    /// parser returns an empty list for a null string.
    /// </summary>
    public List<KeyValuePair<int, KeyValuePair<string, string>>> Privleges
    {
        get
        {
            return privleges;
        }
    }

}

/// <summary>
/// 购买成功以后的信息
/// </summary>
public class StoreKitServerPaymentData
{
    /// <summary>
    /// 不是唯一性的标志
    /// </summary>
    long serverProid;
    /// <summary>
    /// Receipt text is kept as given by the setter; this class does no encoding or checking of it.
    /// </summary>
    string base64EncodedTransactionReceipt;
    string productIdentifier;

    /// <summary>
    /// iapState and testState are plain ints with no defined values here; like the other three
    /// fields, they are only set through public setters after the parameterless constructor.
    /// </summary>
    int iapState;
    int testState;
    /// <summary>
    /// init
    /// </summary>
    public StoreKitServerPaymentData()
    {
    }

    /// <summary>
    /// 是不是测试产品
    /// </summary>
    public int TestState
    {
        get
        {
            return testState;
        }
        set
        {
            testState = value;
        }
    }

    /// <summary>
    /// 要返给服务器的数据
    /// </summary>
    public string Base64EncodedTransactionReceipt
    {
        get
        {
            return base64EncodedTransactionReceipt;
        }
        set
        {
            base64EncodedTransactionReceipt = value;
        }
    }

    public int IapState
    {
        get
        {
            return iapState;
        }
        set
        {
            iapState = value;
        }
    }

    public string ProductIdentifier 
    {
        get
        {
            return productIdentifier;
        }
        set
        {
            productIdentifier = value;
        }
    }

    /// <summary>
    /// 由此id 唯一性创建了此
    /// </summary>
    public long ServerProid
    {
        get
        {
            return serverProid;
        }
        set
        {
            serverProid = value;
        }
    }

    public override string ToString()
    {
        // The full receipt string is part of the output.
        return string.Format("[StoreKitServerPaymentData: TestState={0}, Base64EncodedTransactionReceipt={1}, IapState={2}, ProductIdentifier={3}, ServerProid={4}]", TestState, Base64EncodedTransactionReceipt, IapState, ProductIdentifier, ServerProid);
    }
}
