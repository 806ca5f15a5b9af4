// Test helper: the game booted from the start against a fresh server stand-in on a free port, and the
// console's lines and screen as the tests read them.
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public static class GameRun {
	/// <summary>Boots scene 0 on a new device against a fresh stand-in; prefs (key, value pairs) are saved before the start.</summary>
	public static Server Start(params string[] prefs) {
		Frames.Fresh();
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"), "prefs.txt"));
		for (int i = 0; i + 1 < prefs.Length; i += 2) {
			PlayerPrefs.SetString(prefs[i], prefs[i + 1]);
		}
		Server server = Server.Start(ReplyServer.FreePort());
		Boot(server);
		return server;
	}

	/// <summary>Builds scene 0 with the settings pointed at the server; after Frames.Fresh, the next start on the same device.</summary>
	public static void Boot(Server server) {
		Program.Boot();
		// Every address of the settings (the gates, SSO, services, ads) points at this stand-in's port instead.
		foreach (string key in new System.Collections.Generic.List<string>(ScopeHolder.globalAttr.Keys)) {
			ScopeHolder.globalAttr[key] = System.Text.RegularExpressions.Regex.Replace(ScopeHolder.globalAttr[key], @"http://127\.0\.0\.1:\d+/", server.Url);
		}
	}

	/// <summary>
	/// Boots as a seeded account (player@example.com unless another is given; W100003 is a guest
	/// without e-mail) and waits until its city (scene 2) takes touches.
	/// </summary>
	public static Server City(string account = "W100001", string password = "secret1") {
		Server server = Start("dranenex_id", account, "dranenex_wsPassword", password);
		WaitForCity(server, account);
		return server;
	}

	public static void WaitForCity(Server server, string account) {
		WaitForCity(server.State.Commanders.Find(c => c.Lid == "ACC-WS-" + account));
	}

	/// <summary>
	/// Waits until the commander's government building stands and the city takes touches. The city's panels
	/// and their buttons are made before its building list comes, while input is not yet locked.
	/// </summary>
	public static void WaitForCity(Commander commander) {
		string gov = "cb-1-" + commander.Buildings[0].Id;
		Assert.True(Frames.Until(() => Application.loadedLevel == 2 && Program.FindPath(gov) != null && !UIManager.instance.IsInputLocked));
	}

	/// <summary>Types the lines at the console.</summary>
	public static void Run(params string[] lines) {
		foreach (string line in lines) {
			Assert.True(Program.Execute(line));
		}
	}

	/// <summary>The text that the object at the path shows.</summary>
	public static string Text(string path) {
		return EZTouch.TextOf(Program.FindPath(path));
	}

	/// <summary>Boots into CaoCao's city and opens the manage panel of his building of that prototype (bid); gives CaoCao.</summary>
	public static Commander Manage(int bid) {
		Commander c = City().State.Commanders[0];
		Run("tap cb-" + bid + "-" + c.Buildings.Find(b => b.Bid == bid).Id, "tap city Two Btns Panel(Clone)/panel/manage", "wait 1");
		return c;
	}
}
