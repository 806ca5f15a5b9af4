/*
 * Connects the game to an Android SDK for login, account, payment and logout through the current
 * activity. Each public method calls a method on the activity, and the replies arrive as strings
 * on the underscore methods, whose names Login sends along with this GameObject's name. Each reply
 * is parsed with Util.Str2Dic, its error_code is compared with success, and the outcome goes to a
 * one-shot Action field that is cleared after use. uid holds the logged-in user and is what
 * IsLogin tests.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DangLePlugin : MonoBehaviour
{
	public Action<string> OnLoginRequestCallback;

	public Action<bool> OnPayCallBack;

	public Action<bool, string> OnLogoutBack;

	public Action<bool, string> OnAccountBack;

	private string uid;

	public static DangLePlugin Instance()
	{
		return UnityEngine.Object.FindObjectOfType(typeof(DangLePlugin)) as DangLePlugin;
	}

	private void Awake()
	{
		// Login sends this name as gameObject, so the object is renamed to the class name to match
		// it and kept across scene loads.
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
		jsonData["callBackLogin"] = "_LoginBack";
		jsonData["callBackLogout"] = "_LogoutBack";
		jsonData["callBackAccount"] = "_AccountBack";
		jsonData["callBackPay"] = "_PayBack";
		AndroidJavaObject currentActivity = RalvotraAndroidPlugin.GetCurrentActivity();
		currentActivity.Call("login", new object[]
		{
			jsonData.ToJson()
		});
	}

	private void _LoginBack(string data)
	{
		Dictionary<string, string> dictionary = Util.Str2Dic(data);
		// A reply without error_code throws KeyNotFoundException from the dictionary indexer.
		string text = dictionary["error_code"];
		if (text.Equals("success"))
		{
			// On failure uid keeps its previous value, and the callback receives that value;
			// before any successful login it is null.
			this.uid = dictionary["uid"];
		}
		if (this.OnLoginRequestCallback != null)
		{
			this.OnLoginRequestCallback(this.uid);
			this.OnLoginRequestCallback = null;
		}
	}

	public void Account()
	{
		AndroidJavaObject currentActivity = RalvotraAndroidPlugin.GetCurrentActivity();
		currentActivity.Call("account", new object[]
		{
			string.Empty
		});
	}

	private void _AccountBack(string data)
	{
		Dictionary<string, string> dictionary = Util.Str2Dic(data);
		string text = dictionary["error_code"];
		// Reports the outcome to OnAccountBack once, then clears it.
		if (this.OnAccountBack != null)
		{
			this.OnAccountBack(text.Equals("success"), string.Empty);
			this.OnAccountBack = null;
		}
	}

	public void Pay(string orderId, string price, string paydesc)
	{
		JsonData jsonData = new JsonData();
		jsonData["orderId"] = orderId;
		jsonData["des"] = paydesc;
		jsonData["price"] = price;
		AndroidJavaObject currentActivity = RalvotraAndroidPlugin.GetCurrentActivity();
		currentActivity.Call("pay", new object[]
		{
			jsonData.ToJson()
		});
	}

	private void _PayBack(string data)
	{
		Dictionary<string, string> dictionary = Util.Str2Dic(data);
		string text = dictionary["error_code"];
		bool success;
		if (text.Equals("success"))
		{
			success = true;
		}
		else
		{
			success = false;
		}
		if (this.OnPayCallBack != null)
		{
			this.OnPayCallBack(success);
			this.OnPayCallBack = null;
		}
	}

	public void Logout()
	{
		AndroidJavaObject currentActivity = RalvotraAndroidPlugin.GetCurrentActivity();
		currentActivity.Call("logout", new object[]
		{
			string.Empty
		});
	}

	private void _LogoutBack(string data)
	{
		Dictionary<string, string> dictionary = Util.Str2Dic(data);
		string text = dictionary["error_code"];
		bool success;
		string errorMessage = string.Empty;
		if (text.Equals("success"))
		{
			success = true;
			// Clearing uid makes IsLogin return false.
			this.uid = string.Empty;
		}
		else
		{
			success = false;
			// A failed logout reply must carry err_msg, which is passed on as the message.
			errorMessage = dictionary["err_msg"];
		}
		if (this.OnLogoutBack != null)
		{
			this.OnLogoutBack(success, errorMessage);
			this.OnLogoutBack = null;
		}
	}
}
