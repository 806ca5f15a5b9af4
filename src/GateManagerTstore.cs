/*
 * Runs the same gate and account handshake as GateManagerPP, but gets the player identity from a
 * WSAccMgr account manager. Init configures ScopeHolder.attr and starts the manager. OnInit,
 * OnLogin and OnCheckTicket then chain through the manager's callback members until a login
 * succeeds, and LoginFinished saves the user record, builds req_auth_key and sends the gate
 * request. The gate reply leads straight to the account request with no version check, and the
 * account reply opens registration or loads the player and switches scene. Gate and account
 * network failures offer a retry keyed by link key.
 */
using UnityEngine;
using System;

public class GateManagerTstore : GateEntry
{
	static bool playSplash = false;
	bool inited = false;
	SelveLix.NetClient client;
	
	/// <summary>
	/// Link keys tag the gate and account requests for OnHttpError and OnRetry; -105 and -100 pair
	/// with commands 105 and 100.
	/// </summary>
	static readonly int LK_LOGIN_GATE = -105;
	static readonly int LK_LOGIN_ACCOUNT = -100;
	
	private string title;
	private string url;
	/// <summary>
	/// Found by type in Init. Its OnInit, OnLogin and OnCheckTicket members are reassigned as login
	/// proceeds, so each manager step reports back to the next handler here.
	/// </summary>
	private WSAccMgr accMgr;
	string gateUrl = "http://gate.example/";
	string appName = "sg_add";
	string channel = "tstore";
	bool running = true;
	string license = "first";
	string uuid = "00000000-0000-0000-0000-000000000000";
	string[] buttonLater = new string[2];
	/// <summary>
	/// When false, Init skips channel setup and the account manager and sends the account request
	/// with the stored req_auth_key; Init then sets it back to true.
	/// </summary>
	bool needCheckAcc = true;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public override void CheckAccount(bool check)
	{
		needCheckAcc = check;
	}
	
	public override void Init()
	{
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
		// Assigning null first drops any handler previously stored in OnHttpError before this
		// class's handler is added.
		client.OnHttpError=null;
		client.AddHttpErrorListener(OnHttpError);
		
		if(!needCheckAcc)
		{
			ScopeHolder.attr["account_id"] = -1;
			LoginAccount();
			needCheckAcc = true;//next time will also check acc, defalut case.
			return;
		}
		
		string currentStype = ScopeHolder.globalAttr["current_stype"];
		uuid = ScopeHolder.globalAttr[string.Format("{0}.uuid", currentStype)];
		appName = ScopeHolder.globalAttr[string.Format("{0}.appName", currentStype)];
		channel = ScopeHolder.globalAttr[string.Format("{0}.channel", currentStype)];
		gateUrl = ScopeHolder.globalAttr[string.Format("{0}.gateUrl", currentStype)];
		Debug.Log(string.Format("current gateUrl is {0},current channel is {1},current appName is {2}",gateUrl,channel,appName));
		// Only a value equal to "True" switches to the test gate URL; the log line above shows the
		// URL from before this override.
		if(ScopeHolder.globalAttr["debug"].Equals(bool.TrueString))
		{
		gateUrl = ScopeHolder.globalAttr["test_gate_url"];
		}
		
		Debug.Log(string.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", currentStype,appName,channel,uuid));
		
		ScopeHolder.attr["session_id"] = "-1";
		ScopeHolder.attr["req_auth_key"] = "-1";
		ScopeHolder.attr["http_svr_url"] = gateUrl;
		ScopeHolder.attr["app_name"] = appName;
		ScopeHolder.attr["app_ver"] = uuid;
		ScopeHolder.attr["app_channel"] = channel;
		LevelLoadCtrl.Instance.ShowPanel();

		// OnInit is assigned before Init is called, so completion reaches OnInit, which starts the
		// login.
		accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;

		accMgr.OnInit = OnInit;
		accMgr.Init();

	}

	/// <summary>
	/// OnLogin is wired before Login(0, false) so the login result is delivered to it.
	/// </summary>
	void OnInit()
	{
		Debug.Log ("hello i'm ari now call on init");
		accMgr.OnLogin = OnLogin;
		accMgr.Login(0, false);
	}

	/// <summary>
	/// Results -1 and -2 show the message and stop, leaving OnLogin assigned; any other result
	/// clears it. For 0, OnCheckTicket is wired and the first matching case wins: login type 2
	/// opens the panel with true; an unbound user checks the ticket with type 0; stored mail and
	/// password check with type 3; otherwise the panel opens with false. Result 1 dismisses the
	/// panel and finishes login.
	/// </summary>
	void OnLogin(int resultType, string code, string message)
	{
		Debug.Log("resultType:"+resultType+",code:"+code+",message:"+message);
		if(resultType == -1 || resultType == -2)
		{
			TipBoxCtrl.Instance.Show(message);
			return;
		}

		Debug.Log("// acc info " + accMgr.dranenexUser._dranenex_id);
		accMgr.OnLogin = null;
		if(resultType == 0)
		{
			accMgr.OnCheckTicket = OnCheckTicket;
			if(accMgr.dranenexUser._dranenex_login_type == 2)
			{
				WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				Debug.Log("open acc panel wahaha");
				login.OpenLogin(true);
			}
			else if(accMgr.dranenexUser._dranenex_isbind == 0)
			{
				accMgr.CheckTicket(0, null, null, false);
			}
			else if(!string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail) && !string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsPassword))
			{
				accMgr.CheckTicket(3, accMgr.dranenexUser._dranenex_wsmail, accMgr.dranenexUser._dranenex_wsPassword, false);
			}
			else
			{
				WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				login.OpenLogin(false);
			}
		}
		if(resultType == 1)
		{
			WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
			login.Dismiss();
			LoginFinished();
		}
	}



	/// <summary>
	/// Result -1 shows the message and reopens login when the tip closes. For -2, a curLoginType of
	/// 3, the type OnLogin uses with stored mail and password, reopens login at once without a
	/// message; other types show the message first. Result 0 rewires this handler and either checks
	/// an unbound user with type 0 or opens the panel; result 1 dismisses the panel and finishes
	/// login.
	/// </summary>
	void OnCheckTicket(int resultType, string code, string message)
	{
		if(resultType == -1)
		{
			TipBoxCtrl.Instance.Show(message, OnOpenLogin);
			return;
		}
		if(resultType == -2)
		{
			if(accMgr.curLoginType == 3)
			{
				OnOpenLogin(null, ChangeUIEventArgs.Empty);
			}
			
			else
			{
				TipBoxCtrl.Instance.Show(message, OnOpenLogin);
			}
			return;
		}
		if(resultType == 0)
		{
			accMgr.OnCheckTicket = OnCheckTicket;
			if(accMgr.dranenexUser._dranenex_isbind == 0)//没有绑定过wid
			{
				accMgr.CheckTicket(0, null, null, false);
			}
			else
			{
				WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				login.OpenLogin(false);
			}
		}

		if(resultType == 1)
		{
			WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
			login.Dismiss();
			LoginFinished();
		}
	}

	/// <summary>
	/// Shared continuation for ticket failures: ClearPassword runs before the panel reopens with
	/// false, as in OnLogin's fallback.
	/// </summary>
	void OnOpenLogin(object sender, ChangeUIEventArgs args)
	{
		accMgr.ClearPassword();
		WSAccountPanel login = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
		login.OpenLogin(false);
	}
	
	/// <summary>
	/// SelfAccount's result is stored as 1 or 0 before the save below, so the persisted record
	/// includes it.
	/// </summary>
	void LoginFinished()
	{
		if(accMgr.SelfAccount())
		{
			accMgr.dranenexUser._dranenex_SelfAccount = 1;
		}
		else
		{
			accMgr.dranenexUser._dranenex_SelfAccount = 0;
		}
		DranenexUser.SaveDranenexUserToPlayerPrefs(accMgr.dranenexUser);
		
		// The Android dranenex id is written only when absent, or rewritten when it is in the old
		// format and belongs to this same user.
		if(!DranenexUser.ExistsAndroidDranenexId())
		{
			//保存ADW到androidhtc下
			DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, accMgr.macAddr);
		}else
		{
			if(DranenexUser.isOldEditionAndroidDranenexId())
			{
				// The old-format record is loaded and rewritten with an empty string, whereas a
				// first write passes macAddr; a null load leaves the record untouched.
				DranenexUser localUser = DranenexUser.LoadAndroidDranenexId(string.Empty);
				if(localUser != null && accMgr.dranenexUser._dranenex_id == localUser._dranenex_id)
				{
					//保存ADW到androidhtc下
					DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, string.Empty);
				}
			}
		}
		
		// For example, dranenex id 7 becomes "ACC-WS-7", which is sent as the gate seid.
		ScopeHolder.attr["req_auth_key"] = string.Format("ACC-WS-{0}", accMgr.dranenexUser._dranenex_id);
		Debug.Log(" WS Account login ok, uin "+(string)ScopeHolder.attr["req_auth_key"]);
		LoginGate();
	}



	/// <summary>
	/// Unsubscribes itself first, so it runs once per subscription. Scene 3 loads if the
	/// undo_war_guide preference exists (set for new registrations in Login_Account_Itnl);
	/// otherwise scene 2 loads.
	/// </summary>
	private void loaded(PlayerInfo playerInfo)
	{
		UserManager.Instance.OnPlayerInfoLoaded -= loaded;
		
		if(PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.undo_war_guide")))
		{
			StartCoroutine(Util.LoadScene(3));
		}
		else
		{
			StartCoroutine(Util.LoadScene(2));
		}
	}
	
	/// <summary>
	/// Sends command 105 with req_auth_key as seid; LoginFinished sets that key just before calling
	/// this.
	/// </summary>
	void LoginGate()
	{
		SelveLix.Data.UJObject par = SelveLix.Data.UJObject.NewInstance();
		par.PutUtfString("seid", GetUniqLid());
		par.PutUJObject("clinfo",Util.GetClientInfo());
		client.SendRequest(null, 105,par, false, LK_LOGIN_GATE);
	}
	
	/// <summary>
	/// Sends command 100 with req_auth_key as lid; after a gate reply this is the gate-issued lid
	/// or the debug test_uid.
	/// </summary>
	void LoginAccount()
	{
		SelveLix.Data.UJObject par = SelveLix.Data.UJObject.NewInstance();
		par.PutUtfString("lid", (string)ScopeHolder.attr["req_auth_key"]);
		par.PutUtfString("license", license);
		par.PutUtfString("uuid",uuid);
		
		par.PutUJObject("clinfo",Util.GetClientInfo());
		client.SendRequest(null, 100,par, false, LK_LOGIN_ACCOUNT);
	}
	
	public string GetUniqLid()
	{
		return (string)ScopeHolder.attr["req_auth_key"];
	}
	
	/// <summary>
	/// A null payload is shown to the player rather than only logged; only commands 100 and 105 are
	/// handled.
	/// </summary>
	void OnResponse(int cmd,SelveLix.Data.UJObject param)
	{
		
		if(param == null)
		{
			TipBoxCtrl.Instance.Show("Response Error.Class GateManagerTstore .cmd:"+cmd);
			return;
		}

		
		if(cmd == 100)//Login_Account
		{
			Login_Account_Itnl(param);
		}
		else if(cmd == 105)//Login_Gate
		{
			LoginGate_Itnl(param);
		}
		
	}
	
	/// <summary>
	/// Every state stores the redeem flag and server time (widened from long to double) and clears
	/// any chat cache. State -1 opens registration and sets three first-time guide preferences.
	/// State 1 subscribes loaded before InitPlayerByAccount, so the handler is in place if the
	/// event fires during that call, then stores the account id. State -2 shows the server message.
	/// </summary>
	private void Login_Account_Itnl(SelveLix.Data.UJObject param)
	{
		int state = param.GetInt("state");
		int redeemEnabled=param.GetInt("redeemenabled");
		UserManager.Instance.RedeemEnabled=redeemEnabled;
		
		double time = Convert.ToDouble(param.GetLong("svrtime"));
		UserManager.curTime = time;
		
		Debug.Log("server time: " + time + "/" + state);
		
		
		ChatListHolder chatListHolder  = FindObjectOfType(typeof(ChatListHolder)) as ChatListHolder;
		if(chatListHolder!=null)
		{
			chatListHolder.ClearChatCache();
		}
		
		if(state == -1)
		{
			RegisterPanelCtrl controller = ResourceLoader.Instance.GetObjectOf<RegisterPanelCtrl>() ;
			controller.ShowPanel();
			
			PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.undo_war_guide"), 1);//战斗第一步引导
			PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.help_show_city"), 1);//占城第一步引导
			PlayerPrefs.SetInt(Util.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);
			LevelLoadCtrl.Instance.HidePanel();
		}else if(state == 1){
			long accId = param.GetLong("aid");
			UserManager.Instance.OnPlayerInfoLoaded += loaded;
			UserManager.Instance.InitPlayerByAccount(false);
			
			ScopeHolder.attr["account_id"] = accId;
		}else if(state == -2){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
		}
	}
	
	/// <summary>
	/// Failure offers a retry tagged LK_LOGIN_GATE. Success stores the server id, redirect URL and
	/// lid and resets account_id to -1. It then applies the debug test_uid after the lid so the
	/// override takes effect, restores a saved jid as session id, and sends the account request
	/// immediately.
	/// </summary>
	private void LoginGate_Itnl(SelveLix.Data.UJObject param)
	{
		int state = param.GetInt("state");
		if(state != 1)
		{
			
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), OnRetry, this, new ChangeUIEventArgs(LK_LOGIN_GATE));
			return;
		}
		string lid = param.GetUtfString("lid");
		string gateServerUrl = param.GetUtfString("rdurl");
		string svr = param.GetUtfString("svrid");
		
		Debug.Log("after gate "+lid);
		ScopeHolder.attr["svrid"] = svr;
		ScopeHolder.attr["req_auth_key"] = lid;
		ScopeHolder.attr["http_svr_url"] = gateServerUrl;
		ScopeHolder.attr["account_id"] = -1;
		if(ScopeHolder.globalAttr["debug"].Equals(bool.TrueString) && !String.IsNullOrEmpty(ScopeHolder.globalAttr["test_uid"])){
			ScopeHolder.attr["req_auth_key"] = ScopeHolder.globalAttr["test_uid"];
		}
		string jid = PlayerPrefs.GetString(Util.GetPrefKey("uid-{0}.pref_key_jid"));
		if (!String.IsNullOrEmpty(jid)){
			ScopeHolder.attr["session_id"] = jid;
		}
		
		LoginAccount();
	}
	
	/// <summary>
	/// Only gate and account failures are handled. A timeout, a connection-type failure and any
	/// other web error each show their own localized text with a retry carrying the link key;
	/// non-web exceptions show the raw message without a retry.
	/// </summary>
	void OnHttpError(Exception e,int lk)
	{
		if(lk!=LK_LOGIN_GATE&&lk!=LK_LOGIN_ACCOUNT)
		{
			return;
		}
		if(e is System.Net.WebException)
		{
			System.Net.WebException we = (System.Net.WebException)e;
			if(we.Status==System.Net.WebExceptionStatus.Timeout)
			{
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.timeout"),OnRetry,this,new ChangeUIEventArgs(lk));
			}else if(we.Status==System.Net.WebExceptionStatus.ConnectFailure||we.Status==System.Net.WebExceptionStatus.NameResolutionFailure||we.Status==System.Net.WebExceptionStatus.ProtocolError)
			{
				Debug.LogWarning("web exception "+we.Message);
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"),OnRetry,this,new ChangeUIEventArgs(lk));
			}else
			{
				Debug.LogWarning("web exception "+we.Message);
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.webExecption"),OnRetry,this,new ChangeUIEventArgs(lk));
			}
		}else
		{
			TipBoxCtrl.Instance.Show(e.Message);
		}
	}
	
	/// <summary>
	/// Resends the request named by args.Id; the two keys differ, so at most one branch runs.
	/// </summary>
	void OnRetry(object sender,ChangeUIEventArgs args)
	{
		if(args.Id == LK_LOGIN_GATE)
		{
			LoginGate();
		}
		if(args.Id == LK_LOGIN_ACCOUNT)
		{
			LoginAccount();
		}
	}
}
