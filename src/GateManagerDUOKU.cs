/*
 * Runs the login chain for one channel. Init copies per-channel settings into ScopeHolder.attr and
 * starts the DuoKuPlugin login. Its callback stores the user id as auth key and sends the gate
 * request, or quits when the plugin reports no login. The gate reply (cmd 105) swaps in the
 * assigned server url and auth key and sends the account request (cmd 100). That reply's state
 * decides registration, player loading, a message or an update dialog. Update dialogs call back
 * into OnVersionPrompted or OnForceUpdate, and HTTP failures on either request offer a retry keyed
 * by listener key.
 */
using System;
using SelveLix;
using SelveLix.Data;
public class GateManagerDUOKU : GateEntry
{
    /// <summary>
    /// Listener keys handed back to OnHttpError and carried in retry args. OnRetry relies on them
    /// being distinct to resend the failed request.
    /// </summary>
    private static readonly int LK_LOGIN_GATE = -105;
    private static readonly int LK_LOGIN_ACCOUNT = -100;
    private NetClient client;
    private string gateUrl = "http://bl.add.gate.example/";
    private string appName = "sg_duoku";
    private string channel = "duokuadd";
    /// <summary>
    /// Sent with each account request. A state 2 reply replaces it before OnVersionPrompted can
    /// resend.
    /// </summary>
    private string license = "first";
    private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
    private string url = string.Empty;
    /// <summary>
    /// When false, Init skips configuration and platform login and sends the account request
    /// directly. The flag is then restored to true.
    /// </summary>
    private bool needCheckAcc = true;
    void Awake()
    {
        // Keeps the component, and so its client handlers, alive across the scene loads started by
        // loaded and LoginDuoku.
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
        // OnHttpError is cleared before this handler is added, dropping any handler assigned to it
        // earlier.
        client.AddResponseListener(OnResponse);
        client.OnHttpError = null;
        client.AddHttpErrorListener(OnHttpError);

        // Shortcut path: account_id is reset to -1, and the account request reuses the auth key,
        // license and uuid already held.
        if (!needCheckAcc)
        {
            ScopeHolder.attr["account_id"] = -1;
            LoginAccount();
            needCheckAcc = true;
            return;
        }

        // Settings come from keys prefixed by current_stype. For example, stype "x" reads
        // "x.uuid", "x.appName", "x.channel" and "x.gateUrl".
        string key = ScopeHolder.globalAttr["current_stype"];
        uuid = ScopeHolder.globalAttr[string.Format("{0}.uuid", key)];
        appName = ScopeHolder.globalAttr[string.Format("{0}.appName", key)];
        channel = ScopeHolder.globalAttr[string.Format("{0}.channel", key)];
        gateUrl = ScopeHolder.globalAttr[string.Format("{0}.gateUrl", key)];
        // Exact, case-sensitive match with "True" is needed for the test gate url to replace the
        // channel url.
        if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString.ToString()))
        {
            gateUrl = ScopeHolder.globalAttr["test_gate_url"];
        }
        UnityEngine.Debug.Log(string.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", key, appName, channel, uuid));
        // Placeholders until gate login. The server url starts at the gate and uuid is published
        // as app_ver.
        ScopeHolder.attr["session_id"] = "-1";
        ScopeHolder.attr["req_auth_key"] = "-1";
        ScopeHolder.attr["http_svr_url"] = gateUrl;
        ScopeHolder.attr["app_name"] = appName;
        ScopeHolder.attr["app_ver"] = uuid;
        ScopeHolder.attr["app_channel"] = channel;

        LevelLoadCtrl.Instance.ShowPanel();
        DuoKuPlugin duoKuPlugin = DuoKuPlugin.Instance();
        // Runs when the plugin reports a login attempt. IsLogin is checked rather than trusting
        // the callback, and on success UserId becomes the auth key sent to the gate as seid.
        duoKuPlugin.OnLoginRequestCallback += delegate(string UserId)
        {
            if (duoKuPlugin.IsLogin())
            {
                ScopeHolder.attr["req_auth_key"] = Convert.ToString(UserId);
                UnityEngine.Debug.Log(" android duoku login ok, QiHuUserId " + UserId);
                LoginGate();
            }
            else
            {
                UnityEngine.Debug.Log("android duoku login faild, error ");
                UnityEngine.Debug.Log("---------------------------------->>>quit game GateManager4duoku line 83<<<-----------------------------");
                // A failed platform login quits the application, with no retry offered.
                UnityEngine.Application.Quit();
            }
        };
        // Login starts only after the handler is attached, so the callback has a receiver.
        duoKuPlugin.Login();
    }

    void loaded(PlayerInfo playerInfo)
    {
        // Unsubscribes first so this runs once per subscription. Scene 3 is loaded when this
        // user's undo_war_guide preference exists, scene 2 otherwise.
        UserManager.Instance.OnPlayerInfoLoaded -= loaded;
        if (UnityEngine.PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.undo_war_guide")))
        {
            StartCoroutine(Util.LoadScene(3));
        }
        else
        {
            StartCoroutine(Util.LoadScene(2));
        }
    }
    #endregion

    #region 360平台方法 
    void OnOnSessionInvalide()
    {
        // Tip whose confirm action runs LoginDuoku.
        TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("duoku.session.Invalide"), LoginDuoku, this, ChangeUIEventArgs.Empty);
    }

    void LoginDuoku(System.Object sender, ChangeUIEventArgs args)
    {
        // Restarts by loading scene 1 rather than calling the plugin directly.
        StartCoroutine(Util.LoadScene(1));
    }
    #endregion

    #region 360平台客户端资源更新回调
    public void OnVersionUpdate(int callBackCMD, System.Object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        // Both out flags start false, so value 3 or any unlisted value leaves the dialog and
        // callback in place.
        closePanel = destoryCallBack = false;

        switch (callBackCMD)
        {
            case 3:
                break;
            case 2:
                // Value 2 opens the update url and then quits. Value 1 only quits. Both set
                // closePanel and destoryCallBack.
                UnityEngine.Application.OpenURL(url);
                UnityEngine.Application.Quit();
                closePanel = destoryCallBack = true;
                break;
            case 1:
                UnityEngine.Application.Quit();
                closePanel = destoryCallBack = true;
                break;
        }
    }
    #endregion
    #region 360平台客户端认证账户回调
    public void OnForceUpdate(System.Object sender, ChangeUIEventArgs args)
    {
        UnityEngine.Debug.Log("----------------------------->>>>>>>>>>OnForceUpdate>>>>>>>>" + this.url);
        // Opens the url from the state 3 reply. The application keeps running.
        UnityEngine.Application.OpenURL(this.url);
    }

    public void OnVersionPrompted(int callBackCMD, System.Object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        UnityEngine.Debug.Log("----------------------------->>>>>>>>>>>OnVersionPrompted>>>>>>>" + callBackCMD);
        // Flags stay false for 3 and unlisted values. Value 2 opens the update url, and value 1
        // resends the account request with the license from the state 2 reply; both close the
        // dialog.
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 3:
                break;
            case 2:
                UnityEngine.Application.OpenURL(this.url);
                closePanel = destoryCallBack = true;
                break;
            case 1:
                LoginAccount();
                closePanel = destoryCallBack = true;
                break;
        }
    }
    #endregion

    #region 360平台客户端通信(GATE登陆和认证登陆HTTP请求失败回调)
    private void OnHttpError(Exception e, int lk)
    {
        // Only the two login requests are handled; other listener keys are left to other handlers.
        if (lk != LK_LOGIN_GATE && lk != LK_LOGIN_ACCOUNT)
            return;

        // Web exceptions get a localized tip by status (timeout, protocol/connect/name-resolution
        // failure, anything else), each with a retry for the same key. Other exceptions show their
        // message without retry.
        if (e is System.Net.WebException)
        {
            System.Net.WebException webe = (System.Net.WebException)e;
            if (webe.Status == System.Net.WebExceptionStatus.Timeout)
            {
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.timeout"), OnRetry, this, new ChangeUIEventArgs(lk));
            }
            else if (webe.Status == System.Net.WebExceptionStatus.ProtocolError
              || webe.Status == System.Net.WebExceptionStatus.ConnectFailure
              || webe.Status == System.Net.WebExceptionStatus.NameResolutionFailure)
            {
                UnityEngine.Debug.LogWarning("web exception " + webe.Message);
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), OnRetry, this, new ChangeUIEventArgs(lk));
            }
            else
            {
                UnityEngine.Debug.LogWarning("web exception " + webe.Message);
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.webExecption"), OnRetry, this, new ChangeUIEventArgs(lk));
            }
        }
        else
        {
            TipBoxCtrl.Instance.Show(e.Message);
        }
    }

    void OnRetry(System.Object sender, ChangeUIEventArgs args)
    {
        // Resends the request whose key matches the tip's id. Any other id does nothing.
        if (args.Id == LK_LOGIN_GATE)
        {
            LoginGate();
        }
        if (args.Id == LK_LOGIN_ACCOUNT)
        {
            LoginAccount();
        }
    }
    #endregion

    #region 360平台帐户内部方法
    private void LoginGate()
    {
        // Request 105 with the auth key as seid. The reply returns to OnResponse as cmd 105.
        UJObject param = UJObject.NewInstance();
        param.PutUtfString("seid", GetUniqLid());
        param.PutUJObject("clinfo", Util.GetClientInfo());
        client.SendRequest(null, 105, param, false, LK_LOGIN_GATE);
    }

    private void LoginAccount()
    {
        // Request 100 with the auth key, the current license and uuid. Its reply returns as cmd
        // 100.
        UJObject param = UJObject.NewInstance();
        param.PutUtfString("lid", (string)ScopeHolder.attr["req_auth_key"]);
        param.PutUtfString("license", this.license);
        param.PutUtfString("uuid", this.uuid);
        param.PutUJObject("clinfo", Util.GetClientInfo());
        client.SendRequest(null, 100, param, false, LK_LOGIN_ACCOUNT);
    }

    public string GetUniqLid()
    {
        // Cast read, so req_auth_key must hold a string when a request is built.
        return (string)ScopeHolder.attr["req_auth_key"];
    }
    #endregion

    #region 360平台客户端通信(掉线回调非360机制)
    void OnResponse(int cmd, UJObject param)
    {
        // A null payload is only logged, with no tip shown. Unlisted commands are ignored.
        if (param == null)
        {
            UnityEngine.Debug.Log("Response Error." + "Class GateManager4360 cmd:" + cmd);
            return;
        }
        if (cmd == 100)
        {
            Login_Account_Itnl(param);
        }
        else if (cmd == 105)
        {
            LoginGate_Itnl(param);
        }
    }

    private void Login_Account_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        //0非充值卡用户1充值卡支持2充值卡用户停止使用3灰度测试4待发布状态100115小于此号无需
        int redeemEnabled = param.GetInt("redeemenabled");

        UserManager.Instance.RedeemEnabled = redeemEnabled;

        // Server time and the redeem flag are stored before state is checked, so every state
        // updates them.
        double st = Convert.ToDouble(param.GetLong("svrtime"));
        UserManager.curTime = st;
        UnityEngine.Debug.Log("server time: " + st + "/" + state);

        // Clears chat left from a previous login. A scene without a ChatListHolder is allowed.
        ChatListHolder cache = FindObjectOfType(typeof(ChatListHolder)) as ChatListHolder;
        if (cache != null)
        {
            cache.ClearChatCache();
        }

        // State -1 opens registration and sets the first-run preferences. undo_war_guide then
        // makes loaded choose scene 3.
        if (state == -1)
        {
            RegisterPanelCtrl registerCtrl = ResourceLoader.Instance.GetObjectOf<RegisterPanelCtrl>();
            registerCtrl.ShowPanel();
            UnityEngine.PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.undo_war_guide"), 1);
            UnityEngine.PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.help_show_city"), 1);
            UnityEngine.PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);
            LevelLoadCtrl.Instance.HidePanel();
        }
        else if (state == 1)
        {
            long accId = param.GetLong("aid");

            // The handler is attached before the player load starts, so it is in place if the
            // event fires during the call.
            UserManager.Instance.OnPlayerInfoLoaded += loaded;
            UserManager.Instance.InitPlayerByAccount(false);
            ScopeHolder.attr["account_id"] = accId;
        }
        else if (state == -2)
        {
            // State -2 only shows the server message.
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        }
        else if (state == 2)
        {
            // State 2 keeps the url and the new license so that OnVersionPrompted can open or
            // resend with them.
            this.url = param.GetUtfString("url");
            string message = param.GetUtfString("msg");
            this.license = param.GetUtfString("license");

            // Dialog with the update-now and later labels, whose button values are handled by
            // OnVersionPrompted.
            ChangeUIEventArgs cuiArgs = ConfirmBoxCtrl.CreateSelfArgs(null, message,
                                                            I18NManager.Instance.GetProp("version.update.button.now"),
                                                            I18NManager.Instance.GetProp("version.update.button.latter"));
            ConfirmBoxCtrl.Instance.OpenSelf(this, OnVersionPrompted, null, cuiArgs);
        }
        else if (state == 3)
        {
            this.url = param.GetUtfString("url");
            string message = param.GetUtfString("msg");
            // State 3 offers only OnForceUpdate. Unlisted states show nothing.
            TipBoxCtrl.Instance.Show(message, OnForceUpdate, this, ChangeUIEventArgs.Empty);
        }
    }

    private void LoginGate_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        // A non-1 state shows the message with a retry of the gate request.
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), OnRetry, this, new ChangeUIEventArgs(LK_LOGIN_GATE));
            return;
        }

        string lid = param.GetUtfString("lid");
        string rdurl = param.GetUtfString("rdurl");
        string svrid = param.GetUtfString("svrid");

        UnityEngine.Debug.Log("after gate " + lid);

        // Later requests use the gate-assigned rdurl and lid. account_id stays -1 until the
        // account reply reports state 1.
        ScopeHolder.attr["svrid"] = svrid;
        ScopeHolder.attr["req_auth_key"] = lid;
        ScopeHolder.attr["http_svr_url"] = rdurl;
        ScopeHolder.attr["account_id"] = -1;

        // Debug builds with a non-empty test_uid replace the gate-issued auth key.
        if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString.ToString()) && !string.IsNullOrEmpty(ScopeHolder.globalAttr["test_uid"]))
        {
            ScopeHolder.attr["req_auth_key"] = ScopeHolder.globalAttr["test_uid"];
        }

        // Reuses this user's stored session id. Otherwise the -1 from Init stays.
        string sessionId = UnityEngine.PlayerPrefs.GetString(Util.GetPrefKey("uid-{0}.pref_key_jid"));
        if (!string.IsNullOrEmpty(sessionId))
        {
            ScopeHolder.attr["session_id"] = sessionId;
        }

        UnityEngine.Debug.Log("login gate ok " + lid);

        LoginAccount();
    }
    #endregion
}
