/*
 * Drives the login chain for one channel. Init copies per-channel settings into the shared
 * ScopeHolder.attr, builds an auth key from the device id hash and the TWMManager user's bind id,
 * and sends the gate request. The gate reply (cmd 105) swaps in the assigned server url and auth
 * key, saves the TWMManager user, then sends the account request (cmd 100). That reply's state
 * field picks registration, player loading, a message or an update prompt. HTTP failures on either
 * request show a tip whose retry resends the same request, identified by its listener key. Calling
 * CheckAccount(false) before Init skips straight to the account request once.
 */
using System;
using SelveLix;
using SelveLix.Data;

public class GateManager4TWMIOS : GateEntry
{
    private static bool playSplash;

    /// <summary>
    /// Listener key passed with the gate request and handed back to OnHttpError as lk. It must
    /// differ from LK_LOGIN_ACCOUNT so that OnRetry resends the request that actually failed.
    /// </summary>
    private static readonly int LK_LOGIN_GATE = -105;
    private static readonly int LK_LOGIN_ACCOUNT = -100;

    private bool inited;
    private NetClient client;
    private string title;
    private string url;
    private string gateUrl = "http://bl.apl.gate.example/";
    private string appName = "sg_ipad";
    private string channel = "twmios";
    private bool running = true;
    /// <summary>
    /// Sent with every account request. A state 2 account reply replaces it, so a later resend
    /// carries the server-issued value.
    /// </summary>
    private string license = "first";
    private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
    /// <summary>
    /// Update prompt labels filled by LoadButtonText: index 0 is the update-now label and index 1
    /// the later label. TwoButtonClick compares the pressed label against these entries.
    /// </summary>
    private string[] buttonLater = new string[2];
    private WSAccMgr accMgr;
    private TWMManager twmMgr;
    /// <summary>
    /// When false, the next Init skips configuration and gate login and goes straight to the
    /// account request. Init then sets it back to true.
    /// </summary>
    private bool needCheckAcc = true;

    void Awake()
    {
        // Keeps this component alive when loaded switches scenes, so its registered response and
        // error handlers stay valid.
        DontDestroyOnLoad(gameObject);
    }

    #region GateEntry override methods
    public override void CheckAccount(bool check)
    {
        needCheckAcc = check;
    }

    public override void Init()
    {
        client = SelveLixManager.Instance.Client;
        // Attaches handlers to the shared client. OnHttpError is cleared before this handler is
        // added, which drops any handler assigned to it earlier.
        client.AddResponseListener (OnResponse);
        client.OnHttpError = null;
        client.AddHttpErrorListener (OnHttpError);
        
        // Shortcut path: account_id is reset to -1, and the account request reuses the
        // req_auth_key, license and uuid already held. The flag is restored so the next Init runs
        // the full chain.
        if (!needCheckAcc) {
            ScopeHolder.attr ["account_id"] = -1;
            LoginAccount();
            needCheckAcc = true;
            return;
        }
         
        // Settings are looked up under the current stype. With current_stype "x", uuid comes from
        // "x.uuid", appName from "x.appName", channel from "x.channel" and gateUrl from
        // "x.gateUrl".
        string key = ScopeHolder.globalAttr ["current_stype"];
        uuid = ScopeHolder.globalAttr [string.Format ("{0}.uuid", key)];
        appName = ScopeHolder.globalAttr [string.Format ("{0}.appName", key)];
        channel = ScopeHolder.globalAttr [string.Format ("{0}.channel", key)];
        gateUrl = ScopeHolder.globalAttr [string.Format ("{0}.gateUrl", key)];
        // The debug flag is compared as case-sensitive text with bool.TrueString ("True"). Any
        // other value, including "true", keeps the channel gate url.
        if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString.ToString())) {
            gateUrl = ScopeHolder.globalAttr ["test_gate_url"];
        }

        UnityEngine.Debug.Log (string.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", key, appName, channel, uuid));
        // These are placeholders until the gate replies. http_svr_url starts at the gate and
        // becomes rdurl after gate login, and uuid is published as app_ver.
        ScopeHolder.attr ["session_id"] = "-1";
        ScopeHolder.attr ["req_auth_key"] = "-1";
        ScopeHolder.attr ["http_svr_url"] = gateUrl;
        ScopeHolder.attr ["app_name"] = appName;
        ScopeHolder.attr ["app_ver"] = uuid;
        ScopeHolder.attr ["app_channel"] = channel;
        
        LevelLoadCtrl.Instance.ShowPanel ();
        
        LoadButtonText ();
        
        // The auth key below reads twmMgr.user, so a TWMManager must be present in the scene and
        // be initialised first.
        twmMgr = FindObjectOfType (typeof(TWMManager)) as TWMManager;
        twmMgr.Init ();
        
        // Gate auth key is the MD5 hex of the device id, a bar, then the bind id. For example,
        // hash "ab12…" and bindId "g7" give "ab12…|g7". LoginGate sends it as seid.
        ScopeHolder.attr ["req_auth_key"] = (Util.MD5Hex (udid) + "|" + twmMgr.user.bindId);
        UnityEngine.Debug.Log (" TWM Account login ok, uin " + ScopeHolder.attr ["req_auth_key"]);
        LoginGate ();
    }

    void loaded(PlayerInfo playerInfo)
    {
        // Unsubscribes first so the handler runs once per subscription. It loads scene 3 when this
        // user's undo_war_guide preference exists, and scene 2 otherwise.
        UserManager.Instance.OnPlayerInfoLoaded -= loaded;
        if (UnityEngine.PlayerPrefs.HasKey (Util.GetPrefKey ("uid-{0}.undo_war_guide"))) {
            StartCoroutine (Util.LoadScene (3));
        } else {
            StartCoroutine (Util.LoadScene (2));
        }
    }
    #endregion

    #region TWM平台帐户内部方法
    private void LoginGate()
    {
        // Request 105 carries the current auth key and client info. Its reply reaches OnResponse
        // as cmd 105, and an HTTP failure reaches OnHttpError with LK_LOGIN_GATE.
        UJObject param = UJObject.NewInstance();
        param.PutUtfString("seid", GetUniqLid());
        param.PutUJObject("clinfo", Util.GetClientInfo());
        client.SendRequest(null, 105, param, false, LK_LOGIN_GATE);
    }

    private void LoginAccount()
    {
        // Request 100 carries the auth key as lid, plus the current license and uuid. It is sent
        // after gate login, by retry, by the later button and by the CheckAccount shortcut.
        UJObject param = UJObject.NewInstance();
        param.PutUtfString("lid", (string)ScopeHolder.attr ["req_auth_key"]);
        param.PutUtfString("license", this.license);
        param.PutUtfString("uuid", this.uuid);
        param.PutUJObject("clinfo", Util.GetClientInfo());
        client.SendRequest(null, 100, param, false, LK_LOGIN_ACCOUNT);
    }

    public string GetUniqLid()
    {
        // The stored value is cast, so req_auth_key must hold a string whenever a request is
        // built.
        return (string)ScopeHolder.attr ["req_auth_key"];
    }
    #endregion

    #region TWM平台客户端通信(登陆网关回调)
    void OnResponse(int cmd, UJObject param)
    {
        // A null payload shows a tip naming the command and stops. Commands other than 100 and 105
        // are ignored.
        if (param == null) {
            TipBoxCtrl.Instance.Show("Response Error." + "Class GateManager4TWMIOS cmd:" + cmd);
            return;
        }
        if (cmd == 100) {
            Login_Account_Itnl(param);
        } else if (cmd == 105) {
            LoginGate_Itnl(param);
        } 
    }

    private void Login_Account_Itnl(UJObject param)
    {
        // Redeem flag, server time and server id are stored before state is examined, so they are
        // set whatever the state is.
        int state = param.GetInt("state");
        int redeemEnabled = param.GetInt("redeemenabled");
        UserManager.Instance.RedeemEnabled = redeemEnabled;
        double st = Convert.ToDouble(param.GetLong("svrtime"));
        UserManager.curTime = st;
        UnityEngine.Debug.Log("server time: " + st + "/" + state);
        string svrId = param.GetUtfString("svrid");
        
        ScopeHolder.attr ["svrid"] = svrId;
        
        // Clears any chat cache left from an earlier login. A scene without a ChatListHolder is
        // allowed.
        ChatListHolder cache = FindObjectOfType(typeof(ChatListHolder)) as ChatListHolder;
        
        if (cache != null) {
            cache.ClearChatCache();
        }
        
        // State -1 is a new account. The register panel opens, and the first-run preferences are
        // set; undo_war_guide then makes loaded choose scene 3.
        if (state == -1) {
            RegisterPanelCtrl registerCtrl = ResourceLoader.Instance.GetObjectOf<RegisterPanelCtrl>();
            registerCtrl.ShowPanel();
            UnityEngine.PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.undo_war_guide"), 1);
            UnityEngine.PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.help_show_city"), 1);
            UnityEngine.PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);
            UnityEngine.PlayerPrefs.SetInt(Util.GetPrefKey("twm-acc-{0}-tip"), 1);
            LevelLoadCtrl.Instance.HidePanel();
        } else if (state == 1) {
            long accId = param.GetLong("aid");
            
            // The loaded handler is attached before the player load starts, so it is in place even
            // if the event fires during the call.
            UserManager.Instance.OnPlayerInfoLoaded += loaded;
            UserManager.Instance.InitPlayerByAccount (false);
            ScopeHolder.attr ["account_id"] = accId;
        } else if (state == -2) {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        } else if (state == 2) {
            this.url = param.GetUtfString("url");
            string message = param.GetUtfString("msg");
            this.license = param.GetUtfString("license");
            ShowUpdateLater(message);
        } else if (state == 3) {
            this.url = param.GetUtfString("url");
            string message = param.GetUtfString("msg");
            ShowUpdateNow(message);
        }
    }

    private void LoginGate_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        // Any state other than 1 shows the server message with a retry that resends the gate
        // request.
        if (state != 1) {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), OnRetry, this, new ChangeUIEventArgs(LK_LOGIN_GATE));
            return;
        }

        string lid = param.GetUtfString("lid");
        string rdurl = param.GetUtfString("rdurl");
        string svrid = param.GetUtfString("svrid");
        
        string muid = param.GetUtfString("muid");
        string gid = param.GetUtfString("gid");
        
        // Updates and saves the TWMManager user. isbind is true when gid is non-empty, and selfAcc
        // is true only when muid equals this device's MD5 hash.
        twmMgr.user.id = lid;
        twmMgr.user.bindId = gid;
        twmMgr.user.uuid = muid;
        twmMgr.user.isbind = !string.IsNullOrEmpty(gid);
        twmMgr.user.selfAcc = !string.IsNullOrEmpty(muid) && Util.MD5Hex (udid).Equals (muid);
        TWMUser.SaveTWMUser(twmMgr.GetLoginDataPath(), twmMgr.user);
        
        UnityEngine.Debug.Log ("after gate " + lid + "//" + twmMgr.user);
        
        // From here, later requests go to the server the gate assigned: rdurl becomes the request
        // url and the gate-issued lid becomes the auth key.
        ScopeHolder.attr ["svrid"] = svrid;
        ScopeHolder.attr ["req_auth_key"] = lid;
        ScopeHolder.attr ["http_svr_url"] = rdurl;
        ScopeHolder.attr ["account_id"] = -1;
        
        // In debug mode with a non-empty test_uid, that value replaces the gate-issued auth key.
        if (ScopeHolder.globalAttr ["debug"].Equals (bool.TrueString.ToString ()) &&
            !string.IsNullOrEmpty (ScopeHolder.globalAttr ["test_uid"])) {
            ScopeHolder.attr ["req_auth_key"] = ScopeHolder.globalAttr ["test_uid"];
        }
        
        // Reuses a stored session id for this user. Without one, the -1 set in Init stays.
        string sessionId = UnityEngine.PlayerPrefs.GetString (Util.GetPrefKey ("uid-{0}.pref_key_jid"));
        if (!string.IsNullOrEmpty (sessionId)) {
            ScopeHolder.attr ["session_id"] = sessionId;
        }
        
        LoginAccount ();
    }
    #endregion
    #region TWM平台认证账户和资源更新回调
    public void OnVersionErrorCallBack(System.Object sender, ChangeUIEventArgs args)
    {
        UnityEngine.Debug.Log ("---------------------------------->>>quit game GateManager4TWMIOS line 242<<<-----------------------------");
        // Quits the application regardless of the sender or arguments.
        UnityEngine.Application.Quit();
    }
    #endregion
    #region TWM平台认证账户回调
    private void TwoButtonClick(string alert)
    {
        // The update-now label opens the update url. The later label resends the account request
        // with the license from the state 2 reply. Any other text does nothing.
        if (alert.Equals(buttonLater[0])) {
            UnityEngine.Application.OpenURL(url);
        } else if (alert.Equals(buttonLater[1])) {
            LoginAccount();
        }
    }

    private void ShowTwoBtnWindow(string title, string message, string[] buttons)
    {
    }

    private void ShowOneBtnWindow(string title, string message, string button)
    {
    }

    private void ShowUpdateNow(string message)
    {
        ShowOneBtnWindow(title, message, buttonLater[0]);
    }

    private void ShowUpdateLater(string message)
    {
        ShowTwoBtnWindow(title, message, buttonLater);
        UnityEngine.Debug.Log ("ShowTwoBtnWindow (title, message, buttonLater);");


    }

    void LoadButtonText()
    {
        // Must run before any update prompt, because the prompts and TwoButtonClick use these
        // labels. Init calls it before gate login.
        buttonLater [0] = I18NManager.Instance.GetProp ("version.update.button.now");
        buttonLater [1] = I18NManager.Instance.GetProp ("version.update.button.latter");
        title = I18NManager.Instance.GetProp ("version.update.title");
    }
    #endregion
    #region TWM平台客户端通信(GATE登陆和认证登陆HTTP请求失败回调)
    private void OnHttpError(Exception e, int lk)
    {
        // Only failures of the two login requests are handled; other listener keys are ignored
        // here.
        if (lk != LK_LOGIN_GATE && lk != LK_LOGIN_ACCOUNT)
            return;
        
        // Web exceptions get a localized tip chosen by status (timeout,
        // protocol/connect/name-resolution failure, anything else), each with a retry for the same
        // key. Other exceptions show only their message, with no retry.
        if (e is System.Net.WebException) {
            System.Net.WebException webe = (System.Net.WebException)e;
            if (webe.Status == System.Net.WebExceptionStatus.Timeout) {
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.timeout"), OnRetry, this, new ChangeUIEventArgs(lk));
            } else if (webe.Status == System.Net.WebExceptionStatus.ProtocolError
                       || webe.Status == System.Net.WebExceptionStatus.ConnectFailure
                       || webe.Status == System.Net.WebExceptionStatus.NameResolutionFailure) {
                UnityEngine.Debug.LogWarning("web exception " + webe.Message);
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), OnRetry, this, new ChangeUIEventArgs(lk));
            } else {
                UnityEngine.Debug.LogWarning("web exception " + webe.Message);
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.webExecption"), OnRetry, this, new ChangeUIEventArgs(lk));
            }
        } else {
            TipBoxCtrl.Instance.Show(e.Message);
        }
    }

    void OnRetry(System.Object sender, ChangeUIEventArgs args)
    {
        // Resends the request named by the tip's id. An id matching neither key does nothing.
        if (args.Id == LK_LOGIN_GATE) {
            LoginGate();
        }
        if (args.Id == LK_LOGIN_ACCOUNT) {
            LoginAccount();
        }
    }
    #endregion
}
