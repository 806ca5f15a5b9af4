// The login jobs that reach the game server stand-in: the server list of the government panel and the
// commander registration, each typed at the start's console against the stand-in on a free port.
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class LoginJobTests {
	/// <summary>Boots scene 0 against a fresh stand-in; prefs (key, value pairs) are saved before the start.</summary>
	static Server Start(params string[] prefs) {
		Frames.Fresh();
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"), "prefs.txt"));
		for (int i = 0; i + 1 < prefs.Length; i += 2) {
			PlayerPrefs.SetString(prefs[i], prefs[i + 1]);
		}
		Server server = Server.Start(ReplyServer.FreePort());
		Program.Boot();
		foreach (string key in new[] { ScopeHolder.globalAttr["current_stype"] + ".gateUrl", "test_gate_url", "service_url" }) {
			ScopeHolder.globalAttr[key] = server.Url;
		}
		ScopeHolder.globalAttr["sso_path"] = server.Url + "accountSSO/";
		return server;
	}

	static string Text(string path) {
		return EZTouch.TextOf(Program.FindPath(path));
	}

	static bool Enabled(string path) {
		return Program.FindPath(path).GetComponent<UIButton>().controlIsEnabled;
	}

	[Fact]
	public void GovServerTabListsServersAndEnterSwitchesServer() {
		using (Server server = Start("dranenex_id", "W100001", "dranenex_wsPassword", "secret1")) {
			string gov = "cb-1-" + server.State.Commanders[0].Buildings[0].Id;
			Assert.True(Frames.Until(() => Application.loadedLevel == 2 && Program.FindPath(gov) != null && !UIManager.instance.IsInputLocked));
			Program.Execute("tap " + gov);
			Program.Execute("tap CityTwoBtnUICtrl/panel/manage");
			Program.Execute("wait 1");
			Program.Execute("tap GovManagerPanelCtrl/panel/tabs/server tab");
			Program.Execute("wait 1");
			string tab = "GovManagerPanelCtrl/panel/ServerSelectTabPanelCtrl/";
			Assert.Equal("1 - Luoyang", Text(tab + "curServerName"));
			Assert.Equal("Smooth", Text(tab + "curServerStateDesc"));
			Assert.Equal("Full", Text(tab + "serverScrollList/item- 2 - 1/serverState"));
			Assert.Equal("Maintenance", Text(tab + "serverScrollList/item- 3 - 1/serverState"));
			Assert.False(Enabled(tab + "enterBtn"));
			Program.Execute("tap " + tab + "serverScrollList/item- 2 - 1/btn");
			Program.Execute("tap " + tab + "enterBtn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 1 && !string.IsNullOrEmpty(Text("RegisterPanelCtrl/panel/userInputText"))));
			Assert.Equal(server.Url + "s2/", ScopeHolder.attr["http_svr_url"]);
		}
	}

	[Fact]
	public void CommanderRegistrationLoadsPlayerAndOpensCampaignMap() {
		using (Server server = Start()) {
			string reg = "RegisterPanelCtrl/panel/";
			Assert.True(Frames.Until(() => !string.IsNullOrEmpty(Text(reg + "userInputText"))));
			string first = Text(reg + "userInputText");
			Program.Execute("tap " + reg + "flushNameBtn");
			Program.Execute("wait 1");
			Assert.NotEqual(first, Text(reg + "userInputText"));
			Program.Execute("type " + reg + "userInputText LiuBei");
			Program.Execute("wait 1");
			Assert.Equal("[#ff0000]name already used", Text(reg + "userHasUsedText"));
			Program.Execute("type " + reg + "userInputText GuanPing");
			Program.Execute("wait 1");
			Assert.Equal("", Text(reg + "userHasUsedText"));
			Program.Execute("tap " + reg + "avatars/avatar 3");
			Program.Execute("tap " + reg + "toggleBtn");
			Assert.False(Enabled(reg + "okBtn"));
			Program.Execute("tap " + reg + "toggleBtn");
			Assert.True(Enabled(reg + "okBtn"));
			Program.Execute("tap " + reg + "okBtn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 3 && Text("pos_all/pos_1/name-1") == "Zhuo County"));
			Assert.Equal("GuanPing", UserManager.Instance.playerInfo.Name);
			Assert.Equal(3, UserManager.Instance.playerInfo.Avatar);
			Assert.Contains("GuanPing", server.State.TakenNames);
		}
	}
}
