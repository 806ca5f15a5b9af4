/*
 * Wraps an Android DuoKu SDK, reached through the current activity, for login, account management,
 * recharge, version update and logout. Each public method passes a JSON string that names the
 * reply method to call on this GameObject. The reply methods forward results to one-shot Action
 * fields that are cleared after use. uid starts empty, a successful login sets it and any logout
 * reply clears it, so IsLogin follows it.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DuoKuPlugin : MonoBehaviour
{
	public Action<string> OnLoginRequestCallback;

	public Action<string> OnPayCallBack;

	public Action OnSessionInvalide;

	public Action OnLogoutBack;

	public Action<Dictionary<string, string>> OnUpdateBack;

	private string uid = string.Empty;

	public static DuoKuPlugin Instance()
	{
		return UnityEngine.Object.FindObjectOfType(typeof(DuoKuPlugin)) as DuoKuPlugin;
	}

	private void Awake()
	{
		// The object is renamed to the class name so it matches the gameObject value sent in
		// Login, and it is kept across scene loads.
		base.gameObject.name = base.GetType().Name;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public bool IsLogin()
	{
		return !string.IsNullOrEmpty(this.uid);
	}

	public void Login()
	{
		JsonData jsonData = new JsonData();
		jsonData["gameObject"] = base.gameObject.name;
		jsonData["callBack"] = "_LoginBack";
		// Login registers three reply method names at once: login, session-invalid and logout.
		jsonData["sessionInvalide"] = "_SessionInvalideBack";
		jsonData["logoutBack"] = "_LogoutBack";
		AndroidJavaObject currentActivity = RalvotraAndroidPlugin.GetCurrentActivity();
		currentActivity.Call("Login", new object[]
		{
			jsonData.ToJson()
		});
	}

	private void _LoginBack(string data)
	{
		Dictionary<string, string> dictionary = Util.Str2Dic(data);
		string text = dictionary["error_code"];
		if (text.Equals("success"))
		{
			// A failed login leaves uid unchanged, so the callback gets either the empty string or
			// the previous user.
			this.uid = dictionary["uid"];
		}
		if (this.OnLoginRequestCallback != null)
		{
			this.OnLoginRequestCallback(this.uid);
			this.OnLoginRequestCallback = null;
		}
	}

	private void _SessionInvalideBack(string data)
	{
		if (this.OnSessionInvalide != null)
		{
			this.OnSessionInvalide();
			this.OnSessionInvalide = null;
		}
	}

	public void AccountManage()
	{
		AndroidJavaObject currentActivity = RalvotraAndroidPlugin.GetCurrentActivity();
		currentActivity.Call("account", new object[]
		{
			string.Empty
		});
	}

	public void Pay(string orderId, string price, string ratio, string paydesc, string gameBiName)
	{
		JsonData jsonData = new JsonData();
		jsonData["callBack"] = "_PayBack";
		jsonData["orderId"] = orderId;
		jsonData["price"] = price;
		jsonData["ratio"] = ratio;
		jsonData["paydesc"] = paydesc;
		jsonData["gameBiName"] = gameBiName;
		AndroidJavaObject currentActivity = RalvotraAndroidPlugin.GetCurrentActivity();
		currentActivity.Call("recharge", new object[]
		{
			jsonData.ToJson()
		});
	}

	private void _PayBack(string data)
	{
		if (this.OnPayCallBack != null)
		{
			// Unlike the other replies, this raw reply string is passed on without parsing.
			this.OnPayCallBack(data);
			this.OnPayCallBack = null;
		}
	}

	public void UpdateVersion()
	{
		JsonData jsonData = new JsonData();
		jsonData["callBack"] = "_UpdateBack";
		AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
		Debug.Log("UpdateVersion==============" + activity);
		activity.Call("update", new object[]
		{
			jsonData.ToJson()
		});
	}

	private void _UpdateBack(string data)
	{
		// The reply is parsed even when no listener is set, and the parsed fields are handed over
		// as a dictionary.
		Dictionary<string, string> dictionary = Util.Str2Dic(data);
		if (this.OnUpdateBack != null)
		{
			Debug.Log("_UpdateBack==============" + dictionary.toJson());
			this.OnUpdateBack(dictionary);
			this.OnUpdateBack = null;
		}
	}

	public void Logout()
	{
		AndroidJavaObject currentActivity = RalvotraAndroidPlugin.GetCurrentActivity();
		currentActivity.Call("Logout", new object[]
		{
			string.Empty
		});
	}

	private void _LogoutBack(string muid)
	{
		Debug.Log("duoku _LogoutBack = " + muid);
		// uid is cleared before the listener check, so every logout reply ends the logged-in
		// state.
		this.uid = string.Empty;
		if (this.OnLogoutBack != null)
		{
			this.OnLogoutBack();
			this.OnLogoutBack = null;
		}
	}
}
