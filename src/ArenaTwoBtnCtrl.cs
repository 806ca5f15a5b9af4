/*
 * Drives the arena entry screen: three buttons each send one request over the shared network
 * client, and OnResponse routes the replies by command id to handlers that open other panels or
 * swap the arena and introduction panels. Init must run first, since it fetches the client,
 * registers the listener and wires every button. The left button and SendLoadCityGarrisonPage both
 * send CMD_ARENA_GAR, whose reply opens the garrison manager panel for the first returned item
 * with OnGarrisonManagerPanelCallback as its callback. The right button's CMD_ARENA_INFO reply
 * opens one of two arena panels depending on its switch field, and the middle button fetches the
 * introduction text.
 */
using UnityEngine;

public class ArenaTwoBtnCtrl : AbstractTabPanelCtrl
{
    /// <summary>
    /// Request ids; the same values come back as cmd in OnResponse, which dispatches on them.
    /// </summary>
    public const int CMD_ARENA_GAR = 1805;
    public const int CMD_ARENA_INFO = 3601;
    public const int CMD_ARENA_INTRODUCE = 3603;

    public UIButton leftBtn;
    public UIButton rightBtn;
    public UIButton introduceBtn;
    public UIButton buttonBackGround;

    public UIPanel arenaPanel;
    public UIPanel introlducePanel;

    public SpriteText title;
    private ChangeUIEventArgs attribute;

    private Util.ChangeUIEventCallBack callback;

    /// <summary>
    /// Starts false and is set true by the first OnBackBtn press; while it is false, a press always
    /// hides the panel instead of showing it.
    /// </summary>
    public bool arenaShow = false;

    private SlaveInfoListData slaveInfoListData;
    public CustomUIScrollList slaveScrollList;

    private long cid;
    private object sender;
    private SelveLix.NetClient client;
    private ArenaTwoBtnCtrl arenaCtrl;
    public bool ctype;

    private GovManagerPanelCtrl govManagerPanelCtrl;
    private GarrisonManagerPanelCtrl garrisonManagerPanelCtrl;

    //介绍界面
    public UIButton closeBtn;
    public SpriteText introduction;

    protected override void Awake()
    {
        base.Awake();
    }

    //Tween1的动画结束
    private void OnPanelCompleteDismiss1()
    {

    }

    protected override void UpdateContent(object sender, ChangeUIEventArgs args)
    {
        
    }

    protected override void LoadContent(object sender, ChangeUIEventArgs args)
    {
        switch (args.Id)
        {
            case 1800:
                break;
            
            case 1801:
                break;
        }
    }

    public override void Init()
    {
        this.client = SelveLixManager.Instance.Client;
        // The client must be assigned on the line above before this call. The listener receives
        // every reply the shared client gets, not only this panel's, so OnResponse ignores ids it
        // does not list.
        client.AddResponseListener(this.OnResponse);
        leftBtn.SetValueChangedDelegate(OnLeftBtnPressed);
        leftBtn.Text = I18NManager.Instance.GetProp("arena.ep.leftbtn");

        introduceBtn.SetValueChangedDelegate(OnMiddleBtnPressed);
        introduceBtn.Text = I18NManager.Instance.GetProp("arena.ep.middlebtn");

        rightBtn.SetValueChangedDelegate(OnRightBtnPressed);
        rightBtn.Text = I18NManager.Instance.GetProp("arena.ep.rightbtn");
        closeBtn.SetValueChangedDelegate(BackToForward);

		// Brings the arena panel in as soon as setup finishes; LoadIntroduce and BackToForward
		// later swap it with the introduction panel.
		arenaPanel.StartTransition (UIPanelManager.SHOW_MODE.BringInForward);
        buttonBackGround.SetValueChangedDelegate(OnBackBtn);

        govManagerPanelCtrl = this.ManagerPanelCtrl as GovManagerPanelCtrl;
        garrisonManagerPanelCtrl = ResourceLoader.Instance.GetObjectOf<GarrisonManagerPanelCtrl>();
    }

    /// <summary>
    /// 介绍界面转发到arenaPanel面板面前
    /// </summary>
    /// <param name="obj"></param>
    public void BackToForward(IUIObject obj)
    {

        // Reverses what LoadIntroduce does: the arena panel is dismissed back and the introduction
        // panel is brought forward, using the same two transitions in opposite modes.
        arenaPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        introlducePanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    /// <summary>
    /// 背景按钮事件
    /// </summary>
    /// <param name="obj"></param>
    public void OnBackBtn(IUIObject obj)
    {
        // Works on the instance the resource loader returns rather than on this, so the press
        // toggles that instance.
        ArenaTwoBtnCtrl tempCtrl = ResourceLoader.Instance.GetObjectOf<ArenaTwoBtnCtrl>();
        // Toggle rule with a first-press exception: arenaShow starts false, so the first press
        // takes the else branch and hides the panel. After that, a hidden panel is shown and a
        // showing one is hidden. Example: the first press hides, the second (not showing,
        // arenaShow true) shows, and the third hides.
        if (!tempCtrl.IsShowing && tempCtrl.arenaShow)
        {
            tempCtrl.ShowPanel();
        }
        else 
        {
            tempCtrl.HidePanel();
        }
        tempCtrl.arenaShow = true;
    }
    /// <summary>
    /// 拿到包含此脚本的对象。注此脚本挂载的对象是在Manager.prefab中以下除此脚本挂载在ManagerPanel类型下的子节点下的第一个子节点，
    /// 所以使用transform.parent.GetChild(0)会发生错误。
    /// 如下结构，此例子中此脚本是挂载在对象CampPanel下的。
    ///
    /// Manager
    ///  + Transform
    ///      + ManagerPanel
    ///          + CampPanel
    ///              + Screen
    ///                  + Tween1
    ///                      + Panel
    ///
    /// </summary>
    /// <returns></returns>
    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }

    //五官竞技场---左边按钮触发事件--到自己的黄府
    public void OnLeftBtnPressed(IUIObject uiObj)
    {
        // Requests the player's own city with page -1. Unlike SendLoadCityGarrisonPage, this
        // request carries a page field. The reply reaches LoadCityGarrisonPage.
        SendLoadArenaGarrsion(UserManager.Instance.playerInfo.CityId, -1);
    }

    /// <summary>
    /// 挑战 - 进入竞技场，选择五官与之挑战
    /// </summary>
    /// <param name="uiObj"></param>
    public void OnRightBtnPressed(IUIObject uiObj)
    {
        // Assigns rather than multiplies, so repeated presses leave the button at 0.7 on every
        // axis instead of shrinking it further.
        rightBtn.transform.localScale = Vector3.one * 0.7f;
        SendLoadArenaPanel(UserManager.Instance.playerInfo.CityId);
    }

    /// <summary>
    /// 4-26号增加了竞技场介绍按钮
    /// </summary>
    /// <param name="uiObj"></param>
    public void OnMiddleBtnPressed(IUIObject uiObj)
    {
        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();
        // The reply to this request is handled by LoadIntroduce.
        param.PutLong("cid", UserManager.Instance.playerInfo.CityId);

        client.SendRequest(CMD_ARENA_INTRODUCE, param);
    }
   /// <summary>
   /// 发送加载竞技场的信息
   /// </summary>
   /// <param name="cid"></param>
    private void SendLoadArenaPanel(long cid)
    {
        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();
        param.PutLong("cid", cid);

        client.SendRequest(CMD_ARENA_INFO, param);
    }
 
    private void SendLoadArenaGarrsion(long cid, int pageNo)
    {
        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();
        param.PutLong("cid", cid);
        param.PutInt("page", pageNo);
        client.SendRequest(CMD_ARENA_GAR, param);
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }

    private void OnResponse(int cmd, SelveLix.Data.UJObject param)
    {
        if (param == null)
        {
            // A null payload is reported with its command id and nothing else runs, so the
            // handlers below can assume param is non-null.
            TipBoxCtrl.Instance.Show("Response Error. Class LeagueToolbarCtrl.cmd:" + cmd);
            return;
        }

        // Ids other than the three this panel sends fall through untouched.
        switch (cmd)
        {
            case CMD_ARENA_GAR:
                LoadCityGarrisonPage(param);

                break;

            case CMD_ARENA_INFO:
                LoadArenaInfo(param);
                break;

            case CMD_ARENA_INTRODUCE:
                LoadIntroduce(param);
                break;



        }
    }
    
    /// <summary>
    /// Sends the same command as SendLoadArenaGarrsion but without a page field, so its reply also
    /// lands in LoadCityGarrisonPage.
    /// </summary>
    public void SendLoadCityGarrisonPage(long cid)
    {
        SelveLix.Data.UJObject param = SelveLix.Data.UJObject.NewInstance();
        param.PutLong("cid", cid);

        client.SendRequest(CMD_ARENA_GAR, param);
    }
   /// <summary>
   /// 点击界面上的按钮---竞技场挑战
   /// </summary>
   /// <param name="param"></param>
    private void LoadArenaInfo(SelveLix.Data.UJObject param)
    {
        int state = param.GetInt("state");
        int bswitch = param.GetInt("switch");
        string msg = param.GetUtfString("msg");
        // The switch field decides the outcome: 0 shows the server message, 1 opens
        // ArenaManagerPanel, and 2 opens ArenaManagerOther. Any other value does nothing.
        switch(bswitch)
        {
            case 0:
                TipBoxCtrl.Instance.Show(msg);
                break;

            case 1:
                ArenaManagerPanel ctrl = ResourceLoader.Instance.GetObjectOf<ArenaManagerPanel>();
                // The target panel is filled from this same payload and has isFirst cleared before
                // ShowPanel runs.
                ctrl.CreateApply(param);
                ctrl.isFirst = false;
                ctrl.ShowPanel();
                break;
            case 2:
                ArenaManagerOther Applyctrl = ResourceLoader.Instance.GetObjectOf<ArenaManagerOther>();
                
                Applyctrl.CreateApplyName(param);
                Applyctrl.isFirst = false;
                Applyctrl.ShowPanel();
                break;
        }
    }

    /// <summary>
    /// 4-26号增加了竞技场介绍界面
    /// </summary>
    /// <param name="param"></param>
    private void LoadIntroduce(SelveLix.Data.UJObject param)
    {
        string msg = param.GetUtfString("msg");
        int state = param.GetInt("state");


        // Any state other than 1 shows the message as an error and stops. With state 1, the
        // message is the introduction text itself.
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(msg);
            return;
        }

        // A null message with state 1 leaves both panels unchanged.
        if (msg != null && state == 1)
        {
            // Brings the arena panel forward and dismisses the introduction panel, the opposite of
            // BackToForward, then puts the text in place.
            arenaPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
            introlducePanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
            introduction.Text = msg;

        }
    }
    private void LoadCityGarrisonPage(SelveLix.Data.UJObject param)
    {
        int state = param.GetInt("state");

        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }

        SlaveInfoListData data = new SlaveInfoListData();
        data.LoadFromUJObject(param);
        // An empty list ends the call with no message, so nothing opens.
        if (data.SlaveItemDatas.Count == 0)
        {

            return;
        }

       // Only the first item's Gaid is used and later items are ignored. The garrison panel
       // receives its own instance as sender and OnGarrisonManagerPanelCallback as the callback.
       long gId= data.SlaveItemDatas[0].Gaid;
        GarrisonManagerPanelCtrl ctrl = ResourceLoader.Instance.GetObjectOf<GarrisonManagerPanelCtrl>();
        ctrl.OpenSelf(gId, ctrl, OnGarrisonManagerPanelCallback, null);

    }

    public void OnGarrisonManagerPanelCallback(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        // Both flags default to false, so unlisted commands and CMD_NO_CALLBACK,
        // CMD_SLAVE_RECALL_FROM_SLAVE and CMD_GOV3_HIM keep the garrison panel open and the
        // callback registered.
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case (int)GovManagerCallBackCMD.CMD_RELOADDATA_FROM_SERVER:
            case (int)GovManagerCallBackCMD.CMD_GOV1_GARRISON:
            case (int)GovManagerCallBackCMD.CMD_GOV1_RECRUIT:
                // Reload, garrison and recruit results, and CMD_GOV3_RECRUIT below, close the
                // garrison panel and drop this callback.
                closePanel = destoryCallBack = true;
                break;

            case (int)GovManagerCallBackCMD.CMD_GOV3_RECRUIT:
                closePanel = destoryCallBack = true;
                break;

            case (int)GovManagerCallBackCMD.CMD_NO_CALLBACK:
                break;

            case (int)GovManagerCallBackCMD.CMD_SLAVE_RECALL_FROM_SLAVE:
            case (int)GovManagerCallBackCMD.CMD_GOV3_HIM:
                break;
        }
    }

  

 
 

}
