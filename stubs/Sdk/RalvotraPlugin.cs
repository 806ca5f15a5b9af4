// Stand-in for the Android device's Java side that the game's code reaches through AndroidJavaClass /
// AndroidJavaObject (stubs/UnityEngine/Android.cs finds a Java class here by its full name): the game's
// plug-in cn.ralvotra.plugin.RalvotraPlugin and the activity that its getActivity gives, with the DuoKu
// SDK's calls that DuoKuPlugin makes. As the SDK's Java side does, each answers by UnitySendMessage to
// the object and method that the call's JSON names: the sign-in with a stand-in user made from the
// device id, a recharge unpaid (no store can be had here), the version check with no newer version,
// the logout logged out. Every other call (the account centre among them) is a logged no-op.
using System;
using System.Text.Json;
using UnityEngine;

namespace cn.ralvotra.plugin
{
	public class RalvotraPlugin
	{
		readonly GameActivity activity = new GameActivity();

		public static RalvotraPlugin instance() { return new RalvotraPlugin(); }

		public GameActivity getActivity() { return activity; }
	}

	/// <summary>The game's activity, which hosts the DuoKu SDK.</summary>
	public class GameActivity
	{
		// Pay and update name only their method: they answer the plug-in's object, which Login names.
		string receiver = "DuoKuPlugin";
		string logoutBack;
		string uid;

		public void Login(string json)
		{
			receiver = Read(json, "gameObject");
			logoutBack = Read(json, "logoutBack");
			uid = "DK-" + SystemInfo.deviceUniqueIdentifier;
			Debug.Log("DuoKu SDK stand-in: signed in as " + uid);
			UnitySendMessage(Read(json, "callBack"), "error_code=success&uid=" + Uri.EscapeDataString(uid));
		}

		public void recharge(string json)
		{
			Debug.Log("DuoKu SDK stand-in: order " + Read(json, "orderId") + " not paid");
			UnitySendMessage(Read(json, "callBack"), "0");
		}

		public void update(string json)
		{
			Debug.Log("DuoKu SDK stand-in: no newer version");
			UnitySendMessage(Read(json, "callBack"), "error_code=0&type=0&apk_url=&description=&apk_version=");
		}

		public void Logout(string empty)
		{
			Debug.Log("DuoKu SDK stand-in: " + uid + " logged out");
			if (logoutBack != null) UnitySendMessage(logoutBack, uid);
			uid = null;
		}

		static string Read(string json, string key)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return doc.RootElement.GetProperty(key).GetString();
			}
		}

		void UnitySendMessage(string method, string message)
		{
			GameObject go = GameObject.Find(receiver);
			if (go != null) go.SendMessage(method, message);
		}
	}
}
