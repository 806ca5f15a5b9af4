// The login jobs that reach the game server stand-in: the server list of the government panel and the
// commander registration, each typed at the start's console against the stand-in on a free port.
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class LoginJobTests {
	static Server Start(params string[] prefs) {
		return GameRun.Start(prefs);
	}

	static string Text(string path) {
		return GameRun.Text(path);
	}

	/// <summary>
	/// Reads the NGUI button's enabled flag, not whether the object is shown.
	/// </summary>
	static bool Enabled(string path) {
		return Program.FindPath(path).GetComponent<UIButton>().controlIsEnabled;
	}

	[Fact]
	public void GovServerTabListsServersAndEnterSwitchesServer() {
		using (Server server = GameRun.City()) {
			// The government building's tap target is cb-1- followed by the first commander's
			// first building id.
			string gov = "cb-1-" + server.State.Commanders[0].Buildings[0].Id;
			Program.Execute("tap " + gov);
			Program.Execute("tap city Two Btns Panel(Clone)/panel/manage");
			// Waits for the manage panel's server reply before the server tab is tapped.
			Program.Execute("wait 1");
			Program.Execute("tap GovManagerPanelCtrl/panel/tabs/server tab");
			Program.Execute("wait 1");
			string tab = "GovManagerPanelCtrl/panel/ServerSelectTabPanelCtrl/";
			// The list marks each server's state: 1 is the current server and smooth, 2 is full
			// and 3 is under maintenance.
			Assert.Equal("1 - Luoyang", Text(tab + "curServerName"));
			Assert.Equal("Smooth", Text(tab + "curServerStateDesc"));
			Assert.Equal("Full", Text(tab + "serverScrollList/item- 2 - 1/serverState"));
			Assert.Equal("Maintenance", Text(tab + "serverScrollList/item- 3 - 1/serverState"));
			// Enter stays disabled before any other server is picked.
			Assert.False(Enabled(tab + "enterBtn"));
			Program.Execute("tap " + tab + "serverScrollList/item- 2 - 1/btn");
			Program.Execute("tap " + tab + "enterBtn");
			// Entering loads scene 1 and waits until the register panel has filled in a suggested
			// name.
			Assert.True(Frames.Until(() => Application.loadedLevel == 1 && !string.IsNullOrEmpty(Text("RegisterPanelCtrl/panel/userInputText"))));
			Assert.Equal(server.Url + "s2/", ScopeHolder.attr["http_svr_url"]);
		}
	}

	[Fact]
	public void AClosedServersLoginIsRefusedWithItsMessage() {
		// Server 3 is under maintenance, so the login is refused.
		using (Server server = GameRun.City()) {
			string tab = "GovManagerPanelCtrl/panel/ServerSelectTabPanelCtrl/";
			GameRun.Run("tap cb-1-" + server.State.Commanders[0].Buildings[0].Id, "tap city Two Btns Panel(Clone)/panel/manage", "wait 1",
				"tap GovManagerPanelCtrl/panel/tabs/server tab", "wait 1", "tap " + tab + "serverScrollList/item- 3 - 1/btn", "tap " + tab + "enterBtn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 1 && Text("TipBoxCtrl/panel/message") == "Xuchang is closed for maintenance."));
			// When the login is refused, the register panel never opens.
			Assert.Null(Program.FindPath("RegisterPanelCtrl/panel"));
		}
	}

	[Fact]
	public void CommanderRegistrationLoadsPlayerAndOpensCampaignMap() {
		// Starting with no saved prefs leads to the commander registration panel.
		using (Server server = Start()) {
			string reg = "RegisterPanelCtrl/panel/";
			// The first suggested name arrives from the server, so the test waits for it first.
			Assert.True(Frames.Until(() => !string.IsNullOrEmpty(Text(reg + "userInputText"))));
			string first = Text(reg + "userInputText");
			// The refresh button asks the server for another name, which must differ from the
			// first.
			Program.Execute("tap " + reg + "flushNameBtn");
			Program.Execute("wait 1");
			Assert.NotEqual(first, Text(reg + "userInputText"));
			Program.Execute("type " + reg + "userInputText LiuBei");
			Program.Execute("wait 1");
			Assert.Equal("[#ff0000]name already used", Text(reg + "userHasUsedText"));
			Program.Execute("type " + reg + "userInputText GuanPing");
			Program.Execute("wait 1");
			// A free name clears the marker.
			Assert.Equal("", Text(reg + "userHasUsedText"));
			Program.Execute("tap " + reg + "avatars/avatar 3");
			// The first tap on the toggle disables OK, and the second enables it again.
			Program.Execute("tap " + reg + "toggleBtn");
			Assert.False(Enabled(reg + "okBtn"));
			Program.Execute("tap " + reg + "toggleBtn");
			Assert.True(Enabled(reg + "okBtn"));
			Program.Execute("tap " + reg + "okBtn");
			// Registering opens the campaign map in scene 3, whose first position is Zhuo County.
			Assert.True(Frames.Until(() => Application.loadedLevel == 3 && Text("pos_all/pos_1/name-1") == "Zhuo County"));
			Assert.Equal("GuanPing", UserManager.Instance.playerInfo.Name);
			Assert.Equal(3, UserManager.Instance.playerInfo.Avatar);
			Assert.Contains("GuanPing", server.State.TakenNames);
		}
	}
}
