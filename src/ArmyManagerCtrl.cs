/*
 * Runs the army manager window, a panel with army, in-training, ill and improve tabs for one army
 * building. Tab changes and the public Send methods post requests on the shared network client.
 * OnResponse dispatches replies to the Load methods, which check state, drop replies meant for
 * another building, wrap the data in ChangeUIEventArgs and call ReloadContent, which forwards it
 * to the current tab's FlushContent. armyBuildingCtrl is found lazily and must be set before any
 * request that reads its building, which OpenSelf ensures.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SelveLix.Data;

public class ArmyManagerCtrl : AbstractManagerPanelCtrl
{
   
   

    public UIButton exitButton;

    private ArmyBuildingCtrl armyBuildingCtrl;
    /// <summary>
    /// Null until FindBuildingCtrl has run; callers outside this class see the same cached
    /// instance.
    /// </summary>
    public ArmyBuildingCtrl ArmyBuildingCtrl
    {
        get
        {
            return this.armyBuildingCtrl;
        }
    }
    /// <summary>
    /// Indexes into allTabCtrls. GetTabIndexByUITab maps tab object names to them, and
    /// ReloadContent routes by them.
    /// </summary>
    public const int TAB_ARMY_MGR = 0x0;
    public const int TAB_IN_TRAINING = 0x1;
    public const int TAB_ILL = 0x2;
    public const int TAB_IMPROVE = 0x3;

    public const int CMD_LOAD_CAMP_ARMY = 400;

    public const int CMD_LOAD_PRIC_LIST = 401;
    public const int CMD_SEND_PRIC_SOLIDER = 402;

    //解雇
    public const int CMD_FIRE_SOLIDER = 403;

    //伤兵
    public const int CMD_ILL_CONTENT = 408;


    public const int CMD_TREAT_ARMY = 409;

    public const int CMD_CANCEL_ARMY_BUILD = 1401;


    private SelveLix.NetClient client;

    //缓存发送的参数
    private ChangeUIEventArgs lastSendArgs;
    #region ANDROID FIX UPDATE ADD
    private static Dictionary<string, int> fs;
    #endregion
    private void OnResponse(int cmd, SelveLix.Data.UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response ERROR:Class ArmyManagerCtrol .cmd:" + cmd);
            return;
        }

        // The listener sees every reply on the shared client, and ids not listed here are ignored.
        // Ids 2200 and 2201 route to the two improve handlers.
        switch (cmd)
        {
            case CMD_LOAD_CAMP_ARMY:
                LoadCampArmy(cmd, param);
                break;


            case CMD_LOAD_PRIC_LIST:
                LoadPricList(param);
                break;


            case CMD_SEND_PRIC_SOLIDER:
                LoadSubmitPric(cmd, param);
                break;


            case CMD_ILL_CONTENT:
                LoadIllContent(param);
                break;


            case CMD_TREAT_ARMY:
                LoadTreatArmy(param);
                break;
            case 2200:
                LoadImproveContent(cmd, param);
                break;

            case 2201:
                LoadImproveUpgrade(cmd, param);
                break;
            case CMD_CANCEL_ARMY_BUILD:
                LoadCancelFunction(cmd, param);
                break;
        }
    }

    public void SendLoadCancelFunction(int type, long id, int sid)
    {
        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();
        param.PutLong("id", id);
        param.PutInt("type", type);
        param.PutInt("sid", sid);

        client.SendRequest(CMD_CANCEL_ARMY_BUILD, param, true);
    }

    private void LoadCancelFunction(int cmd, UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Class ArmyManagerCtrl function LoadCancelFunction UJObject is null...");
            return;
        }
        int sid = param.GetInt("sid");
        // Replies for other function tabs are ignored before state is checked, so their errors are
        // not shown here.
        if (sid != (int)SysFunctionTab.CONST_FUNCTION_TYPE_TRAIN_OR_IMPROVE)
        {
            return;
        }
        int state = param.GetInt("state");
        if (state != (int)ConstDefineManager.Result.RESULT_SUCC)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        // On success, city resources are reloaded and the current tab is flushed with Id set to
        // the cancel command and no data.
        UserManager.Instance.SendLoadCityResource();
        ChangeUIEventArgs Args = new ChangeUIEventArgs();
        Args.Id = cmd;
        ReloadContent(this, Args);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    public override void Init()
    {
        base.Init();
        exitButton.SetValueChangedDelegate(OnPressClose);

        client = SelveLixManager.Instance.Client;
        client.AddResponseListener(this.OnResponse);


        // Names come from the keys army.manager.tabname.0, .1 and so on, one per tab controller.
        // The fixed indexes below need at least four controllers.
        for (int i = 0; i < allTabCtrls.Length; i++)
        {
            allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("army.manager.tabname." + i));
        }

        // Starts on the army tab with the other three dismissed; the tab delegates are attached
        // only after this.
        allTabCtrls[0].HoldTab.Value = true;
        allTabCtrls[1].DismissPanel();
        allTabCtrls[2].DismissPanel();
        allTabCtrls[3].DismissPanel();


        SetAllTabValueChangedDelegate();
    }


    public override void OnPanelCompleteDismiss1()
    {
        base.OnPanelCompleteDismiss1();
    }

    public override void OnPanelStartBring1()
    {
        base.OnPanelStartBring1();
    }

    public override void ReloadContent(object sender, ChangeUIEventArgs args)
    {
        // Routing follows the currently selected tab, not the command. On the army tab, a
        // price-list result is flushed only when its Boolean is set, after switching to the
        // training tab. Example: a reply to SendLoadPricList(true, ...) moves to tab 1 and fills
        // it, while one with false is dropped there.
        switch (GetCurrentTabIndex())
        {
            case TAB_ARMY_MGR:
                if (args.Id == ArmyManagerCtrl.CMD_LOAD_PRIC_LIST)
                {
                    if (args.Boolean)
                    {
                        TabChangeValue(ArmyManagerCtrl.TAB_IN_TRAINING, true);
                        allTabCtrls[ArmyManagerCtrl.TAB_IN_TRAINING].FlushContent(this, args);
                    }
                }
                else
                {
                    allTabCtrls[ArmyManagerCtrl.TAB_ARMY_MGR].FlushContent(this, args);
                }
                
                break;

            case TAB_IN_TRAINING:
                allTabCtrls[ArmyManagerCtrl.TAB_IN_TRAINING].FlushContent(this, args);
                break;

            case TAB_ILL:
                allTabCtrls[ArmyManagerCtrl.TAB_ILL].FlushContent(this, args);
                break;
            case TAB_IMPROVE:
                allTabCtrls[ArmyManagerCtrl.TAB_IMPROVE].FlushContent(this, args);
                break;
        }
    }

    public override int GetTabIndexByUITab(UIPanelTab tab)
    {
        // Matches the tab GameObject names exactly. Any other name yields -1, which the default
        // case in OnTabChanged ignores.
        switch (tab.name)
        {
            case "Army Mgr Tab":
                return TAB_ARMY_MGR;

            case "In Training Tab":
                return ArmyManagerCtrl.TAB_IN_TRAINING;

            case "Ill Tab":
                return ArmyManagerCtrl.TAB_ILL;
            case "tab improve":
                return ArmyManagerCtrl.TAB_IMPROVE;
            default:
                return -1;
        }
    }


    public override void OnTabChanged(IUIObject uiObj)
    {
        // Only the tab turning on sends a request; a tab turning off returns here.
        if (!(uiObj as UIPanelTab).Value)
        {
            return;
        }

        switch (GetTabIndexByUITab(uiObj as UIPanelTab))
        {
            case TAB_ARMY_MGR:
                // Reads armyBuildingCtrl without looking it up, so OpenSelf or an earlier response
                // must have set it.
                SendLoadCampArmy(armyBuildingCtrl.SelfCityBuilding.Id, UserManager.Instance.playerInfo.CityId);
                break;

            case TAB_IN_TRAINING:
                // Passing false keeps the reply on the training tab instead of forcing a tab
                // switch.
                SendLoadPricList(false, true);
                break;

            case TAB_ILL:
                SendLoadIllContent(UserManager.Instance.playerInfo.CityId);
                break;
            case TAB_IMPROVE:
                CityManager.Instance.SendLoadImproveContent(armyBuildingCtrl.SelfCityBuilding.TechId, UserManager.Instance.playerInfo.CityId);
                break;
            default:
                break;
        }
    }

    //找到所属的建筑控制部分.
    private void FindBuildingCtrl()
    {
        if (armyBuildingCtrl == null)
        {
            // FindObjectOfType returns the first active ArmyBuildingCtrl in the loaded scenes, or
            // null. The search repeats on later calls only while the field is still null.
            armyBuildingCtrl = FindObjectOfType(typeof(ArmyBuildingCtrl)) as ArmyBuildingCtrl;
        }
    }


    public override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
        // Passes mask 0 once the panel is fully shown.
        Util.FindMainCameraAndModifyCullingMask(0);
    }

    public override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
        // Passes a mask with every bit set except bits 8 and 15: (1 << 8) | (1 << 15) is 256 +
        // 32768 = 33024, and ~ inverts it.
        Util.FindMainCameraAndModifyCullingMask(~((1 << 8) | (1 << 15)));
    }


    //从外部接口开启
    public void OpenSelf()
    {
        // Finds the building first, since the tab switch and the request below both read its
        // building id.
        FindBuildingCtrl();
        TabChangeValue(TAB_ARMY_MGR, true);
        SendLoadCampArmy(armyBuildingCtrl.SelfCityBuilding.Id, UserManager.Instance.playerInfo.CityId);
    }


    void OnPressClose(IUIObject obj)
    {
        HidePanel();
    }


    public override void HidePanel()
    {
        base.HidePanel();
        // After hiding, the tab that was current gets OnTabPanelClosed; the ill tab uses this to
        // drop its data.
        this.allTabCtrls[GetCurrentTabIndex()].OnTabPanelClosed();
    }


    #region -TAB_ARMY_MGR------------------------------------------------
    public void SendLoadCampArmy(long cbid, long cid)
    {
        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();
        param.PutLong("cbid", cbid);
        param.PutLong("cid", cid);

        client.SendRequest(CMD_LOAD_CAMP_ARMY, param);
    }

    private void LoadCampArmy(int cmd,SelveLix.Data.UJObject param)
    {
        int state = param.GetInt("state");

        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        FindBuildingCtrl();

        long buildid = param.GetLong("buildid");

        // Replies for a different building are dropped, since the client's listener is shared.
        if (buildid != armyBuildingCtrl.SelfCityBuilding.Id)
        {
            return;
        }

        int surCount = param.GetInt("surcount");


        List<ArmyInfo> armyInfos = new List<ArmyInfo>();

        SelveLix.Data.UJArray slaCityArr = param.GetUJArray("slacity");

        if (slaCityArr != null && slaCityArr.Size() > 0)
        {
            int size = slaCityArr.Size();

            for (int i = 0; i < size; i++)
            {
                SelveLix.Data.UJObject child = slaCityArr.GetUJObject(i);

                ArmyInfo id = new ArmyInfo();

                id.LoadFromUJObject(child);
                // Each ArmyInfo gets the same surcount from the top level of the reply, which also
                // becomes the first PageList argument below.
                id.SurCount = surCount;
                armyInfos.Add(id);
            }
        }

       
        PageList<ArmyInfo> data = new PageList<ArmyInfo>(param.GetInt("surcount"), 0, 0, armyInfos);

        ChangeUIEventArgs args = new ChangeUIEventArgs(cmd, data);
        ReloadContent(this, args);
    }
    #endregion
    #region CMD_TAB_ARMY_MGR_RECRUIT
    public void SendLoadPricList(bool needChangeTab, bool sycn)
    {
        lastSendArgs = new ChangeUIEventArgs();
        // Stored before sending so that LoadPricList can read it when the reply arrives.
        lastSendArgs.Boolean = needChangeTab;

        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();
        param.PutLong("cbid", armyBuildingCtrl.SelfCityBuilding.Id);
        param.PutLong(Const.KEY_PORT_ID, armyBuildingCtrl.SelfCityBuilding.PrototypeId);

        client.SendRequest(CMD_LOAD_PRIC_LIST, param, sycn);
    }

    private void LoadPricList(SelveLix.Data.UJObject param)
    {
        int state = param.GetInt("state");

        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        FindBuildingCtrl();

        long prototypeId = param.GetLong(Const.KEY_PORT_ID);

        // A reply for another building prototype is dropped, and lastSendArgs is kept for a later
        // reply.
        if (prototypeId != armyBuildingCtrl.SelfCityBuilding.PrototypeId)
        {
            return;
        }



        List<CityCampArmy> ccaList = new List<CityCampArmy>();

        SelveLix.Data.UJArray data = param.GetUJArray("data");

        if (data != null && data.Size() > 0)
        {
            int size = data.Size();

            for (int i = 0; i < size; i++)
            {
                SelveLix.Data.UJObject child = data.GetUJObject(i);

                CityCampArmy cca = new CityCampArmy();
                cca.LoadFromUJObject(child);
                ccaList.Add(cca);
            }
        }

        ChangeUIEventArgs args = new ChangeUIEventArgs(CMD_LOAD_PRIC_LIST, ccaList);
        // lastSendArgs must be non-null here; it holds the flag of the most recent send.
        args.Boolean = lastSendArgs.Boolean;
        ReloadContent(this, args);
    }
    #endregion

    #region CMD_TAB_ARMY_MGR_SUBMIT_RECRUIT
    public void SendLoadSubmitPric(long cbid, int aid, int count, long cid)
    {
        lastSendArgs = new ChangeUIEventArgs();
        // Overwrites the flag with true, so a price-list reply handled after this switches to the
        // training tab when the army tab is current.
        lastSendArgs.Boolean = true;

        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();
        param.PutLong(Const.KEY_PORT_ID, armyBuildingCtrl.SelfCityBuilding.PrototypeId);
        param.PutLong("cbid", cbid);
        param.PutInt("aid", aid);
        param.PutInt("count", count);
        param.PutLong("cid", cid);

        client.SendRequest(CMD_SEND_PRIC_SOLIDER, param);
    }

    private void LoadSubmitPric(int cmd, SelveLix.Data.UJObject param)
    {

        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Class ArmyManagerCtrl function LoadSubmit UJObject is null. cmd:" + cmd);
            return;
        }

        int state = param.GetInt("state");
        Debug.Log("state : " + state);
        switch (state)
        {

            case (int)ConstDefineManager.Result.RESULT_SUCC:

                long prototypeId = param.GetLong(Const.KEY_PORT_ID);

                // Replies for another building prototype end the handler with no message.
                if (prototypeId != armyBuildingCtrl.SelfCityBuilding.PrototypeId)
                {
                    return;
                }

                ChangeUIEventArgs args = new ChangeUIEventArgs(cmd);
                // The server message travels in Name to the current tab; on the army tab, this id
                // takes the plain FlushContent path.
                args.Name = param.GetUtfString("msg");

               
                ReloadContent(this, args);
                break;

                case (int)ConstDefineManager.Result.RESULT_SERVER_OTHER_ERROR:
                PlayerInfo playerInfo = UserManager.Instance.playerInfo;

                // This result shows the plain message unless the shop is enabled and the player is
                // not VIP. Only in that case does a confirm box offer VIP, answered through
                // OnVipArmyListFullCallback.
                if (GameManager.GetInstance().IsShowShop)
                {
                    if (playerInfo.IsPlayerIsVIP())  //如果是VIP 则提示获得更多军队上限
                    {
                        TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
                    }
                    else //不是VIP 则提示成为VIP
                    {
                        ChangeUIEventArgs attr = ConfirmBoxCtrl.CreateSelfArgs(I18NManager.Instance.GetProp("army.pric.tip.vip"));

                        ConfirmBoxCtrl.Instance.OpenSelf(OnVipArmyListFullCallback, I18NManager.Instance.GetProp("army.pric.tip.vip"), new ChangeUIEventArgs());
                    }
                }
                else
                {
                    TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
                }
                
                break;

            default:
                TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
                return;
        }
    }

    public void OnVipArmyListFullCallback(int callBackCMD, object sender, ChangeUIEventArgs args1, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        // Both flags default to false, so a no answer leaves the box and callback as they are.
        closePanel = destoryCallBack = false;

        switch (callBackCMD)
        {
            case (int)GovManagerCallBackCMD.CMD_RESPONSE_WIN_NO_CALLBACK:
                break;

            case (int)GovManagerCallBackCMD.CMD_RESPONSE_WIN_YES_CALLBACK://去成为VIP
                ShopManagerPanelCtrl shopManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<ShopManagerPanelCtrl>();
                // A yes answer calls OpenSelf(1) on the shop panel, hides this window, then closes
                // the box and drops the callback. Cancel does only the last two.
                shopManagerPanelCtrl.OpenSelf(1);
                HidePanel();
                closePanel = destoryCallBack = true;
                break;

                case (int)GovManagerCallBackCMD.CMD_RESPONSE_WIN_CANCEL_CALLBACK:
                closePanel = destoryCallBack = true;
                break;
        }
    }

    #endregion

    #region -TAB_ARMY_MGR_ILL-----------------------------------------------
    public void SendLoadIllContent(long cid)
    {
        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();
        param.PutLong("cid", cid);

        client.SendRequest(CMD_ILL_CONTENT, param);
    }

    private void LoadIllContent(SelveLix.Data.UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Class ArmyManagerCtrl function LoadIllContent UJObject is null.");
            return;
        }

        int state = param.GetInt("state");

        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        ArmyIllContentData data = new ArmyIllContentData();
        data.LoadFromUJObject(param);

        ChangeUIEventArgs args = new ChangeUIEventArgs(CMD_ILL_CONTENT, data);
        ReloadContent(this, args);
    }

    #endregion

    #region -TAB_ARMY_MGR_TREAT-----------------------------------------------

    public void SendLoadTreatArmy(long[] aids, long cid)
    {
        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();

        SelveLix.Data.UJArray armyArray = SelveLix.Data.UJArray.NewInstance();

        // Every id goes into one array under data, so single-row and treat-all requests share this
        // format.
        for (int i = 0; i < aids.Length; i++)
        {
            armyArray.AddLong(aids[i]);
        }

        param.PutUJArray("data", armyArray);
        param.PutLong("cid", cid);

        client.SendRequest(CMD_TREAT_ARMY, param);
    }

    private void LoadTreatArmy(SelveLix.Data.UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Class ArmyManagerCtrl function LoadTreatArmy UJObject is null.");
            return;
        }

        int state = param.GetInt("state");

        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        // On success, city resources are reloaded and the ill list is requested again. That reply
        // passes through LoadIllContent and the ill tab's UpdateContent to rebuild the rows.
        UserManager.Instance.SendLoadCityResource(false);

        SendLoadIllContent(UserManager.Instance.playerInfo.CityId);

       
    }

    #endregion
    //设置军队强化
    private void LoadImproveContent(int cmd, UJObject param)
    {
        // Failures in this handler are only logged, never shown to the player.
        if (param == null)
        {
            Debug.LogWarning("Class ArmyManagerCtrl function LoadImproveContent UJObject is null.");
            return;
        }

        int state = param.GetInt("state");
        if (state != (int)ConstDefineManager.Result.RESULT_SUCC)
        {
            Debug.LogWarning("LoadImproveContent: " + param.GetUtfString("msg"));
            return;
        }

        CityBuildingImproveData data = new CityBuildingImproveData();
        data.LoadFromUJObject(param);
        // Improve data for any other function type is ignored.
        if (data.CurLevel.Tid != (int)SysFunctionTab.CONST_FUNCTION_TYPE_ARMY_IMPROVE)
        {
            return;
        }

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Attachment = new System.Collections.Generic.Dictionary<string, object>();
        args.Id = cmd;
        args.Data = data;
        // The building level rides in Attachment under cbLevel, which requires armyBuildingCtrl to
        // be set already.
        args.Attachment["cbLevel"] = armyBuildingCtrl.SelfCityBuilding.Level;
        ReloadContent(this, args);
    }


    //发起强化军队的升级
    private void LoadImproveUpgrade(int cmd, UJObject param)
    {
        if (param == null)
        {
            Debug.LogWarning("Class ArmyManagerCtrl function LoadImproveUpgrade UJObject is null.");
            return;
        }

        int state = param.GetInt("state");
        if (state != (int)ConstDefineManager.Result.RESULT_SUCC)
        {
            Debug.LogWarning("LoadImproveUpgrade: " + param.GetUtfString("msg"));
            return;
        }

        int tid = param.GetInt("tid");
        // Only army-improve upgrades pass; other tids are dropped.
        if (tid != (int)SysFunctionTab.CONST_FUNCTION_TYPE_ARMY_IMPROVE)
        {
            return;
        }

        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = cmd;
        args.Attachment = new System.Collections.Generic.Dictionary<string, object>();
        // The reply's ctid, finishTime and tid go to the improve tab in Attachment, together with
        // the building level.
        args.Attachment["ctid"] = param.GetLong("ctid");
        args.Attachment["finishTime"] = param.GetLong("finishTime");
        args.Attachment["tid"] = tid;
        args.Attachment["cbLevel"] = armyBuildingCtrl.SelfCityBuilding.Level;
        ReloadContent(this, args);

    }
}
