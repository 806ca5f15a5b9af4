// Test helper: a fresh engine (and fresh game singletons) for each test, and frames run until a condition holds.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class Frames {
	public static void Fresh() {
		Player.Reset();
		ScopeHolder.attr = new Hashtable();
		// The game's plain singletons outlive the engine's reset; a new game makes them anew.
		foreach (Type type in new[] { typeof(UserManager), typeof(RequestSyncLocker), typeof(UIManager) }) {
			foreach (FieldInfo field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static)) {
				if (field.FieldType == type) {
					field.SetValue(null, null);
				}
			}
		}
		// The plug-in's bridge to the device's Java side, which its static constructor makes once as the game's
		// process starts on the Android platform: a new game on the device gets it anew.
		typeof(RalvotraAndroidPlugin).GetField("_plugin", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Application.platform != RuntimePlatform.Android
			? null : new AndroidJavaClass("cn.ralvotra.plugin.RalvotraPlugin").CallStatic<AndroidJavaObject>("instance"));
	}

	/// <summary>Runs frames, letting requests finish, until the condition holds (or fails after a bound).</summary>
	public static bool Until(Func<bool> condition, int maxFrames = 300) {
		for (int i = 0; i < maxFrames && !condition(); i++) {
			Player.WaitForRequests(5000);
			Player.Frame();
		}
		return condition();
	}
}
