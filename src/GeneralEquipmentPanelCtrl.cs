/*
 * Runs the general equipment panel and all of its server traffic. InitPanel stores the general and
 * the close callback and starts a chain of requests. The bag reply fills the bag control and,
 * until the panel is inited, asks for the general list. The list reply picks a general if none was
 * given and asks for its detail, and the detail reply fills the equipment control and, the first
 * time, shows the panel. Every Send method builds a UJObject under a command code, and OnResponse
 * routes replies by that code to handlers that show the server message when state is not 1.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;

// 武将装备面版
public class GeneralEquipmentPanelCtrl : MonoBehaviour
{
    // 控件
    public UIButton closeBtn; 
    public UIPanelBase contentPanel;
    /// <summary>
    /// bagCtrl receives each loaded bag list, equipCtrl the general detail and repair costs, and
    /// attrCtrl is reset with null when the panel closes.
    /// </summary>
    public BagContCtrl bagCtrl;
    public EquipmentAttrConCtrl attrCtrl;
    public GeneralEquipmentContCtrl equipCtrl;

    // 客户端
    NetClient client;       

    // 主内容面版是否初始化
    public bool inited;

    // 当前武将
    public GeneralInfo curGen; 

    // 武将列表
    public PageList<GeneralAttributeData> genList;

    // 包裹列表
    List<BagItem> bagItemList;

    // City Manager
    private CityManager cityManager;

    // 关闭事件
    private Util.UIEventHandler closeEventHandler;

    // 初始化网络
    void Awake()
    {
        cityManager = FindObjectOfType(typeof(CityManager)) as CityManager;
        client = SelveLixManager.Instance.Client;
        // Listening starts in Awake, so replies are handled from then on, not only after
        // InitPanel.
        client.AddResponseListener(OnResponse);
    }

    // 初始化事件
    void Start()
    {
        closeBtn.SetValueChangedDelegate(OnPressClose);
    }

    // 初始化Panel
    public void InitPanel(GeneralInfo gen, Util.UIEventHandler closeEventHandler1)
    {
        // The callback is invoked once on close and then cleared, so each opening needs its own
        // callback.
        closeEventHandler = closeEventHandler1;
        curGen = gen;

        // 加载出包裹列表
        SendLoadBag(true);
    }

    #region Action Request

    // 加载出包裹列表
    public void SendLoadBag(bool syn)
    {
        UJObject param = UJObject.NewInstance();
        // The reply to command 2000 is handled by SendLoadBag_Itnl.
        client.SendRequest(2000, param, syn);
    }

    // 发出请求获取该玩家的武将列表
    public void SendLoadMyGenList()
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("cid", UserManager.Instance.playerInfo.CityId);
        // LoadMyGenList_Itnl ignores any 502 reply whose sid is not 2, so this value has to match
        // that check.
        param.PutInt("sid", 2);
        client.SendRequest(502, param);
    }

    // 发出请求获得自己武将详细列表
    public void SendLoadMyGeneralDetail(long cgid, bool syn)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("cgid", cgid);
        // LoadMyGeneralDetail_Itnl ignores any 503 reply whose sid is not 5.
        param.PutInt("sid", 5);
        client.SendRequest(503, param, syn);
    }

    // 添加武将装备
    public void PutEquipment(long generalId, long itemId)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("cgid", generalId);
        param.PutLong("iiid", itemId);
        // Putting on and taking off share command 509 and differ by operate 1 or 2. Either reply
        // reloads only the current general's detail.
        param.PutInt("operate", 1);
        client.SendRequest(509, param, true);
    }

    // 卸下武将装备
    public void DropEquipment(long generalId, long itemId, int slot)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("cgid", generalId);
        param.PutLong("iiid", itemId);
        param.PutInt("operate", 2);
        // Only taking off sends a slot.
        param.PutInt("slot", slot);
        client.SendRequest(509, param, true);
    }

    // 发出请求整理包裹
    public void SendTidyBag()
    {
        UJObject param = UJObject.NewInstance();
        client.SendRequest(2001, param);
    }

    // 发出请求维修
    public void SendRepair(long itemId)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("iiid", itemId);
        client.SendRequest(2102, param);
    }

    // 发出请求维修全部
    public void SendRepairAll()
    {
        UJObject param = UJObject.NewInstance();
        client.SendRequest(2104, param);
    }

	// 发出请求出售
	public void SendSell(long itemId)
	{
		UJObject param = UJObject.NewInstance();
        param.PutLong("iiid", itemId);
		client.SendRequest(2103, param);
	}

	// 发出请求强化
	public void SendLoadUpgrade(long itemId)
	{
		UJObject param = UJObject.NewInstance();
		param.PutLong("iiid", itemId);
		client.SendRequest(2100, param);
	}

    // 发出请求强化
    public void SendUpgrade(long itemId, float rate)
    {
        UJObject param = UJObject.NewInstance();
        param.PutLong("iiid", itemId);
        param.PutFloat("rate", rate);
        client.SendRequest(2101, param);
    }

    // 发送请求维修消耗
    public void SendRepairCost(int type, long itemId)
    {
        UJObject param = UJObject.NewInstance();
        param.PutInt("type", type);
        param.PutLong("iiid", itemId);
        client.SendRequest(2105, param);
    }

    // 更新包裹道具位置请求
    public void SendUpdateBagItemSlot(params BagItem[] itemList)
    {
        // Each item becomes one entry with its id and slot; an empty call sends an empty data
        // array.
        UJObject param = UJObject.NewInstance();
        UJArray arr = UJArray.NewInstance();

        foreach (BagItem item in itemList)
        {
            UJObject itemObject = UJObject.NewInstance();
            itemObject.PutLong("iiid", item.id);
            itemObject.PutInt("slot", item.slot);
            arr.AddUJObject(itemObject);
        }

        param.PutUJArray("data", arr);
        client.SendRequest(2002, param, false);
    }

    #endregion

    #region Action Response
    // 加载出包裹列表回应
    void OnLoadBag(List<BagItem> itemList)
    {
        bagItemList = itemList;
        bagCtrl.Init(bagItemList);

        // 判断是否初始化成功
        if (!inited)
        {
            SendLoadMyGenList();
        }
    }

    // 加载出武将列表回应
    void OnLoadMyGenList()
    {
        // If InitPanel got no general, the first listed one is used, carrying only its attribute
        // data. With no general and an empty list, curGen stays null here.
        if (curGen == null && genList.ItemList.Count > 0)
        {
            curGen = new GeneralInfo();
            curGen.AttData = genList.ItemList[0]; 
        }

        SendLoadMyGeneralDetail(curGen.AttData.Id, true);
    }

    //  加载出武将详细列表回应
    void OnLoadMyGeneralDetail(GeneralInfo gen)
    {
        // The reloaded detail replaces curGen, so later requests use its id.
        curGen = gen;
        equipCtrl.Init(curGen);
        // 判断是否初始化成功
        if (!inited)
        {
            // Set before the transition, so later detail replies only refresh the equipment
            // control.
            inited = true;
            contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
            // The camera mask change waits until the show transition has completed.
            contentPanel.AddTempTransitionDelegate(new UIPanelBase.TransitionCompleteDelegate((panel, transition) =>
            {
                Util.FindMainCameraAndModifyCullingMask(0);
            }));
        } 
    }
    #endregion

    #region Action Event

    // 当按下关闭
    private void OnPressClose(IUIObject obj)
    {
        attrCtrl.Init(null);

        // 显示主城界面
        Util.FindMainCameraAndModifyCullingMask(-33025);
        // Resetting inited makes the next InitPanel run the whole load chain again and show the
        // panel.
        inited = false;
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        if (closeEventHandler != null)
        {
            // Cleared after the call, so a second close press does not fire it again.
            closeEventHandler(this, null);
            closeEventHandler = null;
        }
    }

    // 有回应
    private void OnResponse(int cmd, UJObject param)
    {
        // A null reply is reported with its command code and goes no further.
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error.Class GeneralEquipmentPanelCtrl cmd:" + cmd);
            return;
        }

        // Each known command code maps to one handler; replies with other codes are ignored here.
        if (cmd == 502)
        {
            LoadMyGenList_Itnl(param);
        }
        else if (cmd == 503)
        {
            LoadMyGeneralDetail_Itnl(param);
        }
        else if (cmd == 2000)
        {
            SendLoadBag_Itnl(param);
        }
        else if (cmd == 509)
        {
            UpdateEquipment_Itnl(param);
        }
        else if (cmd == 2001)
        {
            SendTidyBag_Itnl(param);
        }
        else if (cmd == 2102)
        {
            SendRepair_Itnl(param);
        }
        else if (cmd == 2104)
        {
            SendRepairAll_Itnl(param);
        }
        else if (cmd == 2103)
        {
            SendSell_Itnl(param);
        }
        else if (cmd == 2100)
        {
            SendLoadUpgrade_Itnl(param);
        }
        else if (cmd == 2101)
        {
            SendUpgrade_Itnl(param);
        }
        else if (cmd == 2105)
        {
            SendRepairCost_Itnl(param);
        }
        else if (cmd == 2002)
        {
            SendUpdateBagItemSlot_Itnl(param);
        }
    }

    // 加载出武将列表内部回应
    void LoadMyGenList_Itnl(UJObject param)
    {
        if (param.GetInt("sid") != 2)
        {
            return;
        }

        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
		int myGeneralPoint = param.GetInt("point");
        UJArray arr = param.GetUJArray("data");
        List<GeneralAttributeData> list = new List<GeneralAttributeData>();
        // A missing or empty data array gives an empty list, leaving OnLoadMyGenList nothing to
        // fall back on when no general was given.
        if (arr != null && arr.Size() > 0)
        {
            for (int i = 0; i < arr.Size(); i++)
            {
                GeneralAttributeData info = new GeneralAttributeData();
                info.LoadFromUJObject(arr.GetUJObject(i));
                list.Add(info);
            }
        }
        genList = new PageList<GeneralAttributeData>(0, 0, 0, list);
		// The point value from the reply is kept on the list under "point".
		genList.Attr["point"] = myGeneralPoint;
        OnLoadMyGenList();
    }

    // 加载像武将详情内部回应
    void LoadMyGeneralDetail_Itnl(UJObject param)
    {
        if (param.GetInt("sid") != 5)
        {
            return;
        }

        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        GeneralInfo gen = new GeneralInfo();
        gen.LoadFromUJObject(param);
        OnLoadMyGeneralDetail(gen);
    }

    // 加载出包裹列表回应
    void SendLoadBag_Itnl(UJObject param)
    {   
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        List<BagItem> itemList = new List<BagItem>();

        UJArray infoList = param.GetUJArray("item");
        if (infoList != null && infoList.Size() > 0)
        {
            // i holds the size once and j walks from 0 to i - 1.
            for (int i = infoList.Size(), j = 0; j < i; j++)
            {
                BagItem info = new BagItem();
                info.LoadFromUJObject(infoList.GetUJObject(j));
                itemList.Add(info);
            }
        }
        OnLoadBag(itemList);
    }

    // 更新武将装备内部回应
    void UpdateEquipment_Itnl(UJObject param)
    {        
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        // After equipping or unequipping, only the general's detail is reloaded; the bag is not.
        SendLoadMyGeneralDetail(curGen.AttData.Id, false);
    }

    // 发出请求整理包裹回应
    void SendTidyBag_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        // Once the panel is inited, this reload only refreshes the bag.
        SendLoadBag(false);
    }

    // 修理回应
    void SendRepair_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        // 更新内城金币
        CityManager cityManager= FindObjectOfType(typeof(CityManager)) as CityManager;
        // A repair refreshes three things in turn: the city resources, the bag and the current
        // general's detail.
        UserManager.Instance.SendLoadCityResource(false);
        SendLoadBag(false);
        SendLoadMyGeneralDetail(curGen.AttData.Id, false);
    }

    // 发出请求维修全部回应
    void SendRepairAll_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        // 更新内城金币
        CityManager cityManager = FindObjectOfType(typeof(CityManager)) as CityManager;
        // The same three refreshes as a single repair.
        UserManager.Instance.SendLoadCityResource(false);
        SendLoadBag(false);
        SendLoadMyGeneralDetail(curGen.AttData.Id, false);
    }

    // 出售回应
    void SendSell_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        // 更新内城金币
        UserManager.Instance.SendLoadCityResource(false);

        // The sold item's id and amount are read from the reply and passed to the first
        // BagContCtrl found in the scene by type search.
        long id = param.GetLong("iiid");
        int amount = param.GetInt("amount");

        BagContCtrl bagCtrl = FindObjectOfType(typeof(BagContCtrl)) as BagContCtrl;
        bagCtrl.OnSell(id, amount);
    }

	// 加载强化详情回应
	void SendLoadUpgrade_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        BagItemUpgradeInfo info = new BagItemUpgradeInfo();
        info.LoadFromUJObject(param);

        // The upgrade panel is fetched from ResourceLoader and filled with the parsed upgrade
        // details.
        BagItemUpgradeConCtrl CurPanel = ResourceLoader.Instance.GetObjectOf<BagItemUpgradeConCtrl>();
        CurPanel.Init(info);
	}

    // 强化回应
    void SendUpgrade_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        string title = param.GetUtfString("title");
        string msg = param.GetUtfString("msg");
        BagItem item = new BagItem();
        item.LoadFromUJObject(param);

        // After an upgrade the bag, the general's detail and the city resources are reloaded. The
        // result goes to the upgrade panel, and state is always 1 at that point because failures
        // returned above.
        SendLoadBag(false);
        SendLoadMyGeneralDetail(curGen.AttData.Id, false);
        UserManager.Instance.SendLoadCityResource();

        BagItemUpgradeConCtrl CurPanel = ResourceLoader.Instance.GetObjectOf<BagItemUpgradeConCtrl>();
        CurPanel.OnUpgradeResult(state, title, msg);
    }

	// 发送请求维修消耗回应
	void SendRepairCost_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        int type = param.GetInt("type");
        int costGold = param.GetInt("costgold");
        int costCash = param.GetInt("costcash");

        // The type read back from the reply is passed to the equipment control along with both
        // costs.
        equipCtrl.OnRepairCost(type, costGold, costCash);
	}

    // 更新包裹道具位置回应
    void SendUpdateBagItemSlot_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        if (state != 1)
        {
            // A failed slot update is only logged, unlike the other commands, which show the
            // server message. A successful one needs no further action.
            Debug.Log("SendUpdateBagItemSlot_Itnl // state " + state );
            return;
        }

    }

    #endregion

}
