/*
 * Runs startup login without an interactive account step. Init reads channel settings, builds
 * req_auth_key from the MD5 hex of the base class's macAddr plus the TWMManager user's bindId, and
 * sends the gate request (command 105) right away. The gate reply updates and saves the TWMUser
 * record, stores the server address and ids in ScopeHolder.attr, and triggers the account request
 * (command 100). Its state code leads to registration, player loading, or update prompts. HTTP
 * failures of the two requests offer a retry through OnRetry.
 */
using System;

using SelveLix.Data;

using UnityEngine;

public class GateManager4TWMADD : GateEntry
{
    /// <summary>
    /// Link key for command 105, used by OnHttpError and OnRetry to choose the request to resend.
    /// </summary>
    private static readonly int LK_LOGIN_GATE = -105;

    /// <summary>
    /// Link key for command 100, used the same way.
    /// </summary>
    private static readonly int LK_LOGIN_ACCOUNT = -100;

    private SelveLix.NetClient client;
    private TWMManager twmMgr;
    private bool inited = false;

    private string gateUrl = "http://bl.91.gate.example/";

    private string appName = "sg_add";

    private string channel = "twmadd";

    /// <summary>
    /// Starts as "first" and is replaced by the license from a state 2 account reply.
    /// </summary>
    private string license = "first";

    private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";

    private string url = string.Empty;

    /// <summary>
    /// One-shot switch set by CheckAccount; false makes the next Init send only the account request
    /// and then sets it back to true.
    /// </summary>
    private bool needCheckAcc = true;

    private void Awake()
    {
        // Keeps the object, and the client handlers it registered, across Util.LoadScene.
        DontDestroyOnLoad(this.gameObject);
    }

    public override void CheckAccount(bool check)
    {
        this.needCheckAcc = check;
    }

    public override void Init()
    {
        this.inited = false;
        this.client = SelveLixManager.Instance.Client;
        this.client.AddResponseListener(new global::SelveLix.NetClient.OnResponseDelegate(this.OnResponse));
        this.client.OnHttpError = null;
        this.client.AddHttpErrorListener(new global::SelveLix.NetClient.OnHttpErrorDelegate(this.OnHttpError));

        // Shortcut path that reuses the req_auth_key and server address already stored in
        // ScopeHolder.
        if(!needCheckAcc)
        {
            ScopeHolder.attr["account_id"] = -1;
            LoginAccount();
            needCheckAcc = true;
            return;
        }

        // Keys are prefixed with current_stype; for example, "x" reads "x.uuid", "x.appName",
        // "x.channel" and "x.gateUrl".
        string current_stype = ScopeHolder.globalAttr["current_stype"];
        this.uuid = ScopeHolder.globalAttr[string.Format("{0}.uuid", current_stype)];
        this.appName = ScopeHolder.globalAttr[string.Format("{0}.appName", current_stype)];
        this.channel = ScopeHolder.globalAttr[string.Format("{0}.channel", current_stype)];
        this.gateUrl = ScopeHolder.globalAttr[string.Format("{0}.gateUrl", current_stype)];
        // Whenever debug is exactly "True", test_gate_url replaces the gate address with no
        // emptiness check.
        if(ScopeHolder.globalAttr["debug"].Equals(bool.TrueString))
        {
            this.gateUrl = ScopeHolder.globalAttr["test_gate_url"];
        }
        Debug.Log(string.Format("======//Channel Info: {0}/{1}/{2}/{3}//======",current_stype,appName,channel,uuid));

        ScopeHolder.attr["session_id"] = "-1";
        ScopeHolder.attr["req_auth_key"] = "-1";

        ScopeHolder.attr["http_svr_url"] = this.gateUrl;
        ScopeHolder.attr["app_name"] = this.appName;
        ScopeHolder.attr["app_ver"] = this.uuid;
        ScopeHolder.attr["app_channel"] = this.channel;

        LevelLoadCtrl.Instance.ShowPanel();

        // Needs a TWMManager in the scene, and its Init must fill user before bindId is read
        // below.
        twmMgr = FindObjectOfType(typeof(TWMManager)) as TWMManager;
        twmMgr.Init();

        // The value has the form "<MD5 hex of macAddr>|<bindId>"; for example, bindId "g1" gives
        // "<hex>|g1", and an empty bindId leaves a trailing bar.
        ScopeHolder.attr["req_auth_key"] = string.Format("{0}|{1}", Util.MD5Hex(macAddr), twmMgr.user.bindId);
        Debug.Log(" TWM Account login ok, uin " + ScopeHolder.attr["req_auth_key"]);
        this.LoginGate();
    }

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

        // Answered through OnResponse and LoginGate_Itnl, or through OnHttpError with
        // LK_LOGIN_GATE.
        this.client.SendRequest(null, 105, param, false, LK_LOGIN_GATE);
    }

    private void LoginAccount()
    {
        UJObject param = UJObject.NewInstance();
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
    /// Filters the shared client's responses down to commands 100 and 105; a null payload is shown
    /// to the user in a tip box.
    /// </summary>
    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error.Class GateManager4TWMADD cmd:" + cmd);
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
    /// Common updates run for every state, and svrid is also taken from this reply here. The states
    /// then mean: -1 registration, 1 player load, -2 server message, 2 optional update, 3 forced
    /// update.
    /// </summary>
    private void Login_Account_Itnl(UJObject param)
    {
        int state = param.GetInt("state");

        int redeemEnabled = param.GetInt("redeemenabled");
        UserManager.Instance.RedeemEnabled = redeemEnabled;

        double svrTime = Convert.ToDouble(param.GetLong("svrtime"));
        UserManager.curTime = svrTime;
        Debug.Log("server time: " + svrTime + "/" + state);

        string svrid = param.GetUtfString("svrid");
        ScopeHolder.attr["svrid"] = svrid;

        ChatListHolder chatList = FindObjectOfType(typeof(ChatListHolder)) as ChatListHolder;
        if (chatList != null)
        {
            chatList.ClearChatCache();
        }

        if (state == -1)
        {
            RegisterPanelCtrl ctrl = ResourceLoader.Instance.GetObjectOf<RegisterPanelCtrl>();
            ctrl.ShowPanel();

            PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.undo_war_guide"), 1);
            PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.help_show_city"), 1);
            PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);

            // Besides the guide flags, a new registration also sets this extra tip flag.
            PlayerPrefs.SetInt(Util.GetPrefKey("twm-acc-{0}-tip"), 1);

            LevelLoadCtrl.Instance.HidePanel();
        }

        if (state == 1)
        {
            long aid = param.GetLong("aid");
            // loaded is attached before InitPlayerByAccount, and it detaches itself after picking
            // scene 3 or 2.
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
            this.license = param.GetUtfString("license");
            Debug.Log("url : " + url + " message2 : " + message2 + " license : " + license);

            ChangeUIEventArgs customData = ConfirmBoxCtrl.CreateSelfArgs(null, message2, I18NManager.Instance.GetProp("version.update.button.now"), I18NManager.Instance.GetProp("version.update.button.latter"));
            ConfirmBoxCtrl.Instance.OpenSelf(this, OnVersionPrompted, null, customData);
        }

        if (state == 3)
        {
            url = param.GetUtfString("url");
            string msg = param.GetUtfString("msg");
            Debug.Log("url : " + url + " message3 : " + msg);
            // Forced update: closing the tip only opens the update address.
            TipBoxCtrl.Instance.Show(msg, OnForceUpdate, null, ChangeUIEventArgs.Empty);
        }
    }
    public void OnForceUpdate(object sender, ChangeUIEventArgs args)
    {
        Application.OpenURL(url);
    }
    #region 版本更新提示
    /// <summary>
    /// Command 2 opens the update address and command 1 resends the account request with the new
    /// license. Both close the panel; other values keep it open.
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
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), this.OnRetry, this, new global::ChangeUIEventArgs(LK_LOGIN_GATE));
            return;
        }        

        string uid = param.GetUtfString("lid");
        string rdUrl = param.GetUtfString("rdurl");
        string svrid = param.GetUtfString("svrid");
        string muid = param.GetUtfString("muid");
        string gid = param.GetUtfString("gid");

        // The gate reply refreshes the stored user. isbind is true when gid is non-empty, and
        // selfAcc is true only when muid matches this device's MD5-hashed macAddr.
        twmMgr.user.id = uid;
        twmMgr.user.bindId = gid;
        twmMgr.user.uuid = muid;
        twmMgr.user.isbind = !string.IsNullOrEmpty(gid);
        twmMgr.user.selfAcc = !string.IsNullOrEmpty(muid) && Util.MD5Hex(base.macAddr).Equals(muid);

        // Saved before the account request, so the next Init builds req_auth_key from this bindId.
        TWMUser.SaveTWMUser(twmMgr.GetLoginDataPath(), twmMgr.user);
        Debug.Log("after gate " + uid + "//" + twmMgr.user);

        ScopeHolder.attr["svrid"] = svrid;
        ScopeHolder.attr["req_auth_key"] = uid;
        ScopeHolder.attr["http_svr_url"] = rdUrl;
        ScopeHolder.attr["account_id"] = -1;
        // The debug test_uid replaces only the lid; the server address and id from the gate are
        // kept.
        if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString) && !string.IsNullOrEmpty(ScopeHolder.globalAttr["test_uid"]))
        {
            ScopeHolder.attr["req_auth_key"] = ScopeHolder.globalAttr["test_uid"];
        }

        // A saved jid for this user becomes session_id; otherwise it stays at the "-1" set in
        // Init.
        string jid = PlayerPrefs.GetString(Util.GetPrefKey("uid-{0}.pref_key_jid"));
        if (!string.IsNullOrEmpty(jid))
        {
            ScopeHolder.attr["session_id"] = jid;
        }

        Debug.Log("login gate ok " + uid);
        this.LoginAccount();
    }

    /// <summary>
    /// Only the gate and account requests get a retry prompt, and the prompt carries their link
    /// key. Non-web exceptions show just their message.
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
    /// args.Id holds the link key from the prompt and selects which request is sent again.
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
