/*
 * Drives the league list panel. It sends list (1701), detail (1702) and join (1705) requests over
 * a shared client, and OnResponse routes each reply to its Load method. Each Load method builds
 * ChangeUIEventArgs with Id set to the command and calls ReloadContent, which passes them to the
 * list tab only while that tab is current. Each ShowPanel call starts by requesting page 0 of list
 * type 1. For detail and join, state -2 shows the message with a callback that requests page 0 of
 * type 0.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;
using System.Xml.Serialization;

/// <summary>
/// 联盟选择界面
/// </summary>
public class LeagueListManagePanelCtrl : AbstractManagerPanelCtrl
{
    public const int TAB_LIST = 0;

    /// <summary>
    ///  获取联盟列表
    /// </summary>
    public const int CMD_GET_LEAGUE_LIST = 1701;

    /// <summary>
    ///  获取联盟详细
    /// </summary>
    public const int CMD_GET_LEAGUE_DETAIL = 1702;

    /// <summary>
    ///   加入联盟
    /// </summary>
    public const int CMD_JOIN_LEAGUE = 1705;

    public UIButton closeBtn;
    /// <summary>
    /// Assigned in Awake when OnResponse is registered, and not replaced afterwards.
    /// </summary>
    NetClient client;
    #region API
    public override int GetTabIndexByUITab(UIPanelTab tab)
    {
        switch (tab.name)
        {
            case "tab list":
                return TAB_LIST;
        }
        return -1;
    }
    public void OpenSelf(int tabIndex)
    {
        // Start is called directly and the first tab selected, then page 0 of type 1 is requested
        // with empty search text.
        Start();
        TabChangeValue(0, true);
        switch (tabIndex)
        {
            case TAB_LIST:
                SendLoadLeagueList(0,1,string.Empty);
                break;
        }
    }
    #endregion
    public override void OnPanelCompleteDismiss1()
    {
        base.OnPanelCompleteDismiss1();
    }
    public override void HidePanel()
    {
        base.HidePanel();
        // The current tab controller is told it closed after the base hide.
        allTabCtrls[GetCurrentTabIndex()].OnTabPanelClosed();
    }
    public override void ShowPanel()
    {
        // Every show goes through OpenSelf first, so each opening requests the first page again
        // before the base show runs.
        OpenSelf(TAB_LIST);
        base.ShowPanel();
    }
    public override void ReloadContent(object sender, ChangeUIEventArgs args)
    {
        int tab = GetCurrentTabIndex();
        switch (tab)
        {
            case TAB_LIST:
                allTabCtrls[TAB_LIST].FlushContent(this,args);
                break;
        }
    }
    public override void OnTabChanged(IUIObject uiObj)
    {
        base.OnTabChanged(uiObj);
        // Turning a tab off is ignored; turning the list tab on requests the same first page as
        // opening does.
        if (!(uiObj as UIPanelTab).Value) return;
        int tabIndex = GetTabIndexByUITab(uiObj as UIPanelTab);
        switch (tabIndex)
        {
            case TAB_LIST:
                SendLoadLeagueList(0,1,string.Empty);
                break;
        }
    }
    private  void OnPressClose(IUIObject obj)
    {
        HidePanel();
    }
    public override void Init()
    {
        base.Init();
        closeBtn.SetValueChangedDelegate(OnPressClose);
        for (int i = 0; i < allTabCtrls.Length; i++)
        {
            // Captions use "lea.lealist.tabname." plus the index, for example
            // "lea.lealist.tabname.0".
            allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("lea.lealist.tabname."+i));
        }
        // The first tab is switched on before SetAllTabValueChangedDelegate attaches the handlers.
        allTabCtrls[0].HoldTab.Value = true;
        SetAllTabValueChangedDelegate();
    }
    protected override void Awake()
    {
        base.Awake();
        AddResponseListener();
    }
    private void AddResponseListener()
    {
        if (client == null)
        {
            client = SelveLixManager.Instance.Client;
            client.AddResponseListener(OnResponse);
        }
    }
    public override void OnPanelStartBring1()
    {
        base.OnPanelStartBring1();
    }
    protected override UIPanelBase GetBasePanel()
    {
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }
    public override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
        Util.FindMainCameraAndModifyCullingMask(0);
    }
    public override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
        Util.FindMainCameraAndModifyCullingMask(-33025);
    }
    #region Response
    void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            // A null payload shows the command id and stops routing.
            TipBoxCtrl.Instance.Show("Response Error..LeagueListManagerPanelCtrl  cmd:" + cmd);
            return;
        }
        switch (cmd)
        {
            case CMD_GET_LEAGUE_LIST:
                LoadLeagueList(cmd,param);
                break;
            case CMD_GET_LEAGUE_DETAIL:
                LoadLeagueDetail(cmd,param);
                break;
            case CMD_JOIN_LEAGUE:
                LoadJoinLeague(cmd,param);
                break;
        }
    }
    #endregion
    #region 联盟列表
    // 1701
    public void SendLoadLeagueList(int pageno, int type, string nameText)
    {
        UJObject request = UJObject.NewInstance();
        request.PutInt("type", type);
        request.PutInt("page", pageno);
        // Only type 3 sends nameText, as "skey"; for any other type the text is not sent.
        if (type == 3)
        {
            request.PutUtfString("skey", nameText);
        }
        client.SendRequest(CMD_GET_LEAGUE_LIST, request);
    }
    public void SendLoadLeagueDetail(long id)
    {
        UJObject request = UJObject.NewInstance();
        request.PutLong("id", id);
        // The sid of 1 tags the request, and LoadLeagueDetail drops any reply whose sid is not 1.
        request.PutInt("sid",1);
        client.SendRequest(CMD_GET_LEAGUE_DETAIL, request);
    }
    private void LoadLeagueList(int cmd,UJObject param)
    {
        int state = param.GetInt("state");
        string msg = param.GetUtfString("msg");
        Debug.Log("state : " + state + " msg : " + msg);
        // Any state other than 1 shows msg. State -2 still goes on to build and deliver the page,
        // while every other failure stops here.
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(msg);
            if (state != -2)
            {
                return;
            }
        }
        int page = param.GetInt("page");
        int psize = param.GetInt("psize");
        int sum = param.GetInt("sum");
        int type = param.GetInt("type");
        UJArray ja = param.GetUJArray("data");
        // A missing data array yields an empty page rather than an error.
        int jaNum = 0;
        if (ja != null)
        {
            jaNum = ja.Size();
        }
        List<LeagueData> leagues = new List<LeagueData>();
        for (int i = 0; i < jaNum; i++)
        {
            UJObject uj = ja.GetUJObject(i);
            LeagueData data = new LeagueData();
            data.LoadFromUJObject(uj);
            leagues.Add(data);
        }
        // The page number, page size and total from the reply are wrapped with the rows so the tab
        // can page.
        PageList<LeagueData> page_leagues = new PageList<LeagueData>(page, psize, sum, leagues);
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = cmd;

        args.Attachment = new Dictionary<string, object>();
        args.Attachment["type"] = type;
        args.Data = page_leagues;

        // State and msg travel with the page so the tab can tell a -2 reply from a normal one.
        args.Attachment["state"] = state;
        args.Attachment["msg"] = msg;
        ReloadContent(this, args);
    }
    private void LoadLeagueDetail(int cmd,UJObject param)
    {
        if (param.GetInt("sid") != 1) return;
        int state = param.GetInt("state");
        if (state == -1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        else if (state == -2)
        {
            // For -2, the tip box receives a callback that requests page 0 of type 0, and no
            // detail reaches the tab.
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), (sender, errorArgs) =>
            {
                SendLoadLeagueList(0, 0, string.Empty);
            }, this, ChangeUIEventArgs.Empty);
            return;
        }
        LeagueData leagueData = new LeagueData();
        UJObject data = param.GetUJObject("data");
        // Any other state loads the detail, but a reply without data sends nothing to the tab.
        if (data != null)
        {
            leagueData.LoadFromUJObject(data);
            ChangeUIEventArgs args = new ChangeUIEventArgs();
            args.Id = cmd;
            args.Data = leagueData;
            ReloadContent(this, args);
        }
    }
    #endregion
    #region 加入联盟
    public void SendLoadJoinLeague(long leaId)
    {
        UJObject request = UJObject.NewInstance();
        request.PutLong("id", leaId);
        // The reply arrives as 1705 and is handled by LoadJoinLeague.
        client.SendRequest(CMD_JOIN_LEAGUE, request);
    }
    private void LoadJoinLeague(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        if (state == -1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
            return;
        }
        else if (state == -2)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), (sender, errorArgs) =>
            {
                SendLoadLeagueList(0, 0, string.Empty);
            }, this, ChangeUIEventArgs.Empty);
            return;
        }
        // Any state other than -1 or -2 counts as success; only the server message is forwarded,
        // as Data, with Id 1705.
        ChangeUIEventArgs args = new ChangeUIEventArgs();
        args.Id = cmd;
        args.Data = param.GetUtfString("msg");
        ReloadContent(this, args);
    }
    #endregion
}
