/*
 * Manages a game's account session against a single-sign-on server. Each request builds a
 * parameter map from the shared dranenexUser record, sends it through the SelveLix NetClient
 * tagged with a WSProtocolCode, and OnHttpResponse routes the JSON reply by that code to a
 * callback, which writes results back onto dranenexUser and then raises the matching event. Start
 * must run before any request, since it fetches the client and registers the response listener.
 * Init must also run first, since it reaches LoadWID, which creates dranenexUser, and every
 * request reads that record. The session id from a login reply is appended by GetSSOUrl to later
 * SSO urls. DranenexSPUser holds one linked third-party account.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using LitJson;
using SelveLix;

/// <summary>
/// Unity component that Awake renames and keeps alive across scene loads, so one instance keeps the
/// session and the user record for the whole run.
/// </summary>
public class WSAccMgr : MonoBehaviour
{
	/// <summary>
	/// Null until Start runs; every request method calls it without a check.
	/// </summary>
	private NetClient client;
	
	/// <summary>
	/// Null until a login reply with resultType 0 or 1 stores it; from then on GetSSOUrl appends it
	/// to SSO urls. Logout does not reset it.
	/// </summary>
	private string _sessionId;
		
	/// <summary>
	/// Created only by LoadWID, and only when it is null. Logout sets it back to null, after which
	/// requests, DeviceID and SelfAccount throw until OnInitOK runs again.
	/// </summary>
	public DranenexUser dranenexUser;
	bool inited = false;

	// Your app's appId
	private string appId = "YOUR_APP_ID";
	
	// App key, which is allocated to APP by the SSO platform
	private string appKey = "YOUR_APP_KEY";
	
	// SDK version
	// It could be used as idfication for WST backstage. When a user's login failure happens, 
	// the version is used to identify which SDK the user is using.
	private string SDK_VERSION = "1.0.2";
	
	// 1.Your app's address on WST's server(non-postfix). 2.Using for obtaining data which not includes on SDK. 
	private string URL_MY_Seivice = "http://api.example/";
	
	// Current platform
	private string platform = "add";
	
	// Current language
	// Language parameter which used fro http connecting with SSO
	private string lang = "zh_CN";
	
	/// <summary>
	/// Read from ScopeHolder.attr in Init; LoadWID copies it into the user record, and it is the
	/// key passed to LoadAndroidDranenexId.
	/// </summary>
	public string macAddr;
	// platform sso netconnecting url
	private string SSOPath = "http://sso.example/accountSSO/";
		
	public string _AndroidSdCardPath;
	public string _AndroidIMEI;
	public string _AndroidSimSerialNumber;
	public string _AndroidID;
	public string _IosOpenUDID;
	public string _IosAdvertisingID;
	public string _IosForVendorID;	

	/// <summary>
	/// Set from ScopeHolder.attr by Init.
	/// </summary>
	public static string androidSDCardPath;
	
	public static string androidDranenexPath = "/.dranenex";
	
	/// <summary>
	/// Start prefixes this static name with SOURCE_AREA outside China. For example, South_America
	/// gives "South_America_dranenexid.dat".
	/// </summary>
	public static string androidFileName = "dranenexid.dat";

	// Your game's source
	private string DRANENEX_SOURCE = "sanguo_add_zh";

	//多语言游戏中的source_area参数：国服请填写China，东南亚服请填写South_East_Asia，欧美服填写Europe_And_America，南美服填写South_America。
	private string SOURCE_AREA = "China";

	/**
	 * 游戏语言类型：
	 * 英语：en
	 * 日语：jp
	 * 简体中文：zh_CN
	 * 繁体中文：zh_TW
	 * 朝鲜语：ko
	 * */

	public const string GameLangType_EN = "en";

	public const string GameLangType_JP = "jp";

	public const string GameLangType_ZH_CN = "zh_CN";

	public const string GameLangType_ZH_TW = "zh_TW";

	public const string GameLangType_KO = "ko";

	// 平台类型：
	// ios
	// add
	public const string GamePlatformType_IOS = "ios";

	public const string GamePlatformType_ADD = "add";

	// 游戏源区类型
	// 国服 China
	// 东南亚服 South_East_Asia
	// 欧美服 Europe_And_America
	// 南美服 South_America
	public const string GameSourceArea_China = "China";
	
	public const string GameSourceArea_South_East_Asia = "South_East_Asia";

	public const string GameSourceArea_Europe_And_America = "Europe_And_America";

	public const string GameSourceArea_South_America = "South_America";

	/// <summary>
	/// The numeric value of the chosen member is sent as the id_type parameter by Login and
	/// CheckTicket, e.g. IDTYPE_DRANENEXID is sent as "0".
	/// </summary>
	public enum LoginIDType {
		IDTYPE_DRANENEXID = 0,
		IDTYPE_UDID = 1,
		IDTYPE_MACID = 2,
		IDTYPE_OPEN_UDID = 3,
		IDTYPE_ADVERTISING_ID = 4,
		IDTYPE_FOR_VENDOR_ID = 5,
	}
	
	// Identification type. In UJPrefs there is a parameter named "ID_TYPE". 
	// It shows that what is reference number when player quit game and login again.
	// Default value is IDTYPE_DRANENEXID which can meet most cases when SDK not integrated with GameSDK such as Bugsense, Lbi etc.
	private const LoginIDType ID_Type = LoginIDType.IDTYPE_DRANENEXID;
		
	#region sso url
	/// <summary>
	/// Login and CheckTicket use the same endpoint. Their replies are told apart only by the
	/// protocol code passed to HttpGet, not by the url.
	/// </summary>
	private const string loginPath = "mlogin";
	private const string checkTicketPath = "mlogin";
	private const string modifyPwdPath = "service/updatePassword";
	private const string registerPath = "service/registerAccount";
	private const string resetPwdPath = "pwd/forgetPwd";
	private const string bindAccountPath = "service/weiboBindAccount";
	#endregion
	
	/// <summary>
	/// Each value is passed to HttpGet as the command id and comes back as cmd in OnHttpResponse,
	/// which picks the callback by it.
	/// </summary>
	private enum WSProtocolCode
	{
		WS_LOGIN = -1000,
		WS_CheckTicket = -1001,
		WS_Register = -1002,
		WS_ModifPasswold = -1003,
		WS_BindAccount = -1004,
	}
	
	/// <summary>
	/// Set by each CheckTicket call and read by OnCheckTicketCallback. _tempPassword carries the
	/// plain password from the request to its success reply, and is null when auto-save is off.
	/// </summary>
	private bool _isAutoSavePassword;
	private string _tempPassword;
	
	/// <summary>
	/// Keeps the caller's loginType as given, before CheckTicket remaps 3 and 4.
	/// </summary>
	public int curLoginType;
	#region event handler
	public System.Action OnInit;
	/// <summary>
	/// Event arguments are resultType, code and message. Code and message stay empty unless the
	/// reply's resultType is -1, or -2 for CheckTicket.
	/// </summary>
	public System.Action<int, string, string> OnLogin;
	public System.Action<int, string, string> OnCheckTicket;
	public System.Action<int, string, string> OnRegister;
	public System.Action<int, string, string> OnModifPasswold;
	public System.Action<int, string, string> OnBindAccount;
	#endregion
	
	#region life function
	/// <summary>
	/// DontDestroyOnLoad acts on the whole GameObject, so the renamed object outlives scene
	/// changes.
	/// </summary>
	void Awake()
	{
		name = "WSAccMgr";
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start() 
	{	
		// Listens for all client responses; OnHttpResponse ignores commands it does not know.
		client = SelveLixManager.Instance.Client;
		client.AddHttpResponseListener(OnHttpResponse);
		// Runs once per Start; the default China area keeps the plain file name.
		if(SOURCE_AREA != GameSourceArea_China){
			androidFileName = SOURCE_AREA + "_" + androidFileName;
		}
		
		Debug.Log("//>>>>> androidFileName " + androidFileName);
		
		
		Debug.Log("---------------------------------------");
	}
	#endregion
	
	#region protocol API
	/// <summary>
	/// Overrides the SSO and service urls only when globalAttr holds them, otherwise it keeps the
	/// field defaults. The device values are read before OnInitOK because LoadWID copies them into
	/// the new user.
	/// </summary>
	public void Init()
	{
		SSOPath = ScopeHolder.globalAttr.GetValueOrDefault("sso_path", SSOPath);
		URL_MY_Seivice = ScopeHolder.globalAttr.GetValueOrDefault("service_url", URL_MY_Seivice);
		//基于EAS平台
		macAddr = (string)ScopeHolder.attr["macaddr"];
		androidSDCardPath = (string)ScopeHolder.attr["android_sdcard_path"];
		_AndroidIMEI = (string)ScopeHolder.attr["ADD_IMEI"];
		_AndroidSimSerialNumber = (string)ScopeHolder.attr["ADD_SimSerialNumber"];
		_AndroidID = (string)ScopeHolder.attr["ADD_ID"];
		
		OnInitOK();
	}
	
	public void OnInitOK()
	{
		Debug.Log(" OnInitOK ");
		// LoadWID comes before OnInit fires, so listeners already see a filled user record.
		LoadWID();
		Debug.Log("SSOPath :" + SSOPath);
		
		if (OnInit != null)
			OnInit();
	}
	
	/// <summary>
	/// Sends the stored WID and WTGT for a first login step. appid, app_secret, WID and device_id
	/// go through WSDes.EncryptDES, while the other values go as they are. sync is passed straight
	/// to HttpGet.
	/// </summary>
	public void Login(int loginType, bool sync)
	{
		Debug.Log("=====================================================dranenex----------login---------------------------------------");
		Dictionary<string, object> props = new Dictionary<string, object> ();

		// appid app_secret WID MACID WTGT login_type login_mode
		props["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		props["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		props["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		props["MACID"] = dranenexUser._dranenex_macid;
		// Comes from the last successful login reply or from the saved record loaded by LoadWID;
		// on a fresh install nothing has been loaded into it.
		props["WTGT"] = dranenexUser._dranenex_WTGT;
		props["login_type"] = loginType;
		props["lang"] = dranenexUser._dranenex_lang;
		props["platform"] = dranenexUser._dranenex_platform;
		props["device_model"] = dranenexUser._dranenex_device_model;
		// DateTime ticks make each request's parameters differ, e.g. two calls a millisecond apart
		// differ by 10000.
		props["cachetime"] = System.DateTime.Now.Ticks.ToString();
		props["service"] = dranenexUser._dranenex_service;
		props["version"] = dranenexUser._dranenex_version;
		props["source_area"] = dranenexUser._dranenex_source_area;
		props["mac_address"] = dranenexUser._dranenex_macid;
		props["android_id"] = dranenexUser._dranenex_androidID;
		props["imei"] = dranenexUser._dranenex_IMEI;
		props["sim_serial_number"] = dranenexUser._dranenex_SimSerialNumber;
		props["device_id"] = WSDes.EncryptDES(dranenexUser._dranenex_device_id);

		int id_type = (int)ID_Type;
		props["id_type"] = id_type.ToString();

		client.HttpGet(GetSSOUrl(loginPath), props, (int)WSProtocolCode.WS_LOGIN, sync);
	}
	
	public void CheckTicket(int loginType, string email, string passwold, bool sync, bool isAutoSavePassword = false)
	{
		curLoginType = loginType;
		
		// Remaps the caller's type before sending: 3 becomes 1, 4 becomes 3, and any other value
		// is sent unchanged. For example, passing 4 sends login_type 3 and adds the sp_
		// parameters.
		int tempLoginType = loginType;
		if (loginType == 3)
			tempLoginType = 1;
		else if (loginType == 4)
			tempLoginType = 3;
		
		_isAutoSavePassword = isAutoSavePassword;
		if (_isAutoSavePassword)
			_tempPassword = passwold;
		else
			_tempPassword = null;
		
		Debug.Log("appid:"+dranenexUser._dranenex_appid);
		
		Dictionary<string, object> props = new Dictionary<string, object>();
		props["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		props["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		props["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		
		// In this case the email and passwold arguments also go out unencrypted as sp_userid and
		// sp_type, besides the encrypted email and password below.
		if (tempLoginType == 3) {
			props["sp_userid"] = email;
			props["sp_type"] = passwold;
		}
		
		props["email"] = WSDes.EncryptDES(email);
		props["password"] = WSDes.EncryptDES(passwold);
		// The ticket and flow key come from the last Login reply with resultType 0 or a captcha
		// reply with -2. CheckTicket must follow one of these, or it sends whatever the record
		// holds.
		props["l_t"] = this.dranenexUser._loginTicket;
		props["execution"] = this.dranenexUser._loginCommand;
		props["_eventId"] = "loginSubmit";
		props["login_type"] = tempLoginType;
		props["lang"] = dranenexUser._dranenex_lang;
		props["platform"] = dranenexUser._dranenex_platform;
		props["device_model"] = dranenexUser._dranenex_device_model;
		props["cachetime"] = System.DateTime.Now.Ticks.ToString();
		props["service"] = dranenexUser._dranenex_service;
		props["version"] = dranenexUser._dranenex_version;
		props["source_area"] = dranenexUser._dranenex_source_area;
		props["mac_address"] = dranenexUser._dranenex_macid;
		props["android_id"] = dranenexUser._dranenex_androidID;
		props["imei"] = dranenexUser._dranenex_IMEI;
		props["sim_serial_number"] = dranenexUser._dranenex_SimSerialNumber;
		props["device_id"] = WSDes.EncryptDES(dranenexUser._dranenex_device_id);

		int id_type = (int)ID_Type;
		props["id_type"] = id_type.ToString();

		client.HttpGet(GetSSOUrl(checkTicketPath), props, (int)WSProtocolCode.WS_CheckTicket, sync);
	}
	
	/// <summary>
	/// Always sent with sync set to true. The password is encrypted twice, once as password and
	/// once as its confirmation re_password.
	/// </summary>
	public void Register(string email, string passwold, string username)
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		props["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		props["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		props["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		props["email"] = WSDes.EncryptDES(email);
		props["password"] = WSDes.EncryptDES(passwold);
		props["re_password"] = WSDes.EncryptDES(passwold);
		props["username"] = username;
		props["lang"] = dranenexUser._dranenex_lang;
		props["platform"] = dranenexUser._dranenex_platform;
		props["cachetime"] = System.DateTime.Now.Ticks.ToString();
		props["version"] = dranenexUser._dranenex_version;
		props["source_area"] = dranenexUser._dranenex_source_area;
		client.HttpGet(GetSSOUrl(registerPath), props, (int)WSProtocolCode.WS_Register, true);
	}
	
	/// <summary>
	/// On success the callback empties the saved password and writes the record to PlayerPrefs.
	/// </summary>
	public void ModifPasswold(string email, string oldPasswold, string newPasswold)
	{
		// appid app_secret dranenex_id email username
		Dictionary<string, object> props = new Dictionary<string, object>();
		props["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		props["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		props["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		props["email"] = WSDes.EncryptDES(email);
		props["old_password"] = WSDes.EncryptDES(oldPasswold);
		props["new_password"] = WSDes.EncryptDES(newPasswold);
		props["re_password"] = WSDes.EncryptDES(newPasswold);
		props["lang"] = dranenexUser._dranenex_lang;
		props["platform"] = dranenexUser._dranenex_platform;
		props["cachetime"] = System.DateTime.Now.Ticks.ToString();
		props["version"] = dranenexUser._dranenex_version;
		props["source_area"] = dranenexUser._dranenex_source_area;
		client.HttpGet(GetSSOUrl(modifyPwdPath), props, (int)WSProtocolCode.WS_ModifPasswold, true);
	}
	
	public void BindAccount(bool sync)
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		props["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		props["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		props["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		props["sp_type"] = dranenexUser.sp_type;
		props["sp_userId"] = dranenexUser.sp_userId;
		props["sp_username"] = dranenexUser.sp_username;
		props["email"] = WSDes.EncryptDES(dranenexUser.sp_email);
		props["username"] = dranenexUser._dranenex_username;
		props["lang"] = dranenexUser._dranenex_lang;
		props["platform"] = dranenexUser._dranenex_platform;
		props["cachetime"] = System.DateTime.Now.Ticks.ToString();
		props["version"] = dranenexUser._dranenex_version;
		props["source_area"] = dranenexUser._dranenex_source_area;
		// Unlike the other requests this url is built without GetSSOUrl, so no jsessionid is
		// appended.
		client.HttpGet(SSOPath + bindAccountPath, props, (int)WSProtocolCode.WS_BindAccount, sync);
	}
	
	public void ResetPasswold()
	{
		// Opens the reset page in the system browser rather than through the client, so no
		// callback or event follows.
		string url = SSOPath + resetPwdPath + "?" +
					"locale=" + dranenexUser._dranenex_lang + "&" +
					"source=" + dranenexUser._dranenex_source + "&" +
					"version=" + dranenexUser._dranenex_version + "&" +
					"source_area=" + dranenexUser._dranenex_source_area;
		Application.OpenURL(url);
	}
	
	/// <summary>
	/// Logout
	/// </summary>
	public void Logout()
	{
		// Saved prefs are removed before the fields are cleared. Only dranenexUser is dropped;
		// _sessionId and the event handlers stay as they are.
		DranenexUser.DeleteDranenexUserFormPlayerPrefs();
		dranenexUser.Clear();
		dranenexUser = null;
	}
	
	/// <summary>
	/// Determinate cur deviceid is self dranenexid.
	/// </summary>
	public bool SelfAccount()
	{
		Debug.Log("curDeviceID=" + dranenexUser._dranenex_device_id + "|    sou deviceID=" + DeviceID());
		// Reads the id saved on the device under macAddr and compares it with the id the game now
		// holds.
		DranenexUser tempUser = DranenexUser.LoadAndroidDranenexId(macAddr);
		// No saved id on the device counts as the player's own account.
		if( tempUser == null )
		{
			//如果手机里没有保存过dranenexID,那么当前用户可认为是自己的ID
			return true;
		}
		// Case is ignored, so "AB12" and "ab12" match and return true.
		if ( dranenexUser._dranenex_id.ToLower() == tempUser._dranenex_id.ToLower() )
		{
			//手机里保存的DranenexID与游戏内的dranenexID相同，则本账号为自己的账号
			return true;
		}
		return false;
	}
	
	#endregion //protocol API
	
	#region http response
	internal void OnHttpResponse(int cmd, string resp)
	{
		// Each "/" becomes "\/", a JSON escape that parses back to "/". The callbacks receive this
		// rewritten text and parse it again.
		resp = resp.Replace("/","\\/");
		JsonData j = JsonMapper.ToObject(resp);
		if (j.ContainsKey("resultType"))
			Debug.Log("///>>>>>>>>>>>result type " + j["resultType"]);
		
		switch (cmd)
		{
		case (int)WSProtocolCode.WS_LOGIN:
			OnLoginCallback(resp);
			break;
		case (int)WSProtocolCode.WS_CheckTicket:
			OnCheckTicketCallback(resp);
			break;
		case (int)WSProtocolCode.WS_Register:
			OnRegisterCallback(resp);
			break;
		case (int)WSProtocolCode.WS_ModifPasswold:
			OnModifPasswoldCallback(resp);
			break;
		case (int)WSProtocolCode.WS_BindAccount:
			OnBindAccountCallback(resp);
			break;
		// Codes not in the enum are still parsed and logged above, then dropped.
		default:
			break;
		}
	}
	#endregion
	
	#region URLControl
	/// <summary>
	/// resultType arrives as a JSON string and is parsed with Int32.Parse. -1 carries an error code
	/// and message. 0 means a ticket step is needed, so the ticket and flow key are stored for
	/// CheckTicket. 1 is a full login that stores the WST, WTGT and profile. Any other value stores
	/// nothing and still raises OnLogin.
	/// </summary>
	private void OnLoginCallback(string text)
	{
		JsonData j = JsonMapper.ToObject(text);
		string strRT = (string)j["resultType"];
		int rt = Int32.Parse(strRT);
		string resultCode = string.Empty;
		string resultMsg = string.Empty;
		
		switch (rt)
		{
		case -1:
			{
				resultCode = (string)j["code"];
				resultMsg = (string)j["message"];
			}
			break;
		case 0:
			{
				this._sessionId = (string)j["sessionId"];
				
				dranenexUser._loginTicket = (string)j["loginTicket"];
				dranenexUser._loginCommand = (string)j["flowExecutionKey"];
				
				// dranenexId, email and deviceId arrive DES-encrypted and are decrypted before
				// storing.
				dranenexUser._dranenex_id = WSDes.DecryptDES((string)j["dranenexId"]);
				dranenexUser._dranenex_wsmail = WSDes.DecryptDES((string)j["email"]);
				// LitJson's int cast needs a JSON integer here, while resultType must be a JSON
				// string.
				dranenexUser._dranenex_login_type = (int)j["loginType"];
				dranenexUser._dranenex_device_id = WSDes.DecryptDES((string)j["deviceId"]);

				// The bound flag is only ever set to 1 here, never reset to 0.
				if (!string.IsNullOrEmpty(dranenexUser._dranenex_wsmail))
				{
					dranenexUser._dranenex_isbind = 1;
				}
				dranenexUser.parseSpUser(j["spUsers"]);
			}
			break;
		case 1:
			{
				this._sessionId = (string)j["sessionId"];
				
				dranenexUser._WST = (string)j["WST"];
				dranenexUser._dranenex_WTGT = (string)j["WTGT"];
				dranenexUser._serverUrlPrefix = (string)j["serverUrlPrefix"];
				dranenexUser._dranenex_id = WSDes.DecryptDES((string)j["dranenexId"]);
				dranenexUser._dranenex_service = (string)j["service"];
				
				dranenexUser._dranenex_username = (string)j["username"];
				dranenexUser._dranenex_wsmail = WSDes.DecryptDES((string)j["email"]);
				dranenexUser._dranenex_login_type = (int)j["loginType"];
				dranenexUser._dranenex_registerPlatform = (string)j["platform"];
				dranenexUser._dranenex_device_id = WSDes.DecryptDES((string)j["deviceId"]);
				if (!string.IsNullOrEmpty(dranenexUser._dranenex_wsmail))
				{
					dranenexUser._dranenex_isbind = 1;
				}
				
				dranenexUser.parseSpUser(j["spUsers"]);
			}
			break;
		}
		
		if (OnLogin != null)
			OnLogin(rt, resultCode, resultMsg);
	}
	
	/// <summary>
	/// Same shape as the login reply. A -2 result asks for a captcha and brings a fresh ticket and
	/// flow key, which are stored so a retried CheckTicket sends them.
	/// </summary>
	private void OnCheckTicketCallback(string text)
	{
		// DisplayCaptcha  resultType -2
		
		JsonData j = JsonMapper.ToObject(text);
		string strRT = (string)j["resultType"];
		
		int rt = Int32.Parse(strRT);
		string resultCode = string.Empty;
		string resultMsg = string.Empty;
		
		switch (rt)
		{
		case -1:
			resultCode = (string)j["code"];
			resultMsg = (string)j["message"];
			break;
		case -2:
			{
				resultCode = (string)j["code"];
				resultMsg = (string)j["message"];
				dranenexUser._loginTicket = (string)j["loginTicket"];
				dranenexUser._loginCommand = (string)j["flowExecutionKey"];
			}
			break;
		case 1:
			{
				dranenexUser._WST = (string)j["WST"];
				dranenexUser._dranenex_WTGT = (string)j["WTGT"];
				dranenexUser._serverUrlPrefix = (string)j["serverUrlPrefix"];
				dranenexUser._dranenex_id = WSDes.DecryptDES((string)j["dranenexId"]);
				
				dranenexUser._dranenex_service = (string)j["service"];
				dranenexUser._dranenex_username = (string)j["username"];
				dranenexUser._dranenex_wsmail = WSDes.DecryptDES((string)j["email"]);
				dranenexUser._dranenex_login_type = (int)j["loginType"];
				dranenexUser._dranenex_registerPlatform = (string)j["platform"];
				dranenexUser._dranenex_device_id = WSDes.DecryptDES((string)j["deviceId"]);
				if (!string.IsNullOrEmpty(dranenexUser._dranenex_wsmail))
				{
					dranenexUser._dranenex_isbind = 1;
					// The password is kept only when auto-save was asked for and the reply has an
					// email. It is placed in the record but not written to PlayerPrefs here.
					if (_isAutoSavePassword && _tempPassword != null)
						dranenexUser._dranenex_wsPassword = _tempPassword;
				}
				
				dranenexUser.parseSpUser(j["spUsers"]);
			}
			break;
		}
		
		if (OnCheckTicket != null)
			OnCheckTicket(rt, resultCode, resultMsg);
	}

	/// <summary>
	/// Success only marks the account as bound; no ids or tokens from the reply are stored.
	/// </summary>
	private void OnRegisterCallback(string text)
	{
		JsonData j = JsonMapper.ToObject(text);
		string strRT = (string)j["resultType"];
		
		int rt = Int32.Parse(strRT);
		string resultCode = string.Empty;
		string resultMsg = string.Empty;
			
		switch (rt)
		{
		case -1:
			resultCode = (string)j["code"];
			resultMsg = (string)j["message"];
			break;
		case 1:
		{
			dranenexUser._dranenex_isbind = 1;
		}
			break;
		}
		
		if (OnRegister != null)
			OnRegister(rt, resultCode, resultMsg);
	}

	private void OnModifPasswoldCallback(string text)
	{
		JsonData j = JsonMapper.ToObject(text);
		string strRT = (string)j["resultType"];
		
		int rt = Int32.Parse(strRT);
		string resultCode = string.Empty;
		string resultMsg = string.Empty;
	
		switch (rt)
		{
		case -1:
			resultCode = (string)j["code"];
			resultMsg = (string)j["message"];
			break;
		case 1:
			// On success the old saved password is emptied and the record is written to
			// PlayerPrefs.
			this.ClearPassword();
			break;
		}
		if (OnModifPasswold != null)
			OnModifPasswold(rt, resultCode, resultMsg);
	}

	private void OnBindAccountCallback(string text)
	{
		JsonData j = JsonMapper.ToObject(text);
		string strRT = (string)j["resultType"];
		
		int rt = Int32.Parse(strRT);
		string resultCode = string.Empty;
		string resultMsg = string.Empty;
		
		switch (rt)
		{
		case -1:
			resultCode = (string)j["code"];
			resultMsg = (string)j["message"];
			break;
		case 1:
		{
			// These values are stored as received, with no DecryptDES step.
			dranenexUser._dranenex_id = (string)j["dranenexId"];
			dranenexUser._dranenex_username = (string)j["username"];
			dranenexUser.sp_email = (string)j["email"];
		}
			break;
		}
		
		if (OnBindAccount != null)
			OnBindAccount(rt, resultCode, resultMsg);
	}
	#endregion
	
	#region private
	
	/// <summary>
	/// Builds the SSO url, appending the session id when there is one.
	/// </summary>
	/// <returns>The Url</returns>
	string GetSSOUrl(string relativePath)
	{
		string path = SSOPath + relativePath;
		if (_sessionId != null)
			path += ";jsessionid=" + _sessionId;
		return path;
	}
	
	/// <summary>
	/// The login data file lives under Unity's persistentDataPath, which survives app restarts.
	/// </summary>
	public string GetLoginDataPath()
	{
		string loginDataPath = null;
		loginDataPath = Application.persistentDataPath + "/loginInfo.dat";
		
		Debug.Log("////account file : " + loginDataPath + "/" + Application.persistentDataPath + "/" + Application.dataPath);
		return loginDataPath;
	}
	
	/// <summary>
	/// Does nothing if a user record already exists. It tries the login data file first, then
	/// PlayerPrefs, and from either it copies only the id, WTGT and saved password. Only when both
	/// fail does it read the old Android id file for the id and email. After that it always
	/// overwrites the config and device fields from this component.
	/// </summary>
	private void LoadWID()
	{
		string loginDataPath = GetLoginDataPath();
		if (dranenexUser == null){
			dranenexUser = new DranenexUser();
			
			DranenexUser androidUser = null;
			androidUser = DranenexUser.LoadDranenexUserXX(loginDataPath);
			
			if (androidUser == null)
			{
				androidUser = DranenexUser.LoadDranenexUserFormPlayerPrefs();
			}
			
			if (androidUser != null)
			{
				dranenexUser._dranenex_id = androidUser._dranenex_id;
				dranenexUser._dranenex_WTGT = androidUser._dranenex_WTGT;
				dranenexUser._dranenex_wsPassword = androidUser._dranenex_wsPassword;
			}
			
			// Older saves are only looked for when neither newer source returned a record.
			if (androidUser == null)
			{
				//旧版本迁移，如果版本中没有保存过WID，则试图在/dranenex/dranenexid.dat中获取WID
				if (DranenexUser.ExistsAndroidDranenexId())
				{
					DranenexUser tempUser = DranenexUser.LoadAndroidDranenexId(macAddr);
					if (tempUser != null)
					{
						dranenexUser._dranenex_id = tempUser._dranenex_id;
						dranenexUser._dranenex_wsmail = tempUser._dranenex_wsmail;
					}
				}
			}
			
			
			dranenexUser._dranenex_appid = appId;
			dranenexUser._dranenex_app_secret = appKey;
			dranenexUser._dranenex_device_model 	= SystemInfo.deviceModel;
			dranenexUser._dranenex_lang = lang;
			dranenexUser._dranenex_macid = macAddr;
			dranenexUser._dranenex_platform = platform;
			dranenexUser._dranenex_service = URL_MY_Seivice;
			dranenexUser._dranenex_version = SDK_VERSION;
			dranenexUser._dranenex_source = DRANENEX_SOURCE;
			dranenexUser._dranenex_source_area = SOURCE_AREA;
			
			dranenexUser._dranenex_androidID = _AndroidID;
			dranenexUser._dranenex_IMEI = _AndroidIMEI;
			
			dranenexUser._dranenex_SimSerialNumber = _AndroidSimSerialNumber;
			// DeviceID returns the dranenex id just loaded, so device_id equals the WID, or is
			// unset when nothing was found.
			dranenexUser._dranenex_device_id = DeviceID();
		}
	}
		
	/// <summary>
	/// Returns the user's dranenex id rather than a hardware id, and throws when dranenexUser is
	/// null.
	/// </summary>
	public string DeviceID()
	{
		return dranenexUser._dranenex_id;
	}
	
	/// <summary>
	/// Writes the whole record to PlayerPrefs, not just the emptied password.
	/// </summary>
	public void ClearPassword()
	{
		dranenexUser._dranenex_wsPassword = string.Empty;
		DranenexUser.SaveDranenexUserToPlayerPrefs(dranenexUser);
	}

#endregion
}

/// <summary>
/// One linked third-party account. Both constructors call Clear, so every field starts as an empty
/// string, never null.
/// </summary>
public class DranenexSPUser
{
	public string sp_type;
	public string sp_userId;
	public string sp_username;
	
	public DranenexSPUser()
	{
		Clear();
	}
	
	public DranenexSPUser(string type, string uid, string name)
	{
		Clear();
		this.sp_type = type;
		this.sp_userId = uid;
		this.sp_username = name;
	}
	
	public void Clear()
	{
		this.sp_type = string.Empty;
		this.sp_userId = string.Empty;
		this.sp_username = string.Empty;
	}
	
	/// <summary>
	/// Puts each field on its own line with a leading newline, for log output.
	/// </summary>
	public override string ToString()
	{
		string ret = string.Empty;
		ret += "\n sp_type = " + sp_type;
		ret += "\n sp_userId = " + sp_userId;
		ret += "\n sp_username = " + sp_username;
		return ret;
	}
}
