/*
 * Wraps login, payment, logout and role creation on the current Android activity, sending each
 * request as JSON and receiving results as strings on private methods of this object. Login
 * registers the names of all three result methods at once, including _PayBack, while Pay sends
 * none, so the Java side only learns where to send payment results from an earlier Login. Each
 * Action field is cleared after one call.
 */
using UnityEngine;
using System;
using LitJson;

public class WDJPlugin : MonoBehaviour
{
	public Action<string> OnLoginRequestCallback;
	public Action<bool> OnPayCallBack;
	public Action<bool,string> OnLogoutBack;
	
	
	private string uid;
	
	public static WDJPlugin Instance()
	{
		return FindObjectOfType(typeof(WDJPlugin)) as WDJPlugin;
	}
	
	private void Awake()
	{
		gameObject.name = GetType().Name;
		DontDestroyOnLoad(gameObject);
	}
	
	public bool IsLogin()
	{
		return !string.IsNullOrEmpty(uid);		
	}
	
	public void Login()
	{
		JsonData loginData = new JsonData();
		loginData["gameObject"] = gameObject.name;
		loginData["loginCallBack"] = "_LoginBack";
		loginData["payCallBack"] = "_PayBack";
		loginData["LogoutCallBack"] = "_LogoutBack";
		
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
		activity.Call("Login", loginData.ToJson());
	}
	
	private void _LoginBack(string data)
	{
		var dict = Util.Str2Dic(data);
		var error_code = dict["error_code"];
		if (error_code.Equals ("success")) {
			uid = dict ["uid"];
		}
		if (OnLoginRequestCallback != null) {
			OnLoginRequestCallback(uid);
			OnLoginRequestCallback = null;
		}
	}
	
	
	public void Pay(string orderId, string price, string paydesc, string gameName)
	{
		JsonData payData = new JsonData();

		payData["gameName"] = gameName;
		payData["orderId"] = orderId;
		// Every payment field goes out as a string, and price is sent under the key "money".
		payData["des"] = paydesc;
		payData["money"] = price;
		
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
		activity.Call("pay", payData.ToJson());
	}
	
	private void _PayBack(string data)
	{
		var dict = Util.Str2Dic(data);
		var error_code = dict["error_code"];
		bool success;
		if (error_code.Equals ("success")) {
			success = true;
		}else{
			success = false;
		}
		if (OnPayCallBack != null) {
			OnPayCallBack(success);
			OnPayCallBack = null;
		}
	}
		
		
	public void Logout(){
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
		activity.Call("Logout" ,string.Empty);
		// uid is emptied here at once, before any _LogoutBack arrives, so IsLogin turns false even
		// if the logout later reports failure.
		uid = string.Empty;
	}
	
	// logoutback
	private void _LogoutBack(string data)
	{
		var dict = Util.Str2Dic(data);
		var error_code = dict["error_code"];
		bool success;
		var errorMsg = string.Empty;
		if (error_code.Equals ("success")) {
			uid = string.Empty;
			success = true;
		}else{
			// On failure uid is kept and the text under "errormsg" is handed to OnLogoutBack; on
			// success errorMsg stays empty.
			success = false;
			errorMsg = dict ["errormsg"];
		}
		if (OnLogoutBack != null) {
			OnLogoutBack(success , errorMsg);
			OnLogoutBack = null;
		}
	}
		
	public void CreateRole (string gameZone, string roleName)
	{  
		// Off Android this returns before touching the activity, and it is the only method here
		// with that check.
		if (Application.platform != RuntimePlatform.Android)
			return;

		JsonData data = new JsonData();
		data["gameZone"] = gameZone;
		data["roleName"] = roleName;
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
		activity.Call("CreateRole", data.ToJson());
	}
	
}
