/*
 * Drives the league creation panel over a shared network client. Opening the panel or selecting
 * its tab sends a requirements request (1722), and the tab's create button sends a create request
 * (1703) with a name and description. Replies reach OnResponse, which routes them by command id to
 * the two Load methods. On success these pack the result into ChangeUIEventArgs with Id set to the
 * command, and ReloadContent hands that to the create tab's FlushContent. A failure shows the
 * server message in a tip box and the UI is not updated.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLix;
using SelveLix.Data;
using System.Xml.Serialization;
/// <summary>
///  同盟创建
/// </summary>
public class LeagueCreateManagerCtrl : AbstractManagerPanelCtrl
{
    public const int TAB_CREATE = 0;
    /// <summary>
    ///  创建同盟内容
    /// </summary>
    public const int CMD_CREATE_LEAGUE_CONTENT = 1722;
    /// <summary>
    ///  创建同盟
    /// </summary>
    public const int CMD_CREATE_LEAGUE = 1703;
    public UIButton closeBtn;
    /// <summary>
    /// Stays null until Awake registers OnResponse, and is cleared again in OnDestroy after the
    /// delegate is removed, so a second OnDestroy does nothing.
    /// </summary>
    NetClient client;
    protected override void Awake()
    {
        base.Awake();
        // Registering in Awake lets replies arrive before the panel is first shown; the matching
        // removal happens in OnDestroy.
        AddResponseListener();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (client != null)
        {
            client.RemoveResponseListener(OnResponse);
            client = null;
        }
    }

    private void AddResponseListener()
    {
        // The null guard keeps repeated calls from adding OnResponse to the client a second time.
        if (client == null)
        {
            client = SelveLixManager.Instance.Client;
            client.AddResponseListener(OnResponse);
        }
    }
    /// <summary>
    ///  创建一个同盟
    /// </summary>
    public void SendLoadCreateLeague(string name, string desc)
    {
        // Name and desc are sent unchanged, because the tab checks their lengths before calling
        // this. The reply arrives later as command 1703 through OnResponse.
        UJObject request = UJObject.NewInstance();
        request.PutUtfString("name",name);
        request.PutUtfString("desc",desc);
        client.SendRequest(CMD_CREATE_LEAGUE, request);
    }
    /// <summary>
    /// 创建同盟请求返回
    /// </summary>
    public void LoadCreateLeague(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        string msg = param.GetUtfString("msg");
        // Only state 1 counts as success; every other state shows the server message and nothing
        // reaches the tab.
        if (state == 1)
        {
            long leagueId = param.GetLong("leaid");
            // Data carries the state, Name the message, and Id the command that the tab switches
            // on. The new league id goes under "leagueid" as a boxed long, which the tab unboxes
            // with a long cast.
            ChangeUIEventArgs args = new ChangeUIEventArgs();
            args.Data = state;
            args.Name=msg;
            args.Id=cmd;
            args.Attachment = new Dictionary<string, object>();
            args.Attachment["leagueid"]=leagueId;
            ReloadContent(this,args);
        }
        else
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        }
    }
    /// <summary>
    ///  创建同盟内容
    /// </summary>
    public void SendLoadCreateLeagueContent()
    {
        UJObject request = UJObject.NewInstance();
        client.SendRequest(CMD_CREATE_LEAGUE_CONTENT, request);
    }
    /// <summary>
    /// 创建同盟前置条件验证返回
    /// </summary>
    public void LoadCreateLeagueContent(int cmd, UJObject param)
    {
        int state = param.GetInt("state");
        if (state == 1)
        {
            UJArray ja = param.GetUJArray("data");
            // On success a list is always built, even when data is missing or empty; the tab
            // treats an empty list as no conditions and enables creation.
            List<LeagueRequireConditonData> requirConditionData=new List<LeagueRequireConditonData>();
            if (ja != null && ja.Size() > 0)
            {
                int len = ja.Size();
                for (int i = 0; i < len; i++)
                {
                    UJObject uj = ja.GetUJObject(i);
                    LeagueRequireConditonData data = new LeagueRequireConditonData();
                    data.LoadFromUJObject(uj);
                    requirConditionData.Add(data);
                }
            }
            ChangeUIEventArgs args = new ChangeUIEventArgs();
            args.Id = cmd;
            args.Data = requirConditionData;
            ReloadContent(this, args);
        }
        else
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        }
    }
    #region API
    public override int GetTabIndexByUITab(UIPanelTab tab)
    {
        // Tabs are matched by object name; only "create tab" is known, and any other name gives
        // -1.
        switch (tab.name)
        {
            case "create tab":
                return TAB_CREATE;
        }
        return -1;
    }
    public void OpenSelf(int tabIndex)
    {
        // Start is called directly, then the first tab is selected and the panel shown. After
        // that, the requirements request goes out for TAB_CREATE, while any other index only shows
        // the panel.
        Start();
        TabChangeValue(0, true);
        ShowPanel();
        switch (tabIndex)
        {
            case TAB_CREATE:
                SendLoadCreateLeagueContent();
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
        // The current tab controller is told it closed after the base hide; GetCurrentTabIndex
        // must be a valid index into allTabCtrls here.
        allTabCtrls[GetCurrentTabIndex()].OnTabPanelClosed();
    }
    public override void ShowPanel()
    {
        base.ShowPanel();
    }
    public override void ReloadContent(object sender, ChangeUIEventArgs args)
    {
        // Results reach the tab only while the create tab is current; otherwise the event is
        // dropped.
        int tab = GetCurrentTabIndex();
        switch (tab)
        {
            case TAB_CREATE:
                allTabCtrls[TAB_CREATE].FlushContent(this,args);
                break;
        }
    }
    public override void OnTabChanged(IUIObject uiObj)
    {
        base.OnTabChanged(uiObj);
        // Turning a tab off is ignored; turning the create tab on requests the requirements again.
        if (!(uiObj as UIPanelTab).Value) return;
        int tabIndex = GetTabIndexByUITab(uiObj as UIPanelTab);
        switch (tabIndex)
        {
            case TAB_CREATE:
                SendLoadCreateLeagueContent();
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
            // Captions come from keys built from the index, so index 0 reads
            // "lea.createlea.tab.0".
            allTabCtrls[i].SetHoldTabName(I18NManager.Instance.GetProp("lea.createlea.tab." + i));
        }
        // The first tab is switched on before SetAllTabValueChangedDelegate attaches the tab
        // handlers.
        allTabCtrls[0].HoldTab.Value = true;
        SetAllTabValueChangedDelegate();
    }
    public override void OnPanelStartBring1()
    {
        base.OnPanelStartBring1();
    }
    protected override UIPanelBase GetBasePanel()
    {
        // The transition panel is the UIPanelBase on child 0, so the prefab must keep that panel
        // first.
        return transform.GetChild(0).GetComponent<UIPanelBase>();
    }
    public override void OnPanelCompleteBring1()
    {
        base.OnPanelCompleteBring1();
        // Once fully shown, the main camera's culling mask is set to 0; OnPanelStartDismiss1 sets
        // it to the other value as soon as dismissal begins.
        Util.FindMainCameraAndModifyCullingMask(0);
    }
    public override void OnPanelStartDismiss1()
    {
        base.OnPanelStartDismiss1();
        Util.FindMainCameraAndModifyCullingMask(-33025);
    }
    #region 返回结果
    void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            // A null payload is reported with its command id and is not routed further.
            TipBoxCtrl.Instance.Show("Response Error...Class LeagueCreateManagerCtrl cmd:" + cmd);
            return;
        }
        // Only the two creation commands are handled; replies with other command ids that reach
        // this listener fall through.
        switch (cmd)
        {
            case CMD_CREATE_LEAGUE_CONTENT:
                Debug.Log("load create league content");
                LoadCreateLeagueContent(cmd,param);
                break;
            case CMD_CREATE_LEAGUE:
                LoadCreateLeague(cmd,param);
                break;
        }
    }
    #endregion

}
