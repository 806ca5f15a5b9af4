/*
 * Runs the league management window. It builds one tab per management function allowed for the
 * player's post, sends each management request over the shared network client, and hands each
 * reply to the tab that is currently selected. Init registers OnResponse and creates the tab list.
 * OpenSelf then builds the tabs when the post has changed and selects the requested function.
 * Turning a tab on sends that function's first request. OnResponse picks a Load method by command
 * id; that method checks the state, shows errors in a tip box, turns the payload into data objects
 * and passes them to ReloadContent.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLix.Data;

public class LeagueManagePanelCtrl : AbstractDynamicManagerPanelCtrl {
    /// <summary>
    /// Command ids; each request and its reply share the same id, and OnResponse switches on it.
    /// </summary>
    public const int CMD_BASE_INFO = 1702;
    public const int CMD_LEAGUE_APPLICANT_LIST = 1715;
    public const int CMD_LEAGUE_MEMBER_LIST = 1716;
    public const int CMD_LEAGUE_APPLICANT_PASS = 1708;
    public const int CMD_LEAGUE_APPLICANT_REFUSE = 1709;
    public const int CMD_CHANGE_INTRODUCTION = 1717;
    public const int CMD_LEAGUE_EVENT_CONTENT = 1719;
    public const int CMD_LEAGUE_DISMISS = 1723;
    public const int CMD_LEAGUE_MEMBER_REMOVE = 1724;
    public const int CMD_LEAGUE_INVITE_JOIN_LIST = 1725;
    public const int CMD_LEAGUE_QUIT = 1728;
    public const int CMD_LEAGUE_INVITE_JOIN = 1726;
    public const int CMD_SEARCH_USER_INFO = 201;
    /// <summary>
    /// Indices into allTabCtrls. The POST_* arrays below list these same values for each post.
    /// </summary>
    public const int FUNCTION_BASE_INFO = 0;
    public const int FUNCTION_LEAGUE_MEMBER = 1;
    public const int FUNCTION_PLAYER_APPLY = 2;
    public const int FUNCTION_PLAYER_INVITE = 3;
    public const int FUNCTION_LEAGUE_EVENT = 4;
    public UIButton exitButton;
    /// <summary>
    /// One mount per visible tab, filled from index 0. The leader loop reads indices 0 to 4, so at
    /// least five mounts are needed.
    /// </summary>
    public Transform[] allTabPoint;
    public GameObject uiTabPrefab;
    public UIPanelManager holdPanelManager;
    /// <summary>
    /// Created in Init and rebuilt only when the post changes. The first entry is treated as always
    /// present.
    /// </summary>
    List<DynamicTabCtrlData> dyTabCtrls;
    private SelveLix.NetClient client;
    LeagueMapManager leagueMapManager;
    /// <summary>
    /// Starts at -1, so the first OpenSelf builds tabs unless the post itself is -1.
    /// </summary>
    int lastPost = -1;
    /// <summary>
    /// A leader gets all five functions. A member gets base info, member list and events, so it has
    /// three tabs.
    /// </summary>
    readonly int[] POST_ADMIN_FUNC = new int[] { 0, 1, 2, 3, 4 };
    readonly int[] POST_MEMBER_FUNC = new int[] { 0, 1, 4 };

    protected override void Awake () {
        base.Awake ();
        leagueMapManager = FindObjectOfType (typeof(LeagueMapManager)) as LeagueMapManager;
    }

    public void OpenSelf (int functionIndex) {
        Start();
        // Without the player's own league city, OpenSelf logs an error and builds nothing.
        if (leagueMapManager.SelfLeagueCity == null) {
            Debug.LogError ("SelfLeagueCity  is  null");
            return;
        }
        Debug.Log ("LeagueManagePanelCtrl      open self");
        CreateTestDynamicPanelManagerCtrlWithPost(functionIndex);
    }

    public void CreateTestDynamicPanelManagerCtrlWithPost (int funcIndex) {
        // Tabs are rebuilt only when the post differs from the one used at the last build; the
        // same post reuses the existing tabs.
        if (lastPost != leagueMapManager.SelfLeagueCity.Post) {
            clearAllTabCtrl ();
            // A post other than leader or member adds no tabs.
            switch (leagueMapManager.SelfLeagueCity.Post) {
            case (int)LeaguePost.LEADER:
                for (int i = 0; i < POST_ADMIN_FUNC.Length; i++) {
                    DynamicTabCtrlData data = new DynamicTabCtrlData ();
                    // Member case with i = 2: POST_MEMBER_FUNC[2] is 4, so the third mount gets
                    // the tab text under key "lea.manage.tab.4", the panel of allTabCtrls[4] and
                    // tab id 4, while ListIndex is 2.
                    UIPanelTab tab = CreateUIPanelTab (allTabPoint [i], I18NManager.Instance.GetProp ("lea.manage.tab." + POST_ADMIN_FUNC [i]),
                                                       i, allTabCtrls [POST_ADMIN_FUNC [i]].GetPanel (), POST_ADMIN_FUNC [i]);
                    data.ListIndex = i;
                    data.Tab = tab;
                    data.TabCtrl = allTabCtrls [POST_ADMIN_FUNC [i]];
                    data.TabCtrlFunctionIndex = POST_ADMIN_FUNC [i];
                    // The back link lets clearAllTabCtrl detach the tab's delegate later.
                    allTabCtrls [POST_ADMIN_FUNC [i]].HoldTab = tab;
                    dyTabCtrls.Add (data);
                }
                break;
            case (int)LeaguePost.Member:
                for (int i = 0; i < POST_MEMBER_FUNC.Length; i++) {
                    DynamicTabCtrlData data = new DynamicTabCtrlData ();
                    UIPanelTab tab = CreateUIPanelTab (allTabPoint [i], I18NManager.Instance.GetProp ("lea.manage.tab." + POST_MEMBER_FUNC [i]),
                                                       i, allTabCtrls [POST_MEMBER_FUNC [i]].GetPanel (), POST_MEMBER_FUNC [i]);
                    data.ListIndex = i;
                    data.Tab = tab;
                    data.TabCtrl = allTabCtrls [POST_MEMBER_FUNC [i]];
                    allTabCtrls [POST_MEMBER_FUNC [i]].HoldTab =  tab;
                    data.TabCtrlFunctionIndex = POST_MEMBER_FUNC [i];
                    dyTabCtrls.Add (data);
                }
                break;
            }
            lastPost = leagueMapManager.SelfLeagueCity.Post;
        }

        dyTabCtrls [0].Tab.Value = false;

        SetAllTabValueChangedDelegate ();
        Debug.Log ("dyTabCtrls .length : " + dyTabCtrls.Count);
        Debug.Log ("allTabCtrls .length : " + allTabCtrls.Length);
        // The tab whose function equals funcIndex is turned on; all the others are turned off and
        // their panels dismissed. A funcIndex that no created tab carries, such as 2 for a member,
        // leaves every tab off.
        for (int i = 0; i < dyTabCtrls.Count; i++) {
            dyTabCtrls [i].Tab.Start ();
            if (dyTabCtrls [i].TabCtrlFunctionIndex == funcIndex) {
                dyTabCtrls [i].Tab.Value = true;
            } else {
                dyTabCtrls [i].Tab.Value = false;
                dyTabCtrls [i].TabCtrl.DismissPanel ();
            }
        }
    }

    public override void SetAllTabValueChangedDelegate () {
        // Every created tab is pointed at OnTabChanged. Each tab's Start is called before the
        // delegate is set.
        for (int i = 0; i < dyTabCtrls.Count; i++) {
            var uiPanelTab = dyTabCtrls [i].Tab;
            uiPanelTab.Start ();
            if (uiPanelTab != null)
                uiPanelTab.SetValueChangedDelegate (this.OnTabChanged);
        }
    }

    private UIPanelTab CreateUIPanelTab (Transform tran, string tabName, int index, UIPanelBase panel, int funcID) {
        // The new tab is parented to its mount, and its local position, rotation and scale are
        // reset so it sits exactly on the mount.
        GameObject prefab = Instantiate (uiTabPrefab) as GameObject;
        prefab.name = "tab " + index;
        prefab.transform.parent = tran;
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localRotation = Quaternion.identity;
        prefab.transform.localScale = Vector3.one;
        UIPanelTab uiPanelTab = prefab.GetComponent <UIPanelTab> ();
        uiPanelTab.Text = tabName;
        uiPanelTab.panelManager = holdPanelManager;
        uiPanelTab.panel = panel;
        // Every tab built here gets the same group value.
        uiPanelTab.SetGroup (312312333);
        // The function id is stored in the tab's Data; GetTabIndexByUITab reads it back as the Id.
        uiPanelTab.Data = new ChangeUIEventArgs (funcID);
        return uiPanelTab;
    }

    public void clearAllTabCtrl () {
        // Clearing is skipped while the window is showing, so old tabs stay in place.
        if (IsShowing) {
            Debug.Log ("this panel is showing do not clear at pane run;");
            return;
        }
        for (int i = 0; i < allTabCtrls.Length; i++) {
            // Each tab controller is hidden and its link to the old tab removed. Then the first
            // child of each mount is removed.
            allTabCtrls [i].HidePanel ();
            if (allTabCtrls [i].HoldTab != null) {
                allTabCtrls [i].HoldTab.SetValueChangedDelegate (null);
            }
            allTabCtrls [i].HoldTab = null;
        }
        for (int i = 0; i < allTabPoint.Length; i++) {
            if (allTabPoint [i].GetChildCount () != 0) {
                // The child is deactivated first because Unity's Destroy takes effect only at the
                // end of the frame.
                allTabPoint [i].GetChild (0).gameObject.SetActiveRecursively (false);
                Destroy (allTabPoint [i].GetChild (0).gameObject);
            }
        }
        dyTabCtrls.Clear ();
    }

    public override int GetTabIndexByUITab (UIPanelTab tab) {
        ChangeUIEventArgs args = tab.Data as ChangeUIEventArgs;
        return args.Id;
    }

    public override void OnPanelCompleteDismiss1 () {
        base.OnPanelCompleteDismiss1 ();
    }

    public override void OnPanelStartDismiss1 () {
        base.OnPanelStartDismiss1 ();
        // Dismissing switches the main camera to the base UI culling mask. Completing a bring
        // switches it back to show all.
        Util.FindMainCameraAndModifyCullingMask (ConstantData.CULLING_MASK_BASE_UI_WITHOUT_MILTIPLE_CAMERA);
    }

    public override void OnPanelCompleteBring1 () {
        // Each created tab controller gets OnTabPanelClosed once the window has fully come in.
        foreach (DynamicTabCtrlData data in dyTabCtrls) {
            data.TabCtrl.OnTabPanelClosed ();
        }
        Util.FindMainCameraAndModifyCullingMask ((int)ConstantData.CULLING_CONST_SETTING.SHOW_ALL);
    }

    public override void OnTabChanged (IUIObject uiObj) {
        // Tabs also raise this event when turned off. Only the tab turned on sends a request.
        if (!(uiObj as UIPanelTab).Value)
            return;
        switch (GetTabIndexByUITab (uiObj as UIPanelTab)) {
        case (int)LeagueManageFunction.LeagueBaseInfo:
            SendLoadBaseInfoContent(leagueMapManager.CurrentLeague.Id);
            break;
        case (int)LeagueManageFunction.LeagueMember:
            // Lists are requested with page -1 instead of a page number. The tabs take their
            // paging from the page returned in the reply.
            SendLoadMemberList (-1);
            break;
        case (int)LeagueManageFunction.PlayerApply:
            SendLoadApplicantList (-1);
            break;
        case (int)LeagueManageFunction.PlayerInvite:
            SendInviteJoinList();
            break;
        case (int)LeagueManageFunction.LeagueEvent:
            SendLoadEventList (-1, leagueMapManager.CurrentLeague.Id, -1);
            break;
        }
    }

    public override void Init () {
        base.Init ();
        exitButton.SetValueChangedDelegate (OnPressClose);
        // The listener is added to the shared client, so OnResponse receives every reply and keeps
        // only the ids handled below.
        client = SelveLixManager.Instance.Client;
        client.AddResponseListener (new SelveLix.NetClient.OnResponseDelegate (OnResponse));
        dyTabCtrls = new List<DynamicTabCtrlData> ();
    }

    private void OnResponse (int cmd, UJObject param) {
        // A reply with no payload shows a tip with the command id and is passed to no tab.
        if (param == null) {
            TipBoxCtrl.Instance.Show ("Response Error. Class LeagueManagePanelCtrl.cmd:" + cmd);
            return;
        }
        switch (cmd) {
        case CMD_BASE_INFO:
            LoadBaseInfoContent (cmd, param);
            break;
        case CMD_LEAGUE_MEMBER_LIST:
            LoadMemberList (cmd, param);
            break;
        case CMD_LEAGUE_APPLICANT_LIST:
            LoadApplicantList (cmd, param);
            break;
        case CMD_CHANGE_INTRODUCTION:
            LoadEditLeagueIntroduction (cmd, param);
            break;
        case CMD_LEAGUE_APPLICANT_PASS:
            LoadApplicantPass (cmd, param);
            break;
        case CMD_LEAGUE_APPLICANT_REFUSE:
            LoadApplicantRefuse (cmd, param);
            break;
        case CMD_LEAGUE_EVENT_CONTENT:
            LoadEventList (cmd, param);
            break;
        case CMD_LEAGUE_INVITE_JOIN_LIST:
            LoadSendInviteJoinList (cmd, param);
            break;
        case CMD_LEAGUE_INVITE_JOIN:
            LoadInviteJoin (cmd, param);
            break;
        case CMD_LEAGUE_DISMISS:
            LoadDismissLeague (cmd, param);
            break;
        case CMD_LEAGUE_MEMBER_REMOVE:
            LoadRemoveMember (cmd, param);
            break;
        case CMD_LEAGUE_QUIT:
            LoadQuitLeague (cmd, param);
            break;
        case CMD_SEARCH_USER_INFO:
            LoadSearchUserInfo (cmd, param);
            break;

        }
    }
    private void LoadSearchUserInfo (int cmd, UJObject param)
    {
        // Only replies tagged with sid 3 are handled. SendLoadSearchUserInfo lets the caller
        // choose the sid, so replies for other sids are skipped here.
        if (param.GetInt ("sid") != 3)
            return;
        int state = param.GetInt ("state");
        if(state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString ("msg"));
            return;
        }
        UJObject userData = param.GetUJObject ("data");
        LeagueMemberData memberData = new LeagueMemberData ();
        memberData.LoadFromUJObject (userData);
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Data = memberData;
        args.Id = cmd;
        ReloadContent (this, args);
    }

    public void SendLoadSearchUserInfo (string userName,int sid)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutUtfString ("name", userName);
        param.PutInt ("sid", sid);
        client.SendRequest (CMD_SEARCH_USER_INFO, param);
    }
    
    public void SendLoadQuitLeague ()
    {
        UJObject param = UJObject.NewInstance ();
        client.SendRequest (CMD_LEAGUE_QUIT, param);
    }
    public void LoadQuitLeague (int cmd, UJObject param)
    {
        // A state of -1 only shows the message. A state of -2 shows it and leaves the league when
        // the tip closes. Any other state goes to the tab with Data set to the state and Name set
        // to the message.
        int state = param.GetInt ("state");
        string msg = param.GetUtfString ("msg");
        if (state == -1) {
            TipBoxCtrl.Instance.Show (msg);
            return;
        }
        if (state == -2) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"), (sender, errorArgs) => {
                        leagueMapManager.DoQuitLeague ();
            }, this, ChangeUIEventArgs.Empty);
            return;
        }
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Id = cmd;
        args.Name = msg;
        args.Data = state;
        ReloadContent (this, args);
    }

    public void SendRemoveMember (long cid)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutLong ("cid", cid);
        client.SendRequest (CMD_LEAGUE_MEMBER_REMOVE, param);
    }

    public void LoadRemoveMember (int cmd, UJObject param)
    {
        int state = param.GetInt ("state");
        string msg = param.GetUtfString ("msg");
        // Only state 1 is passed on; any other state just shows the server message.
        if (state != 1) {
            TipBoxCtrl.Instance.Show (msg);
            return;
        }
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Id = cmd;
        args.Name = msg;
        args.Data = state;
        ReloadContent (this, args);
    }

    public void SendDismissLeague ()
    {
        UJObject param = UJObject.NewInstance ();
        client.SendRequest (CMD_LEAGUE_DISMISS, param);
    }

    public void LoadDismissLeague (int cmd, UJObject param)
    {
        // Uses the same state handling as LoadQuitLeague: -1 shows a tip, -2 shows a tip and
        // leaves on close, and any other state is passed on.
        int state = param.GetInt ("state");
        string msg = param.GetUtfString ("msg");
        if (state == -1) {
            TipBoxCtrl.Instance.Show (msg);
            return;
        }
        if (state == -2) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"), (sender, errorArgs) => {
                        leagueMapManager.DoQuitLeague ();
            }, this, ChangeUIEventArgs.Empty);
            return;
        }
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Id = cmd;
        args.Name = msg;
        args.Data = state;
        ReloadContent (this, args);
    }

    public void SendInviteJoin (long icid)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutLong ("icid", icid);
        client.SendRequest (CMD_LEAGUE_INVITE_JOIN, param);
    }

    public void LoadInviteJoin (int cmd, UJObject param)
    {
        int state = param.GetInt ("state");
        string msg = param.GetUtfString ("msg");
        // Only a successful invite is passed to the tab, with the server message in Name.
        if (state != 1) {
            TipBoxCtrl.Instance.Show (msg);
            return;
        }
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Id = cmd;
        args.Name = msg;
        args.Data = state;
        ReloadContent (this, args);
    }

    public void SendInviteJoinList ()
    {
        UJObject param = UJObject.NewInstance ();
        client.SendRequest (CMD_LEAGUE_INVITE_JOIN_LIST, param);
    }

    public void LoadSendInviteJoinList (int cmd, UJObject param)
    {
        // Any state other than 1 shows the message. "sum" is used as the page count, and a missing
        // data array gives an empty page.
        int state = param.GetInt ("state");
        if (state != 1) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
            return;
        }
        int pageNo = param.GetInt ("page");
        int pageSize = param.GetInt ("psize");
        int pageCount = param.GetInt ("sum");
        UJArray array = param.GetUJArray ("data");
        List<LeagueMemberData> dataList = new List<LeagueMemberData> ();
        if (array != null) {
            // i holds the array size and j walks from 0 up to it.
            for (int i = array.Size(), j = 0; j < i; j++) {
                UJObject memberData = array.GetUJObject (j);
                LeagueMemberData applyData = new LeagueMemberData ();
                applyData.LoadFromUJObject (memberData);
                dataList.Add (applyData);
            }
        }
        PageList<LeagueMemberData> pageList = new PageList<LeagueMemberData> (pageNo, pageSize, pageCount, dataList);
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Data = pageList;
        args.Id = cmd;
        ReloadContent (this, args);
    }
    
    public void SendLoadApplicantPass (long applyId)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutLong ("id", applyId);
        client.SendRequest (CMD_LEAGUE_APPLICANT_PASS, param);
    }

    /// <summary>
    /// Only success is passed on. The applicant tab shows args.Name, which holds this message, and
    /// then reloads its page.
    /// </summary>
    private void LoadApplicantPass (int cmd, UJObject param)
    {
        int state = param.GetInt ("state");
        string msg = param.GetUtfString ("msg");
        if (state != 1) {
            TipBoxCtrl.Instance.Show (msg);
            return;
        }
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Id = cmd;
        args.Name = msg;
        args.Data = state;
        ReloadContent (this, args);
    }

    public void SendLoadApplicantRefuse (long refuseId)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutLong ("id", refuseId);
        client.SendRequest (CMD_LEAGUE_APPLICANT_REFUSE, param);
    }

    /// <summary>
    /// Success is passed on; the applicant tab then requests its current page again.
    /// </summary>
    private void LoadApplicantRefuse (int cmd, UJObject param)
    {
        int state = param.GetInt ("state");
        string msg = param.GetUtfString ("msg");
        if (state != 1) {
            TipBoxCtrl.Instance.Show (msg);
            return;
        }
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Id = cmd;
        args.Name = msg;
        args.Data = state;
        
        ReloadContent (this, args);
    }

    public void SendLoadEventList (int pageNo, long leagueId, int type)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutInt ("page", pageNo);
        param.PutLong ("leaid", leagueId);
        param.PutInt ("type", type);
        client.SendRequest (CMD_LEAGUE_EVENT_CONTENT, param);
    }

    private void LoadEventList (int cmd, UJObject param)
    {
        int state = param.GetInt ("state");
        if (state == -1) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
            return;
        }
        if (state == -2) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"), (sender, errorArgs) => {
                        leagueMapManager.DoQuitLeague ();
            }, this, ChangeUIEventArgs.Empty);
            return;
        }

        // Only replies whose type is -1 reach the tab, and -1 is what OnTabChanged sends. The type
        // is also stored in the page's Attr.
        int type = param.GetInt ("type");
        if (type != -1) {
            return;
        }

        int pageNo = param.GetInt ("page");
        int pageSize = param.GetInt ("psize");
        int pageCount = param.GetInt ("sum");
        UJArray array = param.GetUJArray ("data");
        List<LeagueManageEventListItemData> dataList = new List<LeagueManageEventListItemData> ();
        // A missing data array and an empty one both give an empty page.
        if ((array != null) && (array.Size() > 0)) {
            for (int i = array.Size(), j = 0; j < i; j++) {
                UJObject eventData = array.GetUJObject (j);
                LeagueManageEventListItemData lmedata = new LeagueManageEventListItemData ();
                lmedata.LoadFromUJObject (eventData);
                dataList.Add (lmedata);
            }          
        }
        Debug.Log ("pageNo : " + pageNo + "pageSize : " + pageSize +" pageCount : "+pageCount);
        PageList<LeagueManageEventListItemData> pageList = new PageList<LeagueManageEventListItemData> (pageNo, pageSize, pageCount, dataList);
        pageList.Attr ["type"] = type;
        Debug.Log ("pageList : " + pageList.PageNo + "pageSize : " + pageList.PageSize + " pageCount : " + pageList.PageCount);
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Data = pageList;
        args.Id = cmd;
        ReloadContent (this, args);
    }

    public void SendLoadEditLeagueIntroduction (long lid, string modifyStr)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutLong ("id", lid);
        param.PutUtfString ("desc", modifyStr);
        client.SendRequest (CMD_CHANGE_INTRODUCTION, param);
    }

    /// <summary>
    /// Success is passed on with the message in Name. Any other state only shows the message.
    /// </summary>
    private void LoadEditLeagueIntroduction (int cmd, UJObject param)
    {
        int state = param.GetInt ("state");
        string msg = param.GetUtfString ("msg");
        if (state != 1) {
            TipBoxCtrl.Instance.Show (msg);
            return;
        }

        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Id = cmd;
        args.Name = msg;
        args.Data = state;
        ReloadContent (this, args);
    }

    public void SendLoadBaseInfoContent (long lid)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutLong ("id", lid);
        // Tags base info requests from this panel with sid 2. LoadBaseInfoContent drops replies
        // carrying any other sid.
        param.PutInt ("sid", 2);
        client.SendRequest (CMD_BASE_INFO, param);
    }

    private void LoadBaseInfoContent (int cmd, UJObject param)
    {
        if (param.GetInt ("sid") != 2)
            return;
        int state = param.GetInt ("state");
        if (state == -1) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
            return;
        }
        if (state == -2) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"), (sender, errorArgs) => {
                    leagueMapManager.DoQuitLeague ();
            }, this, ChangeUIEventArgs.Empty);
            return;
        }
        // The data object is parsed into a LeagueData and passed on under the command id.
        LeagueData data = new LeagueData ();
        UJObject personObject = param.GetUJObject ("data");
        data.LoadFromUJObject (personObject);
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Data = data;
        args.Id = cmd;
        ReloadContent (this, args);
    }

    public void SendLoadMemberList (int pageNo)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutInt ("page", pageNo);
        client.SendRequest (CMD_LEAGUE_MEMBER_LIST, param);
    }

    /// <summary>
    /// Uses the same -1 and -2 handling as the other league replies, then builds a member page from
    /// "page", "psize", "sum" and the data array.
    /// </summary>
    private void LoadMemberList (int cmd, UJObject param)
    {
        int state = param.GetInt ("state");
        if (state == -1) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
            return;
        }
        if (state == -2) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"), (sender, errorArgs) => {
                    leagueMapManager.DoQuitLeague ();
            }, this, ChangeUIEventArgs.Empty);
            return;
        }

        int pageNo = param.GetInt ("page");
        int pageSize = param.GetInt ("psize");
        int pageCount = param.GetInt ("sum");
        UJArray array = param.GetUJArray ("data");
        List<LeagueMemberData> dataList = new List<LeagueMemberData> ();
        if ((array != null) && (array.Size() > 0)) {
            for (int i = array.Size(), j = 0; j < i; j++) {
                UJObject memberData = array.GetUJObject (j);
                LeagueMemberData lmData = new LeagueMemberData ();
                lmData.LoadFromUJObject (memberData);
                dataList.Add (lmData);
            }
        }
        PageList<LeagueMemberData> pageList = new PageList<LeagueMemberData> (pageNo, pageSize, pageCount, dataList);
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Data = pageList;
        args.Id = cmd;
        ReloadContent (this, args);
    }
    public void SendLoadApplicantList (int pageNo)
    {
        UJObject param = UJObject.NewInstance ();
        param.PutInt ("page", pageNo);
        client.SendRequest (CMD_LEAGUE_APPLICANT_LIST, param);
    }

    private void LoadApplicantList (int cmd, UJObject param)
    {
        // Any state other than 1 shows the message and builds no page.
        int state = param.GetInt ("state");
        if (state != 1) {
            TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
            return;
        }
        int pageNo = param.GetInt ("page");
        int pageSize = param.GetInt ("psize");
        int pageCount = param.GetInt ("sum");
        List<LeagueMemberData> dataList = new List<LeagueMemberData> ();
        UJArray array = param.GetUJArray ("data");
        if ((array != null) && (array.Size() > 0)) {
            for (int i = array.Size(), j = 0; j < i; j++) {
                UJObject applyData = array.GetUJObject (j);
                LeagueMemberData lmData = new LeagueMemberData ();
                lmData.LoadFromUJObject (applyData);
                dataList.Add (lmData);
            }
        }
        PageList<LeagueMemberData> pageList = new PageList<LeagueMemberData> (pageNo, pageSize, pageCount, dataList);
        ChangeUIEventArgs args = new ChangeUIEventArgs ();
        args.Data = pageList;
        args.Id = cmd;
        ReloadContent (this, args);
    }

    private void OnPressClose (IUIObject obj) {
        HidePanel ();
    }

    public override void ReloadContent (System.Object sender, ChangeUIEventArgs args) {

        // A reply goes to the tab selected at the moment it arrives, not to the tab that sent the
        // request. The -1 and -2 results from GetCurrentTabIndex match no case, so the reply is
        // dropped.
        switch (GetCurrentTabIndex ()) {
        case (int)LeagueManageFunction.LeagueBaseInfo:
            allTabCtrls [(int)LeagueManageFunction.LeagueBaseInfo].FlushContent (this, args);
            break;
        case (int)LeagueManageFunction.LeagueMember:
            allTabCtrls [(int)LeagueManageFunction.LeagueMember].FlushContent (this, args);
            break;
        case (int)LeagueManageFunction.PlayerApply:
            allTabCtrls [(int)LeagueManageFunction.PlayerApply].FlushContent (this, args);
            break;
        case (int)LeagueManageFunction.PlayerInvite:
            allTabCtrls [(int)LeagueManageFunction.PlayerInvite].FlushContent (this, args);
            break;
        case (int)LeagueManageFunction.LeagueEvent:
            allTabCtrls [(int)LeagueManageFunction.LeagueEvent].FlushContent (this, args);
            break;
        }
    }

    public override int GetCurrentTabIndex () {

        // Returns the function id of the first tab that is on. It returns -2 when tabs exist but
        // none is on, and -1 when no tabs have been created.
        for (int i = 0; i < dyTabCtrls.Count; i++) {
            var uiPanelTab = dyTabCtrls [i].Tab;
            if (uiPanelTab.Value) {
                return GetTabIndexByUITab (uiPanelTab);
            }
        }
        if (dyTabCtrls.Count != 0) {
            Debug.LogError ("none tab,s value is true");
            return -2;
        } else {
            Debug.LogError ("none found tab");
            return -1;
        }
    }
}
