// Test helper: a fresh engine for each test, and frames run until a condition holds.
using System;
using System.Collections;
using UnityEngine;

public static class Frames {
	public static void Fresh() {
		Player.Reset();
		ScopeHolder.attr = new Hashtable();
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
