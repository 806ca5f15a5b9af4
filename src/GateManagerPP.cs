/*
 * Drives this channel's login handshake. Init copies the channel settings from
 * ScopeHolder.globalAttr into ScopeHolder.attr and shows the loading panel. A player identity then
 * arrives either through LoginCallBack or through a token round trip started by SendTokenToServer,
 * and either path sets req_auth_key and sends the gate request. The gate reply stores the server
 * id, redirect URL and new lid, then starts a version check whose outcome decides whether the
 * account request is sent. The account reply opens registration, loads the player and switches
 * scene, or shows the server message; gate and account network failures offer a retry keyed by
 * link key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GateManagerPP : GateEntry
{
	/// <summary>
	/// Command id of the token request; OnResponse routes replies carrying this id to LoadGenPPid.
	/// </summary>
	static readonly int CMD_C2G_TOKEN = 1099;
	/// <summary>
	/// Link keys tag the gate and account requests so OnHttpError can pick which failures it
	/// handles and OnRetry can resend the matching one; each is the negated command id, e.g.
	/// command 105 pairs with -105.
	/// </summary>
	static readonly int LK_LOGIN_GATE = -105;
	static readonly int LK_LOGIN_ACCOUNT = -100;
	
	SelveLix.NetClient client;
	/// <summary>
	/// These defaults are overwritten on the full Init path (gateUrl also by SendTokenToServer);
	/// license is never reassigned and is sent as-is in every account request.
	/// </summary>
	string gateUrl = "http://gate.example/";
	string appName = "sg_ios";
	string channel = "ppios";
	string license = "first";
	string uuid = "00000000-0000-0000-0000-000000000000";
	/// <summary>
	/// Update download address, set by OnversionUpdate and read later by OnVersionPrompted and
	/// OnForceUpdate.
	/// </summary>
	string url = string.Empty;
	/// <summary>
	/// When false, the next Init skips channel setup and sends the account request at once; Init
	/// then sets it back to true, so the skip applies to one call only.
	/// </summary>
	bool needCheckAcc = true;

	private bool isFirst=true;
	private void Awake()
	{
		// Keeps this object alive across the scene loads the login flow starts, so its listeners
		// on the shared client stay valid.
		DontDestroyOnLoad(gameObject);
	}

	public override void CheckAccount(bool check)
	{
		needCheckAcc = check;
	}

	/// <summary>
	/// Exchanges an external token for a user id; the reply comes back under CMD_C2G_TOKEN and is
	/// handled by LoadGenPPid. The gate URL is re-read from the current channel's settings here, so
	/// the debug test_gate_url override that Init applies is not used. Link key -1 is not one
	/// OnHttpError acts on, so a failed token request shows no retry prompt.
	/// </summary>
	public void SendTokenToServer(string strParam)
	{
		SelveLix.Data.UJObject tokenParam = SelveLix.Data.UJObject.NewInstance();
		tokenParam.PutUtfString("token", strParam);

		Debug.Log("send the token to server");
		string currentStype = ScopeHolder.globalAttr["current_stype"];
		gateUrl = ScopeHolder.globalAttr[string.Format("{0}.gateUrl", currentStype)];
		client.SendRequest(gateUrl, CMD_C2G_TOKEN, tokenParam, true, -1);//callback is no used.
	}

	
	public override void Init()
	{
		client = SelveLixManager.Instance.Client;
		client.AddResponseListener(OnResponse);
		// Assigning null first drops any handler previously stored in OnHttpError before this
		// class's handler is added.
		client.OnHttpError=null;
		client.AddHttpErrorListener(OnHttpError);

		// Short path: req_auth_key keeps whatever value is already stored, because this branch
		// returns before the reset to "-1" below.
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
		// Only a stored value equal to "True" (bool.TrueString, compared case-sensitively)
		// switches to the test gate URL.
		if(ScopeHolder.globalAttr["debug"].Equals(bool.TrueString))
		{
			gateUrl = ScopeHolder.globalAttr["test_gate_url"];
		}
		
		Debug.Log(string.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", currentStype,appName,channel,uuid));
		
		// Session id and auth key start as "-1" until a login reply replaces them; app_ver carries
		// the uuid read above.
		ScopeHolder.attr["session_id"] = "-1";
		ScopeHolder.attr["req_auth_key"] = "-1";
		ScopeHolder.attr["http_svr_url"] = gateUrl;
		ScopeHolder.attr["app_name"] = appName;
		ScopeHolder.attr["app_ver"] = uuid;
		ScopeHolder.attr["app_channel"] = channel;
		LevelLoadCtrl.Instance.ShowPanel();
	}

	void PPLogin()
	{
	}

	void AgainLogin(object sender,ChangeUIEventArgs args)
	{
		PPLogin();
	}
	//插件登陆的回调函数
	public void LoginCallBack(string UserId)
	{ 
		// The id from the external login becomes req_auth_key, which LoginGate sends as seid; a
		// null or empty id quits the application instead of retrying.
		if(!string.IsNullOrEmpty(UserId))
		{
			ScopeHolder.attr["req_auth_key"] = Convert.ToString(UserId);
			Debug.Log(" ios pp  login ok, ppId "+UserId);
			LoginGate();
		}
		else
		{
			Application.Quit();
		}
	}
	/// <summary>
	/// Runs once per subscription because it unsubscribes itself first. Scene 3 is chosen when the
	/// undo_war_guide preference exists, which Login_Account_Itnl sets for a new registration;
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
	/// Shows the localized session-invalid notice; its callback LoginDuoku reloads scene 1.
	/// </summary>
	private void OnOnSessionInvalide(){
		TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("duoku.session.Invalide"),LoginDuoku,this,ChangeUIEventArgs.Empty);
	}
	
	private void LoginDuoku(object sender,ChangeUIEventArgs args){
		StartCoroutine(Util.LoadScene(1));
	}

	/// <summary>
	/// Handles the version check result. A nonzero error_code skips the check and logs in. Type 0
	/// logs in directly, 1 offers an optional update in a confirm box, and 2 shows a tip whose
	/// callback only opens the update URL, so login does not continue; other types take no action.
	/// </summary>
	void OnversionUpdate(Dictionary<string,string> data)
	{
		int errorCode = Convert.ToInt32(data["error_code"]);
		if(errorCode != 0)
		{
			LoginAccount();
			return;
		}
		int type = Convert.ToInt32(data["type"]);
		// Kept in the field so the later button callbacks can open it.
		url = data["apk_url"];
		string description = data["description"];
		string version = data["apk_version"];
		
		switch(type){
		case 0:
			LoginAccount();
			break;
		case 1:
			ChangeUIEventArgs args= ConfirmBoxCtrl.CreateSelfArgs(null, description,
			                                                      I18NManager.Instance.GetProp("version.update.button.now"), 
			                                                      I18NManager.Instance.GetProp("version.update.button.latter"));
			ConfirmBoxCtrl.Instance.OpenSelf(this, OnVersionPrompted, null, args);
			break;
		case 2:
			TipBoxCtrl.Instance.Show(description,OnForceUpdate,this,ChangeUIEventArgs.Empty); 
			break;
		}
		
	}
	/// <summary>
	/// Confirm-box callback: command 2 opens the update URL and command 1 continues to the account
	/// request, and both close the panel and drop the callback; command 3 or any other leaves both
	/// flags false.
	/// </summary>
	public void OnVersionPrompted(int callBackCMD, System.Object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
	{
		closePanel=destoryCallBack=false;
		switch(callBackCMD)
		{
		case 3:
			break;
		case 2:
			Application.OpenURL(url);
			closePanel=destoryCallBack=true;
			break;
		case 1:
			LoginAccount();
			closePanel=destoryCallBack=true;
			break;
		}
		
	}
	
	public void OnForceUpdate(object sender,ChangeUIEventArgs args){
		Application.OpenURL(url);
	}
	
	/// <summary>
	/// Sends command 105 with req_auth_key as seid plus client info; the reply reaches
	/// LoginGate_Itnl, and a network failure reaches OnHttpError under LK_LOGIN_GATE.
	/// </summary>
	void LoginGate()
	{
		SelveLix.Data.UJObject par = SelveLix.Data.UJObject.NewInstance();
		par.PutUtfString("seid", GetUniqLid());
		par.PutUJObject("clinfo",Util.GetClientInfo());
		client.SendRequest(null, 105,par, false, LK_LOGIN_GATE);
	}
	
	/// <summary>
	/// Sends command 100 with the current req_auth_key as lid; after a gate reply this is the
	/// gate-issued lid, or test_uid in debug. The cast expects req_auth_key to hold a string.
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
	/// Single dispatcher for every reply on the shared client: a null payload is only logged, and
	/// command ids other than 100, 105 and CMD_C2G_TOKEN are ignored.
	/// </summary>
	void OnResponse(int cmd,SelveLix.Data.UJObject param)
	{
		if(param == null)
		{
			Debug.Log("Response Error.Class GateManagerPP cmd:"+cmd);
			return;
		}

		Debug.Log("OnResponse cmd =============="+cmd);
		Debug.Log("OnResponse msg =============="+param.GetUtfString("msg"));
		Debug.Log("OnResponse state =============="+param.GetInt("state"));
		
		if(cmd == 100)//Login_Account
		{
			Login_Account_Itnl(param);
		}
		else if(cmd == 105)//Login_Gate
		{
			LoginGate_Itnl(param);
		}else if (cmd==CMD_C2G_TOKEN)
		{
			LoadGenPPid(param);
		}

	}

	/// <summary>
	/// Every state stores the redeem flag and server time and clears any chat cache before
	/// branching. State -1 opens registration and sets three first-time guide preferences. State 1
	/// subscribes loaded before InitPlayerByAccount, so the handler is in place if the event fires
	/// during that call, then records the account id. State -2 shows the server message.
	/// </summary>
	private void Login_Account_Itnl(SelveLix.Data.UJObject param)
	{
		int state = param.GetInt("state");
		int redeemEnabled=param.GetInt("redeemenabled");
		UserManager.Instance.RedeemEnabled=redeemEnabled;

		// svrtime arrives as a long and is widened to double for UserManager.curTime.
		double time = Convert.ToDouble(param.GetLong("svrtime"));
		UserManager.curTime = time;

		Debug.Log("server time: " + time + "/" + state);
		Debug.Log("Login_Account_Itnl  ==================="+param.GetUtfString("msg"));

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
	/// Any state other than 1 shows the server message and stops. On success the user id is
	/// prefixed into an auth key, e.g. userid 42 becomes "ACC-PP-42", which LoginGate then sends as
	/// seid.
	/// </summary>
	void LoadGenPPid(SelveLix.Data.UJObject param)
	{
		int resultType=param.GetInt("state");
		if(resultType != 1)//登陆失败
		{
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			return;
		}

		long userid=param.GetLong("userid");
		Debug.Log("LoadGenPPid =====================================uid:"+userid+"state:"+resultType);
			ScopeHolder.attr["req_auth_key"] = string.Format("ACC-PP-{0}", userid);

			Debug.Log(" PP Account login ok, uin "+(string)ScopeHolder.attr["req_auth_key"]);
			LoginGate();
		
	}
	
	/// <summary>
	/// A failed gate reply offers a retry tagged LK_LOGIN_GATE. On success it stores the server id,
	/// redirect URL and lid and resets account_id to -1. The debug test_uid override must come
	/// after the lid assignment to take effect. A saved jid replaces the session id, and the
	/// version check started last decides whether the account request follows.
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
		Debug.Log("LoginGate_Itnl state ==================="+state);
		Debug.Log("LoginGate_Itnl msg ==================="+param.GetUtfString("msg"));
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
		Debug.Log("login gate ok "+lid);
		// The callback is assigned before UpdateVersion so the result is routed to
		// OnversionUpdate.
		DuoKuPlugin p = DuoKuPlugin.Instance();
		p.OnUpdateBack = OnversionUpdate;
		p.UpdateVersion();
	}
	
	/// <summary>
	/// Only gate and account failures are handled; other link keys, including the token request's
	/// -1, are ignored. A timeout, a connection-type failure (connect, name resolution, protocol
	/// error) and any other web status each get their own localized text with a retry carrying the
	/// link key. Non-web exceptions show the raw message with no retry.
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

	void OnLevelWasLoaded(int level)
	{
		if(level == 1)
		{
		}
	}
}
