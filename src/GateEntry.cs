/*
 * Login runs as a callback chain. Init registers the response and HTTP-error listeners, fills
 * ScopeHolder.attr from the channel's globalAttr entries, and starts WSAccMgr. OnAccResult then
 * drives the account sign-in, LoginGate and LoginAccount send the two server requests, and
 * OnResponse routes their replies to LoadLoginGate and LoadLoginAccount.
 * ScopeHolder.attr["req_auth_key"] is shared state that each step rewrites: "-1", then "ACC-WS-"
 * with the account id, then the gate's lid. Either request's network failure offers a retry of
 * that same step.
 */
using System;
using UnityEngine;
using SelveLix;
using SelveLix.Data;

/// <summary>
/// The login of a channel, kept across scene loads; GateManager calls Init in the login scene.
/// Channel gates override Init and CheckAccount; this base is the plain Dranenex-account login:
/// WSAccMgr signs the player in, then the gate (105) gives the game server and the account login
/// (100) finds the player, who is loaded and sent to scene 3 (war guide still pending) or 2.
/// CheckAccount(false) makes the next Init skip straight to the account login, as a server
/// switch needs. macAddr and udid are the device ids GateManager put into ScopeHolder.attr.
/// </summary>
public class GateEntry : MonoBehaviour {
	public const int CMD_LOGIN_ACCOUNT = 100;
	public const int CMD_LOGIN_GATE = 105;
	/// <summary>
	/// Tags passed as the last argument of SendRequest. OnHttpError uses them to pick out this
	/// class's requests, and the retry box carries them back to OnRetry.
	/// </summary>
	const int LK_GATE = -105;
	const int LK_ACCOUNT = -100;

	private NetClient client;
	private WSAccMgr accMgr;
	/// <summary>
	/// Holds for a single Init only, since the skipping branch sets it back to true.
	/// </summary>
	private bool needCheckAcc = true;
	private string license = "first";
	private string uuid;

	protected string macAddr {
		get {
			return (string)ScopeHolder.attr["macaddr"];
		}
	}

	protected string udid {
		get {
			return (string)ScopeHolder.attr["udid"];
		}
	}

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	public virtual void CheckAccount(bool check) {
		needCheckAcc = check;
	}

	public virtual void Init() {
		client = SelveLixManager.Instance.Client;
		// Removing before adding keeps a repeated Init from registering OnResponse twice, which
		// would handle each reply twice.
		client.RemoveResponseListener(OnResponse);
		client.AddResponseListener(OnResponse);
		// Drops any earlier HTTP error handlers so that only this one answers.
		client.OnHttpError = null;
		client.AddHttpErrorListener(OnHttpError);

		if (!needCheckAcc) {
			// Skipping the check reuses the req_auth_key and session_id already in
			// ScopeHolder.attr from the last login.
			ScopeHolder.attr["account_id"] = -1;
			LoginAccount();
			needCheckAcc = true;
			return;
		}

		// Settings are keyed by the channel type, so a type "x" reads "x.uuid", "x.gateUrl",
		// "x.appName" and "x.channel".
		string stype = ScopeHolder.globalAttr["current_stype"];
		uuid = ScopeHolder.globalAttr[string.Format("{0}.uuid", stype)];
		string gateUrl = ScopeHolder.globalAttr[string.Format("{0}.gateUrl", stype)];
		// bool.TrueString is "True", and Equals compares exactly, so a lowercase "true" does not
		// count as debug.
		if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString)) {
			gateUrl = ScopeHolder.globalAttr["test_gate_url"];
		}
		ScopeHolder.attr["session_id"] = "-1";
		ScopeHolder.attr["req_auth_key"] = "-1";
		ScopeHolder.attr["http_svr_url"] = gateUrl;
		ScopeHolder.attr["app_name"] = ScopeHolder.globalAttr[string.Format("{0}.appName", stype)];
		ScopeHolder.attr["app_ver"] = uuid;
		ScopeHolder.attr["app_channel"] = ScopeHolder.globalAttr[string.Format("{0}.channel", stype)];
		Debug.Log(string.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", stype, ScopeHolder.attr["app_name"], ScopeHolder.attr["app_channel"], uuid));
		LevelLoadCtrl.Instance.ShowPanel();

		accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
		// The callback is set before Init so it is in place when initialisation finishes.
		accMgr.OnInit = OnAccInit;
		accMgr.Init();
	}

	void OnAccInit() {
		accMgr.OnLogin = OnAccResult;
		accMgr.Login(0, false);
	}

	/// <summary>
	/// Answers both the login and the ticket check: negative results show the message (a failed
	/// stored password opens the login panel), 0 asks for a ticket or the login panel, 1 is signed in.
	/// </summary>
	void OnAccResult(int resultType, string code, string message) {
		if (resultType < 0) {
			if (accMgr.curLoginType == 3) {
				OnOpenLogin(null, ChangeUIEventArgs.Empty);
			} else {
				TipBoxCtrl.Instance.Show(message);
			}
			return;
		}
		// From here on the ticket check answers through this same method, so a sign-in from the
		// login panel also ends at LoginGate.
		accMgr.OnLogin = null;
		accMgr.OnCheckTicket = OnAccResult;
		WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
		if (resultType == 0) {
			DranenexUser user = accMgr.dranenexUser;
			if (user._dranenex_isbind == 0) {
				// An unbound account checks with type 0 and no credentials; a stored mail and
				// password use type 3, which is the curLoginType tested above.
				accMgr.CheckTicket(0, null, null, false);
			} else if (!string.IsNullOrEmpty(user._dranenex_wsmail) && !string.IsNullOrEmpty(user._dranenex_wsPassword)) {
				accMgr.CheckTicket(3, user._dranenex_wsmail, user._dranenex_wsPassword, false);
			} else {
				login.OpenLogin(false);
			}
		} else if (resultType == 1) {
			login.Dismiss();
			DranenexUser.SaveDranenexUserToPlayerPrefs(accMgr.dranenexUser);
			// For account id 42 the key becomes "ACC-WS-42", which LoginGate sends as "seid".
			ScopeHolder.attr["req_auth_key"] = string.Format("ACC-WS-{0}", accMgr.dranenexUser._dranenex_id);
			LoginGate();
		}
	}

	void OnOpenLogin(object sender, ChangeUIEventArgs args) {
		accMgr.ClearPassword();
		WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
		login.OpenLogin(false);
	}

	void LoginGate() {
		UJObject par = UJObject.NewInstance();
		par.PutUtfString("seid", (string)ScopeHolder.attr["req_auth_key"]);
		par.PutUJObject("clinfo", Util.GetClientInfo());
		client.SendRequest(null, CMD_LOGIN_GATE, par, false, LK_GATE);
	}

	void LoginAccount() {
		UJObject par = UJObject.NewInstance();
		par.PutUtfString("lid", (string)ScopeHolder.attr["req_auth_key"]);
		par.PutUtfString("license", license);
		par.PutUtfString("uuid", uuid);
		par.PutUJObject("clinfo", Util.GetClientInfo());
		client.SendRequest(null, CMD_LOGIN_ACCOUNT, par, false, LK_ACCOUNT);
	}

	void OnResponse(int cmd, UJObject param) {
		if (param == null) return;
		if (cmd == CMD_LOGIN_GATE) {
			LoadLoginGate(param);
		} else if (cmd == CMD_LOGIN_ACCOUNT) {
			LoadLoginAccount(param);
		}
	}

	void LoadLoginGate(UJObject param) {
		if (param.GetInt("state") != 1) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), OnRetry, this, new ChangeUIEventArgs(LK_GATE));
			return;
		}
		ScopeHolder.attr["svrid"] = param.GetUtfString("svrid");
		// The gate's lid replaces the auth key and rdurl replaces the server url, so the account
		// login goes to the server the gate chose.
		ScopeHolder.attr["req_auth_key"] = param.GetUtfString("lid");
		ScopeHolder.attr["http_svr_url"] = param.GetUtfString("rdurl");
		ScopeHolder.attr["account_id"] = -1;
		if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString) && !string.IsNullOrEmpty(ScopeHolder.globalAttr["test_uid"])) {
			ScopeHolder.attr["req_auth_key"] = ScopeHolder.globalAttr["test_uid"];
		}
		// The jid that Loaded saved on an earlier successful login is reused as the session id.
		string jid = PlayerPrefs.GetString(Util.GetPrefKey("uid-{0}.pref_key_jid"));
		if (!string.IsNullOrEmpty(jid)) {
			ScopeHolder.attr["session_id"] = jid;
		}
		LoginAccount();
	}

	/// <summary>-1: no player yet, registration opens with the guides pending; 1: the player loads; -2: refused.</summary>
	void LoadLoginAccount(UJObject param) {
		int state = param.GetInt("state");
		// These are read before the state check, so they are set whatever the outcome.
		UserManager.Instance.RedeemEnabled = param.GetInt("redeemenabled");
		UserManager.curTime = Convert.ToDouble(param.GetLong("svrtime"));
		if (state == -1) {
			ResourceLoader.Instance.GetObjectOf<RegisterPanelCtrl>().ShowPanel();
			PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.undo_war_guide"), 1);
			PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.help_show_city"), 1);
			PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);
			LevelLoadCtrl.Instance.HidePanel();
		} else if (state == 1) {
			ScopeHolder.attr["account_id"] = param.GetLong("aid");
			// The handler is subscribed before the load starts so that it cannot miss the event.
			UserManager.Instance.OnPlayerInfoLoaded += Loaded;
			UserManager.Instance.InitPlayerByAccount(false);
		} else if (state == -2) {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
		}
	}

	void Loaded(PlayerInfo playerInfo) {
		// Unsubscribing first keeps later player reloads from loading a scene again.
		UserManager.Instance.OnPlayerInfoLoaded -= Loaded;
		PlayerPrefs.SetString(Util.GetPrefKey("uid-{0}.pref_key_jid"), (string)ScopeHolder.attr["session_id"]);
		// Only the key's presence counts, not its value; the registration branch sets it.
		if (PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.undo_war_guide"))) {
			StartCoroutine(Util.LoadScene(3));
		} else {
			StartCoroutine(Util.LoadScene(2));
		}
	}

	void OnHttpError(Exception e, int lk) {
		// Errors of other requests are left to their own handlers.
		if (lk != LK_GATE && lk != LK_ACCOUNT) return;
		string key = "net.syn.webExecption";
		System.Net.WebException we = e as System.Net.WebException;
		// An error that is not a WebException shows its raw message, with no retry offered.
		if (we == null) {
			TipBoxCtrl.Instance.Show(e.Message);
			return;
		}
		// Timeout, connection and name-resolution failures and protocol errors get their own
		// texts, and any other status keeps the generic key.
		if (we.Status == System.Net.WebExceptionStatus.Timeout) {
			key = "net.syn.timeout";
		} else if (we.Status == System.Net.WebExceptionStatus.ConnectFailure || we.Status == System.Net.WebExceptionStatus.NameResolutionFailure || we.Status == System.Net.WebExceptionStatus.ProtocolError) {
			key = "net.syn.connectFailure";
		}
		Debug.LogWarning("web exception " + we.Message);
		TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp(key), OnRetry, this, new ChangeUIEventArgs(lk));
	}

	void OnRetry(object sender, ChangeUIEventArgs args) {
		if (args.Id == LK_GATE) {
			LoginGate();
		} else if (args.Id == LK_ACCOUNT) {
			LoginAccount();
		}
	}
}
