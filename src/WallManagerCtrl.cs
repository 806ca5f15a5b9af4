/*
 * Runs the wall building's three-tab manager panel. It sends the wall's army, production list,
 * produce and cancel requests over the shared NetClient, parses the replies, and pushes results
 * into whichever tab is current through ReloadContent. The wall building controller is found
 * lazily in the scene, and its SelfCityBuilding supplies the ids used both in requests and to
 * match replies, so replies for another building are dropped. OpenSelf or a tab change starts a
 * load. Each handler puts the command number in args.Id so the tab can tell what arrived. The main
 * camera's culling mask is changed while the panel is up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;


public class WallManagerCtrl : AbstractManagerPanelCtrl
{
    /// <summary>
    /// Tab indexes, matching both the allTabCtrls order and the names in GetTabIndexByUITab.
    /// </summary>
    public const int TAB_WALL_PRODUCE = 0;
    public const int TAB_PRODUCE_LIST = 1;
    public const int TAB_IMPROVE = 2;
    public UIButton exitButton;

    /// <summary>
    /// Command numbers for the requests sent and the replies handled here.
    /// </summary>
    public const int CMD_LOAD_WALL_ARMY_LIST = 400;
    public const int CMD_LOAD_PRODUCES_LIST = 401;
    public const int CMD_PRODUCE_A_ARMY = 402;
    public const int CMD_CANCEL_WALL_BUILD = 1401;

    /// <summary>
    /// Filled by FindBuildingCtrl. Several handlers use it without calling that method first, so
    /// OpenSelf must have run.
    /// </summary>
    private WallBuildingCtrl wallBuildingCtrl;
    private NetClient client;

    public WallBuildingCtrl WallBuildingCtrl
    {
        get
        {
            return wallBuildingCtrl;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Init()
    {
        exitButton.SetValueChangedDelegate(this.OnPressClose);

        client = SelveLixManager.Instance.Client;

        // Every reply on the shared client reaches OnResponse once this listener is added.
        client.AddResponseListener(this.OnResponse);
        
        for (int i = 0; i < allTabCtrls.Length; i++)
        {
            // Tab labels come from the keys wall.tab.name.0 onward, one per tab controller.
            allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("wall.tab.name." + i));
        }
        

        // Tab 0 starts selected and the other two start dismissed. Indexes 1 and 2 are used
        // directly, so three tab controllers are expected.
        allTabCtrls[WallManagerCtrl.TAB_WALL_PRODUCE].HoldTab.Value = true; //默认的打开标签
        allTabCtrls[1].DismissPanel();
        allTabCtrls[2].DismissPanel();
        SetAllTabValueChangedDelegate();
    }


    /// <summary>
    /// Maps a tab by its GameObject name. A renamed tab returns -1, which OnTabChanged ignores.
    /// </summary>
    public override int GetTabIndexByUITab(UIPanelTab tab)
    {
        switch (tab.name)
        {
            case "tab wall produce": return TAB_WALL_PRODUCE;
            case "tab produce list": return TAB_PRODUCE_LIST;
            case "tab improve": return TAB_IMPROVE;
            default: return -1;
        }
    }

    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }


    private void OnPressClose(IUIObject obj)
    {
        HidePanel();
    }

    public override void OnTabChanged(IUIObject uiObj)
    {
       
        //检查当前按下的tab是不是自身
        if (!(uiObj as UIPanelTab).Value)
        {
            return;
        }
        switch (this.GetTabIndexByUITab((uiObj as UIPanelTab)))
        {
            case TAB_WALL_PRODUCE:
                // Each tab loads its own data: the armies for the wall building and this city, the
                // production list, or the improve content for the building's TechId.
                this.SendLoadWallArmyList(wallBuildingCtrl.SelfCityBuilding.Id, UserManager.Instance.playerInfo.CityId);
                break;
            case TAB_PRODUCE_LIST:
                this.SendLoadWallProduceList(wallBuildingCtrl.SelfCityBuilding.Id);
                break;
            case TAB_IMPROVE:
                CityManager.Instance.SendLoadImproveContent(wallBuildingCtrl.SelfCityBuilding.TechId, UserManager.Instance.playerInfo.CityId);
                break;
            default:
                break;
        }
    }

    public override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();

        // The culling mask is set to 0 once the panel is fully shown and to a fixed value when
        // dismissal starts.
        Util.FindMainCameraAndModifyCullingMask(0);
    }

    public override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();

        Util.FindMainCameraAndModifyCullingMask(-33025);
    }

    public override void OnPanelCompleteDismiss1()
    {
        base.OnPanelCompleteDismiss1();
    }

    public override void OnPanelStartBring1()
    {
        base.OnPanelStartBring1();
    }

    /// <summary>
    /// Sends args to the current tab only, whichever request produced them. args.Id carries the
    /// command so the tab can tell contents apart. With no matching tab, nothing happens.
    /// </summary>
    public override void ReloadContent(object sender, ChangeUIEventArgs args)
    {
        switch (this.GetCurrentTabIndex())
        {
            case TAB_WALL_PRODUCE:
                this.allTabCtrls[TAB_WALL_PRODUCE].FlushContent(this, args);
                break;
            case TAB_PRODUCE_LIST:
                this.allTabCtrls[TAB_PRODUCE_LIST].FlushContent(this, args);
                break;
            case TAB_IMPROVE:
                this.allTabCtrls[TAB_IMPROVE].FlushContent(this, args);
                break;
            default:
                break;
        }
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }


    //######################################################################################################
    //                                    CAMP PRODUCE
    //######################################################################################################
    public void OpenSelf(int tabIndex)
    {
        // The building controller is found first because the request below and later handlers read
        // its SelfCityBuilding.
        this.FindBuildingCtrl();
        this.TabChangeValue(tabIndex, true);

        switch (tabIndex)
        {
            // Only the produce tab sends a request here.
            case TAB_WALL_PRODUCE:
                this.SendLoadWallArmyList(wallBuildingCtrl.SelfCityBuilding.Id, UserManager.Instance.playerInfo.CityId); ;
                break;
            case TAB_PRODUCE_LIST:
                break;
            case TAB_IMPROVE:
                break;
        }

    }

    #region Response
    private void OnResponse(int cmd, UJObject param)
    {
        // A null reply is logged with its command and dropped.
        if (param == null)
        {
            Debug.Log("Response Error. Class WallManagerCtrl .cmd:" + cmd);
            return;
        }
        switch (cmd)
        {
            case CMD_LOAD_WALL_ARMY_LIST:
                this.LoadWallArmyList(cmd, param);
                break;
            case CMD_LOAD_PRODUCES_LIST:
                this.LoadWallProduceList(cmd, param);
                break;
            case CMD_PRODUCE_A_ARMY:
                this.LoadProduceingArmy(param);
                break;
            // These two literal commands go to the improve handlers, which keep only replies with
            // tid 4.
            case 2200:
                this.LoadImproveContent(cmd, param);
                break;
            case 2201:
                this.LoadImproveUpgrade(cmd, param);
                break;
            case CMD_CANCEL_WALL_BUILD:
                this.LoadCancelFunction(cmd, param);
                break;
        }
    }

    
    #endregion

    #region Request

    //######################################################################################################
    //                                    cancel
    //######################################################################################################
    public void SendLoadCancelFunction(int type, long id, int sid)
    {
        UJObject ret = UJObject.NewInstance();
        ret.PutLong("id", id);
        ret.PutInt("type", type);
        ret.PutInt("sid", sid);
        // The reply is handled only when its sid is 2. A request sent with another sid is not
        // processed by LoadCancelFunction.
        client.SendRequest(CMD_CANCEL_WALL_BUILD, ret, true);
    }


    private void LoadCancelFunction(int cmd, UJObject param)
    {
        int sid = param.GetInt("sid");
        if (sid != 2)
        {
            return;
        }
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        }
        else
        {
            // On success the city resources are refreshed, and the current tab receives an args
            // object whose Id is 1401 and which carries no data.
            UserManager.Instance.SendLoadCityResource();
            ChangeUIEventArgs args = new ChangeUIEventArgs();
            args.Id = cmd;
            this.ReloadContent(this, args);
        }
    }

    #endregion

  


    //######################################################################################################
    //                                    CAMP PRODUCE
    //######################################################################################################
    private void FindBuildingCtrl()
    {
        // Looked up once and cached. If no WallBuildingCtrl exists in the scene the field stays
        // null, and the next call searches again.
        if (wallBuildingCtrl == null)
        {
            wallBuildingCtrl = UnityEngine.Object.FindObjectOfType(typeof(WallBuildingCtrl)) as WallBuildingCtrl;
        }
    }
    //get army
    #region request

  
    public void SendLoadProduceingArmy(long cbid, int aid, int count, long cid)
    {
        UJObject ret = UJObject.NewInstance();
        // The port key carries the building's PrototypeId. LoadProduceingArmy compares it on
        // success to drop replies meant for other buildings.
        ret.PutLong(Const.KEY_PORT_ID, wallBuildingCtrl.SelfCityBuilding.PrototypeId);
        ret.PutLong("cbid", cbid);
        ret.PutInt("aid", aid);                          //兵种ID
        ret.PutInt("count", count);                      //产生数量  
        ret.PutLong("cid", cid);
        client.SendRequest(CMD_PRODUCE_A_ARMY, ret);
    }

    #endregion

    #region response

    private void LoadProduceingArmy(UJObject param)
    {
        int state = param.GetInt("state");

        switch (state)
        {
            case 1:
                {
                    // Uses wallBuildingCtrl without FindBuildingCtrl, so the field must already be
                    // set.
                    if (param.GetLong(Const.KEY_PORT_ID) != wallBuildingCtrl.SelfCityBuilding.PrototypeId)
                    {
                        return;
                    }

                    UserManager.Instance.SendLoadCityResource(false);

                    // Closing the tip calls OnCompleteSubmitProduce, which switches to the
                    // production list tab.
                    TipBoxCtrl.Instance.Show( param.GetUtfString("msg"),this.OnCompleteSubmitProduce,this, ChangeUIEventArgs.Empty); 
                }break;
            case -2: //城墙人口不足
                {
                    PlayerInfo pinfo = UserManager.Instance.playerInfo;

                    // VIP players only see the message. Other players also see only the message
                    // while the shop is hidden; otherwise they get a confirm box that can lead to
                    // the shop.
                    if (pinfo.IsPlayerIsVIP())
                    {
                        TipBoxCtrl.Instance.Show( param.GetUtfString("msg"));
                    }
                    else
                    {
                        if (!GameManager.GetInstance().IsShowShop)
                        {
                            TipBoxCtrl.Instance.Show( param.GetUtfString("msg"));
                            return;
                        }

                        ConfirmBoxCtrl.Instance.OpenSelf(this.OnVipWallListFullCallback, I18NManager.Instance.GetProp("army.pric.tip.vip"), new ChangeUIEventArgs());
                    }
                } break;
            default:
                TipBoxCtrl.Instance.Show( param.GetUtfString("msg"));
                break;
        }
    }

    /// <summary>
    /// Callback for the confirm box. Command 2 opens the shop with argument 1 and hides this panel;
    /// command 1 only closes the box. Both of these set both out flags. Command 3 leaves both flags
    /// false.
    /// </summary>
    public void OnVipWallListFullCallback(int callBackCMD, object sender, ChangeUIEventArgs args1, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 3: break;
            case 2:
                {
                    ShopManagerPanelCtrl shopCtrl = ResourceLoader.Instance.GetObjectOf<ShopManagerPanelCtrl>();
                    shopCtrl.OpenSelf(1);
                    this.HidePanel();
                    closePanel = destoryCallBack = true;
                } break;
            case 1:
                {
                    closePanel = destoryCallBack = true;
                }break;
        }
    }

    private void OnCompleteSubmitProduce(object sender, ChangeUIEventArgs args)
    {
        //\\切换Tab
        this.TabChangeValue(TAB_PRODUCE_LIST, false);
    }

    #endregion

    //######################################################################################################
    //                                    PRODUCE LIST
    //######################################################################################################
    //get Camp
    #region request
    public void SendLoadWallProduceList(long cbid)
    {
        UJObject ret = UJObject.NewInstance();
        // Both the port key and cbid are taken from the wall building's Id, and
        // LoadWallProduceList matches the port key against that same Id.
        ret.PutLong(Const.KEY_PORT_ID,wallBuildingCtrl.SelfCityBuilding.Id);
        ret.PutLong("cbid", wallBuildingCtrl.SelfCityBuilding.Id);

        client.SendRequest(CMD_LOAD_PRODUCES_LIST, ret);
    }
    #endregion
    #region response

    private void LoadWallProduceList(int cmd, UJObject param)
    {
        int state = param.GetInt("state");

        if (state != 1)
        {
            TipBoxCtrl.Instance.Show( param.GetUtfString("msg"));
            return;
        }

        // The building controller is looked up before it is used to match the reply.
        this.FindBuildingCtrl();

        if (param.GetLong(Const.KEY_PORT_ID) != wallBuildingCtrl.SelfCityBuilding.Id)
        {
            return;
        }

        List<CityCampArmy> armies = new List<CityCampArmy>();
        UJArray armyJArr = param.GetUJArray("data");
        // A missing or empty data array still reloads the tab, with an empty list.
        if (armyJArr != null && armyJArr.Size() > 0)
        {
            for (int i = 0, isize = armyJArr.Size(); i < isize; i++)
            {
                UJObject o = armyJArr.GetUJObject(i);
                CityCampArmy a = new CityCampArmy();
                a.LoadFromUJObject(o);

                armies.Add(a);
            }
        }
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = cmd;
        args.Data = armies;

        this.ReloadContent(this, args);
    }

    #endregion






    //######################################################################################################
    //                                    CAMP 
    //######################################################################################################
    //\\get Camp
    #region request
    public void SendLoadWallArmyList(long cbid, long cid)
    {
        UJObject ret = UJObject.NewInstance();
        ret.PutLong("cbid", cbid);
        ret.PutLong("cid", cid);
        client.SendRequest(CMD_LOAD_WALL_ARMY_LIST, ret);
    }

    #endregion

    #region response

    private void LoadWallArmyList(int cmd, UJObject param)
    {
        int state = param.GetInt("state");

        if (state != 1)
        {
            TipBoxCtrl.Instance.Show( param.GetUtfString("msg"));
            return;
        }

        this.FindBuildingCtrl();
        //非本CtrlReturn
        if (param.GetLong("buildid") != wallBuildingCtrl.SelfCityBuilding.Id)
        {
            return;
        }

        List<ArmyInfo> armies = new List<ArmyInfo>();
        // Armies come from slacity. surcount is read only when that array has entries, and it is
        // copied onto every army.
        UJArray armyJArr = param.GetUJArray("slacity");

        int _sur = 0;
        if (armyJArr != null && armyJArr.Size() > 0)
        {
            int _count = armyJArr.Size();
            _sur = param.GetInt("surcount");
            for (int i = 0; i < _count; i++)
            {
                UJObject o = armyJArr.GetUJObject(i);
                ArmyInfo a = new ArmyInfo();
                a.LoadFromUJObject(o);
                a.SurCount = _sur;
                armies.Add(a);
            }
        }
      
        // Population in use: each army adds CostPopulation times ArmyCount. Armies of 3 times 10
        // and 2 times 5 give 40.
        int curNum = 0;
        foreach(ArmyInfo a in armies)
        {
            curNum += a.CostPopulation * a.ArmyCount;
        }

        // Built from the surcount value, the population total and the armies. With no armies, both
        // numbers are 0.
        var armyMember = new PageList<ArmyInfo>(_sur,curNum, 0, armies);
        var args = new ChangeUIEventArgs(cmd, armyMember);
        this.ReloadContent(this, args);
    }


    private void LoadImproveContent(int cmd, UJObject param)
    {
        int state = param.GetInt("state");

        if (state != 1)
        {
            // A failure is only logged and is not shown to the player.
            Debug.LogWarning("LoadImproveContent: " + param.GetUtfString("msg"));
            return;
        }

        CityBuildingImproveData cbId = new CityBuildingImproveData();
        // Parses the whole reply. Only content whose CurLevel.Tid is 4 is passed on.
        cbId.LoadFromUJObject(param);

        if (cbId.CurLevel.Tid != 4)
        {
            return;
        }


        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Attachment = new Dictionary<string, object>();
        args.Id = cmd;
        args.Data = cbId;
        // The wall building's level travels with the data under cbLevel.
        args.Attachment["cbLevel"] = wallBuildingCtrl.SelfCityBuilding.Level;

        this.ReloadContent(this, args);
    }

    private void LoadImproveUpgrade(int cmd, UJObject param)
    {
        int state = param.GetInt("state");

        if (state != 1)
        {
            Debug.LogWarning("LoadImproveUpgrade: " + param.GetUtfString("msg"));
            return;
        }

        int tid = param.GetInt("tid");

        if (tid != 4)
        {
            return;
        }

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = cmd;
        args.Attachment = new Dictionary<string, object>();
        // The reply's ctid and finishTime, the tid and the building level are passed in
        // Attachment, with no Data set.
        args.Attachment["ctid"] = param.GetLong("ctid");
        args.Attachment["finishTime"] = param.GetLong("finishTime");
        args.Attachment["tid"] = tid;
        args.Attachment["cbLevel"] = wallBuildingCtrl.SelfCityBuilding.Level;

        this.ReloadContent(this, args);
    }

    #endregion
}
