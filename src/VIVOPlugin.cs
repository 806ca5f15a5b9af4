/*
 * Connects Unity to login, payment, version update and logout calls on the current Android
 * activity. Each request goes out as a JSON string through
 * RalvotraAndroidPlugin.GetCurrentActivity, and each result comes back as a string to a private
 * method of this object whose name is sent in that JSON. Awake fixes the object's name, and the
 * logged-in state lives in uid. Each public Action field is a one-shot handler: the matching
 * callback invokes it and then sets it to null, so a caller must assign it again before each
 * request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class VIVOPlugin : MonoBehaviour
{
	public Action<string> OnLoginRequestCallback;
	public Action<string> OnPayCallBack;
	public Action OnSessionInvalide;
	public Action OnLogoutBack;
	public Action<Dictionary<string, string>> OnUpdateBack;
	
	private string uid = string.Empty;
	
	public static VIVOPlugin Instance()
	{
		return FindObjectOfType(typeof(VIVOPlugin)) as VIVOPlugin;
	}
	
	private void Awake()
	{
		// The Java side is given gameObject.name in Login and Pay, so the object is renamed to
		// "VIVOPlugin" to give that name a fixed value.
		gameObject.name = GetType().Name;
		DontDestroyOnLoad(gameObject);
	}
	
	public bool IsLogin()
	{
		// uid stays empty until a successful _LoginBack and is emptied again by _LogoutBack;
		// Logout by itself leaves it set.
		return !string.IsNullOrEmpty(uid);		
	}
	
	public void Login()
	{
		JsonData loginData = new JsonData();
		loginData["gameObject"] = gameObject.name;
		loginData["callBack"] = "_LoginBack";
		loginData["sessionInvalide"] = "_SessionInvalideBack";
		loginData["logoutBack"] = "_LogoutBack";
		
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
		activity.Call("Login", loginData.ToJson());
	}
	
	private void _LoginBack(string data)
	{
        Debug.LogError("jin ru longinback 0000000000");
		
		// uid changes only when error_code is "success". On any other code the callback gets the
		// uid held before, which is an empty string if no login has succeeded yet.
		var dict = Util.Str2Dic(data);
		var error_code = dict["error_code"];
		if (error_code.Equals ("success")) {
			uid = dict ["uid"];
            Debug.LogError("it is success================");

        }
		if (OnLoginRequestCallback != null) {
			OnLoginRequestCallback(uid);
			OnLoginRequestCallback = null;
		}
	}
	
	private void _SessionInvalideBack(string data){
		if(OnSessionInvalide != null){
			OnSessionInvalide();
			OnSessionInvalide = null;
		}
	}


	
	public void AccountManage(){
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
		activity.Call("account", string.Empty);
	}
		
	public void Pay(string orderId, string price, string productName, string paydesc, string gameBiName, string vivoOrder, string vivoSign)
	{
		JsonData payData = new JsonData();
		payData["gameObject"] = gameObject.name;
		payData["callBack"] = "_PayBack";

		payData["orderId"] = orderId;
		payData["price"] = price;
		payData["productName"] = productName;
		payData["paydesc"] = paydesc;

		payData["gameBiName"] = gameBiName;
		payData["vivoOrder"] = vivoOrder;
		payData["vivoSignature"] = vivoSign;
		
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
		activity.Call("recharge", payData.ToJson());
	}
	
	private void _PayBack(string data)
	{
        Debug.LogError("-------------------------------" + data);
		
		var dict = Util.Str2Dic(data);
		var error_code = dict["error_code"];
		string key = string.Empty;
		// error_code is parsed as an integer and mapped to a localized message, which is shown and
		// then passed to OnPayCallBack; for example "6001" shows the cancel text, and any code not
		// listed falls to the default failure text.
		switch (Convert.ToInt32 (error_code)) { 
			case 9000:
				key = I18NManager.Instance.GetProp("360.buy.message.finish");
				TipBoxCtrl.Instance.Show(key);
				Debug.LogError("this is success");
				break;
			case 4006:
				key = I18NManager.Instance.GetProp("galvorio.pay.rsa.error");				
				TipBoxCtrl.Instance.Show(key);
				break;
			case 6001:
                Debug.LogError("this is cancel");
					
				key = I18NManager.Instance.GetProp("dranenex.shezhou.cancel");
				TipBoxCtrl.Instance.Show(key);
				break;
			case 6000:
				key = I18NManager.Instance.GetProp("dranenex.alipay.6000");
				TipBoxCtrl.Instance.Show(key);
				break;
			default:
			key = I18NManager.Instance.GetProp("pay.mi.card.faild.20000");				
				TipBoxCtrl.Instance.Show(key);
				break;
			}
		if (OnPayCallBack != null) {
			OnPayCallBack(key);
			OnPayCallBack = null;
		}
	}


	public void UpdateVersion()
	{
		JsonData Data = new JsonData();
		// Unlike Login and Pay, this request carries no gameObject name.
		Data["callBack"] = "_UpdateBack";
		
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        Debug.Log("UpdateVersion=============="+activity);

        activity.Call("update", Data.ToJson());
	}
	
	private void _UpdateBack(string data)
	{
		var dict = Util.Str2Dic(data);
		if (OnUpdateBack != null) {
            Debug.Log("_UpdateBack==============" + dict.toJson());

            OnUpdateBack(dict);
			OnUpdateBack = null;
		}
	}
	
	public void Logout(){
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
		activity.Call("Logout" ,string.Empty);
	}
	
	// logoutback
	private void _LogoutBack(string muid)
	{
		Debug.Log("duoku _LogoutBack = " + muid);
		uid = string.Empty;
		if (OnLogoutBack != null) {
			OnLogoutBack();
			OnLogoutBack = null;
		}
	}
	
}
