/*
 * Runs the login sequence at startup and keeps it alive through scene loads. Init reads channel
 * settings from ScopeHolder.globalAttr and stores them in ScopeHolder.attr, then starts WSAccMgr.
 * WSAccMgr's callbacks (OnInit, OnLogin, OnCheckTicket) either open the account panel or end in
 * LoginFinished, which sets req_auth_key and sends the gate request (command 105). The gate reply
 * sets the server address and session values and triggers the account request (command 100). Its
 * state code leads to registration, player loading, or an update prompt. Init must run first
 * because it attaches the client listeners that every later step depends on.
 */
using System;

using SelveLix.Data;

using UnityEngine;

public class GateManager4Samsung : GateEntry
{
    /// <summary>
    /// Link key passed to SendRequest with command 105, so OnHttpError and OnRetry can tell which
    /// request failed.
    /// </summary>
    private static readonly int LK_LOGIN_GATE = -105;

    /// <summary>
    /// Link key for the command 100 account request, used the same way as LK_LOGIN_GATE.
    /// </summary>
    private static readonly int LK_LOGIN_ACCOUNT = -100;

    private static bool playSplash;

    private bool inited = false;

    private SelveLix.NetClient client;

    private string gateUrl = "http://bl.add.gate.example/";

    private string appName = "sg_add";

    private string channel = "samsung";

    private bool running = true;

    /// <summary>
    /// Sent with every account request; it starts as "first" and is replaced by the license in a
    /// state 2 reply.
    /// </summary>
    private string license = "first";

    /// <summary>
    /// Default value only; Init overwrites it from the channel config, and it is sent both as
    /// app_ver and as the uuid request field.
    /// </summary>
    private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";

    private string title;

    private string[] buttonLater = new string[2];

    /// <summary>
    /// Update address from a state 2 or 3 account reply, opened later by OnForceUpdate or
    /// OnVersionPrompted.
    /// </summary>
    private string url;

    private WSAccMgr accMgr;

    /// <summary>
    /// One-shot switch: CheckAccount(false) makes the next Init skip the account and gate steps,
    /// and Init then sets it back to true.
    /// </summary>
    private bool needCheckAcc = true;

    private static string[] customConfig = null;

    private void Awake()
    {
        // Keeps this object when Util.LoadScene changes scenes, so the handlers it registered on
        // the shared client stay valid.
        DontDestroyOnLoad(this.gameObject);
    }

    public override void CheckAccount(bool check)
    {
        this.needCheckAcc = check;
    }

    public override void Init()
    {
        this.client = SelveLixManager.Instance.Client;
        this.client.AddResponseListener(new global::SelveLix.NetClient.OnResponseDelegate(this.OnResponse));
        this.client.OnHttpError = null;
        this.client.AddHttpErrorListener(new global::SelveLix.NetClient.OnHttpErrorDelegate(this.OnHttpError));

        // Shortcut path: it keeps whatever req_auth_key and http_svr_url are already in
        // ScopeHolder and sends the account request directly.
        if (!this.needCheckAcc)
        {
            ScopeHolder.attr["account_id"] = -1;
            this.LoginAccount();
            this.needCheckAcc = true;
            return;
        }

        // Config keys are prefixed with the current type; for example, a current_stype of "x"
        // reads "x.uuid", "x.appName", "x.channel" and "x.gateUrl".
        string current_stype = ScopeHolder.globalAttr["current_stype"];
        this.uuid = ScopeHolder.globalAttr[string.Format("{0}.uuid", current_stype)];
        this.appName = ScopeHolder.globalAttr[string.Format("{0}.appName", current_stype)];
        this.channel = ScopeHolder.globalAttr[string.Format("{0}.channel", current_stype)];
        this.gateUrl = ScopeHolder.globalAttr[string.Format("{0}.gateUrl", current_stype)];
        // The test gate is used only when debug is exactly "True" and test_gate_url is non-empty.
        if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString) && !string.IsNullOrEmpty(ScopeHolder.globalAttr["test_gate_url"]))
        {
            this.gateUrl = ScopeHolder.globalAttr["test_gate_url"];
        }
        Debug.Log(string.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", current_stype, appName, channel, uuid));

        // Placeholders until the gate step: LoginFinished replaces req_auth_key, and
        // LoginGate_Itnl may replace session_id with a saved jid.
        ScopeHolder.attr["session_id"] = "-1";
        ScopeHolder.attr["req_auth_key"] = "-1";

        // Starts as the gate address; LoginGate_Itnl replaces it with the gate's rdurl before the
        // account request is sent.
        ScopeHolder.attr["http_svr_url"] = this.gateUrl;
        ScopeHolder.attr["app_name"] = this.appName;
        ScopeHolder.attr["app_ver"] = this.uuid;
        ScopeHolder.attr["app_channel"] = this.channel;

        LevelLoadCtrl.Instance.ShowPanel();

        // Needs a WSAccMgr in the scene. OnInit is assigned before Init is called so the callback
        // is already attached.
        this.accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        this.accMgr.OnInit = this.OnInit;
        this.accMgr.Init();
    }

    /// <summary>
    /// Called back by WSAccMgr once it is ready; it attaches OnLogin and then starts a login of
    /// type 0.
    /// </summary>
    public void OnInit()
    {
        this.accMgr.OnLogin = this.OnLogin;
        this.accMgr.Login(0, false);
    }




    /// <summary>
    /// Results -1 and -2 only show the message and leave OnLogin attached. Result 0 picks the next
    /// step from the stored user: login type 2 opens the panel with true, an unbound user checks
    /// ticket type 0, stored mail and password check ticket type 3, and anything else opens the
    /// panel with false. Result 1 finishes the login.
    /// </summary>
    private void OnLogin(int resultType, string code, string message)
    {
        if (resultType == -1 || resultType == -2)
        {
            TipBoxCtrl.Instance.Show(message);
            return;
        }

        // Detaches OnLogin after any non-error result, so later accMgr logins do not run this
        // method again.
        Debug.Log("// acc info " + accMgr.dranenexUser._dranenex_id); accMgr.OnLogin = null;
        if (resultType == 0)
        {
            this.accMgr.OnCheckTicket = this.OnCheckTicket;
            if (this.accMgr.dranenexUser._dranenex_login_type == 2)
            {
                WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
                login.OpenLogin(true);
            }
            else if (accMgr.dranenexUser._dranenex_isbind == 0)
            {
                this.accMgr.CheckTicket(0, null, null, false, false);
            }
            else if (!string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail) && 
                     !string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsPassword))
            {
                this.accMgr.CheckTicket(3, this.accMgr.dranenexUser._dranenex_wsmail,
                    this.accMgr.dranenexUser._dranenex_wsPassword, false, false);
            }
            else
            {
                WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
                login.OpenLogin(false);
            }
        }

        if (resultType == 1)
        {
            WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
            login.Dismiss();
            LoginFinished();
        }
    }

    /// <summary>
    /// Result -1 shows the message, and closing the tip box reopens the login panel. Result 0
    /// checks the ticket again for an unbound user and otherwise opens the panel. Result 1
    /// dismisses the panel and finishes the login.
    /// </summary>
    private void OnCheckTicket(int resultType, string code, string message)
    {
        if (resultType == -1)
        {
            TipBoxCtrl.Instance.Show(message, this.OnOpenLogin, null, ChangeUIEventArgs.Empty);
            return;
        }

        if (resultType == -2)
        {
            // If the failed attempt used login type 3 (stored mail and password), the panel
            // reopens at once without showing the message.
            if (this.accMgr.curLoginType == 3)
            {
                this.OnOpenLogin(null, ChangeUIEventArgs.Empty);
            }
            else
            {
                TipBoxCtrl.Instance.Show(message, this.OnOpenLogin, null, ChangeUIEventArgs.Empty);
            }

            return;
        }

        if (resultType == 0)
        {
            this.accMgr.OnCheckTicket = this.OnCheckTicket;
            if (this.accMgr.dranenexUser._dranenex_isbind == 0)
                this.accMgr.CheckTicket(0, null, null, false, false);
            else
            {
                WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
                login.OpenLogin(false);
            }
        }

        if (resultType == 1)
        {
            WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
            login.Dismiss();
            LoginFinished();
        }
    }

    /// <summary>
    /// Used both as a tip-box callback and directly; it clears the password in accMgr before
    /// opening the login panel with false.
    /// </summary>
    private void OnOpenLogin(object sender, ChangeUIEventArgs args)
    {
        this.accMgr.ClearPassword();
        WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
        login.OpenLogin(false);
    }

    private void LoginFinished()
    {
        // Records the SelfAccount result as 1 or 0 on the user before saving it.
        if (this.accMgr.SelfAccount())
        {
            this.accMgr.dranenexUser._dranenex_SelfAccount = 1;
        }
        else
        {
            this.accMgr.dranenexUser._dranenex_SelfAccount = 0;
        }

        DranenexUser.SaveDranenexUserToPlayerPrefs(this.accMgr.dranenexUser); // save dranenex user info
        //update oldedition dranenexId
        if (!DranenexUser.ExistsAndroidDranenexId())
        {
            DranenexUser.SaveAndroidDranenexId(this.accMgr.dranenexUser, this.accMgr.macAddr);
        }
        else if (DranenexUser.isOldEditionAndroidDranenexId())
        {
            DranenexUser loadAndroidDranenexId = DranenexUser.LoadAndroidDranenexId(string.Empty);
            if (loadAndroidDranenexId != null && this.accMgr.dranenexUser._dranenex_id == loadAndroidDranenexId._dranenex_id)
            {
                DranenexUser.SaveAndroidDranenexId(this.accMgr.dranenexUser, string.Empty);
            }
        }

        // Builds the login id from the account id; for example, id 42 gives "ACC-WS-42", which
        // LoginGate then sends as seid.
        ScopeHolder.attr["req_auth_key"] = string.Format("ACC-WS-{0}", this.accMgr.dranenexUser._dranenex_id);
        Debug.Log(" WS Account login ok, uin " + ScopeHolder.attr["req_auth_key"]);
        this.LoginGate();
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself first so later player-info loads do not trigger a
    /// scene load. It loads scene 3 if undo_war_guide was ever set, otherwise scene 2.
    /// </summary>
    private void loaded(PlayerInfo playerInfo)
    {
        UserManager.Instance.OnPlayerInfoLoaded -= new Action<PlayerInfo>(loaded);
        if (PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.undo_war_guide")))
        {
            StartCoroutine(Util.LoadScene(3));
        }
        else
        {
            StartCoroutine(Util.LoadScene(2));
        }
    }

    private void LoginGate()
    {
        UJObject param = UJObject.NewInstance();
        param.PutUtfString("seid", this.GetUniqLid());
        param.PutUJObject("clinfo", Util.GetClientInfo());

        // Answered through OnResponse and LoginGate_Itnl; a transport failure reaches OnHttpError
        // with LK_LOGIN_GATE.
        this.client.SendRequest(null, 105, param, false, LK_LOGIN_GATE);
    }

    private void LoginAccount()
    {
        UJObject param = UJObject.NewInstance();
        // Uses the lid set by LoginGate_Itnl, or the existing value on the CheckAccount(false)
        // shortcut.
        param.PutUtfString("lid", ScopeHolder.attr["req_auth_key"] as string);
        param.PutUtfString("license", this.license);
        param.PutUtfString("uuid", this.uuid);
        param.PutUJObject("clinfo", Util.GetClientInfo());

        this.client.SendRequest(null, 100, param, false, LK_LOGIN_ACCOUNT);
    }

    #region 公共处理
    public string GetUniqLid()
    {
        return ScopeHolder.attr["req_auth_key"] as string;
    }

    /// <summary>
    /// Receives every response on the shared client, so it acts only on commands 100 and 105; a
    /// null payload is only logged.
    /// </summary>
    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            Debug.Log("Response Error.Class GateManager4Samsung cmd:" + cmd);
            return;
        }

        if (cmd == 100)
        {
            this.Login_Account_Itnl(param);
        }
        else if (cmd == 105)
        {
            this.LoginGate_Itnl(param);
        }
    }

    /// <summary>
    /// Redeem flag, server time and the chat cache are updated for every state before branching.
    /// State -1 means registration, 1 loads the player, -2 shows the server message, 2 offers an
    /// optional update, and 3 forces an update.
    /// </summary>
    private void Login_Account_Itnl(UJObject param)
    {
        int state = param.GetInt("state");

        int redeemEnabled = param.GetInt("redeemenabled");
        UserManager.Instance.RedeemEnabled = redeemEnabled;

        // The server time arrives as a long and is stored in UserManager.curTime as a double.
        double svrTime = Convert.ToDouble(param.GetLong("svrtime"));
        UserManager.curTime = svrTime;
        Debug.Log("server time: " + svrTime + "/" + state);


        ChatListHolder chatList = FindObjectOfType(typeof(ChatListHolder)) as ChatListHolder;
        if (chatList != null)
        {
            chatList.ClearChatCache();
        }

        if (state == -1)
        {
            RegisterPanelCtrl ctrl = ResourceLoader.Instance.GetObjectOf<RegisterPanelCtrl>();
            ctrl.ShowPanel();

            // Setting undo_war_guide here is what later makes loaded pick scene 3.
            PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.undo_war_guide"), 1);
            PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.help_show_city"), 1);
            PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);

            LevelLoadCtrl.Instance.HidePanel();
        }

        if (state == 1)
        {
            long aid = param.GetLong("aid");
            // loaded is subscribed before InitPlayerByAccount starts, so it is attached whenever
            // the event fires.
            UserManager.Instance.OnPlayerInfoLoaded += new Action<PlayerInfo>(loaded);
            UserManager.Instance.InitPlayerByAccount(false);

            ScopeHolder.attr["account_id"] = aid;
        }
        if (state == -2)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        }

        if (state == 2)
        {
            url = param.GetUtfString("url");
            string message2 = param.GetUtfString("msg");
            // Keeps the new license so the account request sent from OnVersionPrompted carries it.
            this.license = param.GetUtfString("license");

            ChangeUIEventArgs customData = ConfirmBoxCtrl.CreateSelfArgs(null, message2, I18NManager.Instance.GetProp("version.update.button.now"), I18NManager.Instance.GetProp("version.update.button.latter"));
            ConfirmBoxCtrl.Instance.OpenSelf(this, OnVersionPrompted, null, customData);
        }

        if (state == 3)
        {
            url = param.GetUtfString("url");
            string message3 = param.GetUtfString("msg");

            // Forced update: the tip box only opens the update address, and there is no path back
            // into the login.
            TipBoxCtrl.Instance.Show(message3, OnForceUpdate, this, ChangeUIEventArgs.Empty);
        }
    }

    public void OnForceUpdate(object sender, ChangeUIEventArgs args)
    {
        Application.OpenURL(url);
    }

    #region 版本更新提示
    /// <summary>
    /// Command 2 opens the update address and command 1 resends the account request. Both close the
    /// panel and drop the callback; command 3 and any other value leave both in place.
    /// </summary>
    public void OnVersionPrompted(int callBackCMD, object sender, ChangeUIEventArgs args,
            out bool destoryCallBack,
            out bool closePanel, ChangeUIEventArgs attr)
    {
        closePanel = destoryCallBack = false;
        switch (callBackCMD)
        {
            case 3:
                break;
            case 2:
                Application.OpenURL(url);
                destoryCallBack = closePanel = true;
                break;
            case 1:
                LoginAccount();
                destoryCallBack = closePanel = true;
                break;
        }
    }

    #endregion

    private void LoginGate_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        // Any state other than 1 shows the gate message with a retry that resends the gate
        // request.
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), this.OnRetry, this, new global::ChangeUIEventArgs(LK_LOGIN_GATE));
            return;
        }

        string uid = param.GetUtfString("lid");
        string rdUrl = param.GetUtfString("rdurl");
        string svrid = param.GetUtfString("svrid");
        Debug.Log("after gate " + uid);

        // With debug set and test_url non-empty, the server address, server id and lid are all
        // replaced by the test values.
        if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString) && !string.IsNullOrEmpty(ScopeHolder.globalAttr["test_url"]))
        {
            rdUrl = ScopeHolder.globalAttr["test_url"];
            svrid = ScopeHolder.globalAttr["test_server"];
            uid = ScopeHolder.globalAttr["test_uid"];
        }

        ScopeHolder.attr["svrid"] = svrid;
        ScopeHolder.attr["req_auth_key"] = uid;
        ScopeHolder.attr["http_svr_url"] = rdUrl;
        // Reset to -1 here; a state 1 account reply later stores the real aid.
        ScopeHolder.attr["account_id"] = -1;

        // A saved jid for this user becomes session_id; otherwise it stays at the "-1" set in
        // Init.
        string jid = PlayerPrefs.GetString(Util.GetPrefKey("uid-{0}.pref_key_jid"));
        if (!string.IsNullOrEmpty(jid))
        {
            ScopeHolder.attr["session_id"] = jid;
        }

        this.LoginAccount();
    }

    /// <summary>
    /// Ignores failures of any other request. For these two it sorts WebException status into
    /// timeout, connection or name-resolution or protocol failure, and anything else, each with a
    /// retry. Other exception types only show their message, with no retry.
    /// </summary>
    private void OnHttpError(Exception e, int lk)
    {
        if (lk != LK_LOGIN_GATE && lk != LK_LOGIN_ACCOUNT) return;

        if (e is global::System.Net.WebException)
        {
            global::System.Net.WebException web = (global::System.Net.WebException)e;
            if (web.Status == global::System.Net.WebExceptionStatus.Timeout)
            {
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.timeout"), this.OnRetry, this, new global::ChangeUIEventArgs(lk));
            }
            else if (web.Status == global::System.Net.WebExceptionStatus.ConnectFailure ||
                    web.Status == global::System.Net.WebExceptionStatus.NameResolutionFailure ||
                    web.Status == global::System.Net.WebExceptionStatus.ProtocolError)
            {
                Debug.LogWarning("web exception " + web.Message);
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), this.OnRetry, this, new global::ChangeUIEventArgs(lk));
            }
            else
            {
                Debug.LogWarning("web exception " + web.Message);
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.webExecption"), this.OnRetry, this, new global::ChangeUIEventArgs(lk));
            }
        }
        else
        {
            TipBoxCtrl.Instance.Show(e.Message);
        }
    }

    /// <summary>
    /// args.Id carries the link key set in OnHttpError or LoginGate_Itnl, which selects the request
    /// to resend.
    /// </summary>
    private void OnRetry(object sender, global::ChangeUIEventArgs args)
    {
        if (args.Id == LK_LOGIN_GATE)
        {
            this.LoginGate();
        }
        if (args.Id == LK_LOGIN_ACCOUNT)
        {
            this.LoginAccount();
        }
    }
    #endregion
}
