// The login gate's jobs as the start runs them: scene 0 from the scene table, typed console lines,
// against the server stand-in started in-process on a free port.
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class LoginGateTests {
	/// <summary>Boots scene 0 on a new device (empty PlayerPrefs and data folder) and the settings pointed at a new server stand-in.</summary>
	static Server Boot() {
		Frames.Fresh();
		// A new file path each time, as PlayerPrefs keeps the values of the path it read last.
		string device = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "login-gate-test-" + Environment.ProcessId);
		if (System.IO.Directory.Exists(device)) {
			System.IO.Directory.Delete(device, true);
		}
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", System.IO.Path.Combine(device, Guid.NewGuid().ToString("N"), "prefs.txt"));
		Server server = Server.Start(ReplyServer.FreePort());
		Program.Boot();
		ScopeHolder.globalAttr[ScopeHolder.globalAttr["current_stype"] + ".gateUrl"] = server.Url;
		ScopeHolder.globalAttr["sso_path"] = server.Url + "accountSSO/";
		ScopeHolder.globalAttr["service_url"] = server.Url;
		return server;
	}

	static void Run(params string[] lines) {
		foreach (string line in lines) {
			Assert.True(Program.Execute(line));
		}
	}

	static string Text(string path) {
		return EZTouch.TextOf(Program.FindPath(path));
	}

	[Fact]
	public void StartBuildsTheGateRunsTheGateEntryAndShowsTheLoadingPanel() {
		using (Server server = Boot()) {
			Assert.Equal("ANDROID_TSTORE", ScopeHolder.globalAttr["current_stype"]);
			Player.Frame();
			Assert.Equal("sg_add", ScopeHolder.attr["app_name"]);
			Assert.NotNull(Program.FindPath("LevelLoadCtrl/panel"));
			int kept = Debug.MAX_MSG_COUNT;
			Debug.MAX_MSG_COUNT = int.MaxValue;
			Debug.msgQueue.Clear();
			try {
				Run("wait 1");
				// The signed-in account is logged by its id, without its secret and tickets.
				Assert.Contains(Debug.msgQueue, l => l.msg.StartsWith("// acc info W"));
				Assert.DoesNotContain(Debug.msgQueue, l => l.msg.Contains("_loginTicket") || l.msg.Contains("_dranenex_app_secret"));
			} finally {
				Debug.MAX_MSG_COUNT = kept;
			}
			WSAccMgr accMgr = UnityEngine.Object.FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
			Assert.Equal("ACC-WS-" + accMgr.dranenexUser._dranenex_id, ScopeHolder.attr["req_auth_key"]);
		}
	}

	/// <summary>
	/// The account jobs run through the account item that the city's gov info tab lists, here for the
	/// seeded guest W100003 (no e-mail), whose item offers register and log in.
	/// </summary>
	static Server GuestAccountItem() {
		Server server = GameRun.City("W100003", "");
		GovTests.OpenGov(server, "W100003");
		return server;
	}

	[Fact]
	public void LoginChecksTheEmailThenSignsInAndSavesTheUser() {
		using (Server server = GuestAccountItem()) {
			Run("tap " + GovTests.Account + "btn2", "wait 1", "type WSAccountPanel/loginUI/email player@", "type WSAccountPanel/loginUI/password secret1", "tap WSAccountPanel/loginUI/btnLogin");
			Assert.Equal("Please enter a valid e-mail address.", Text("TipBoxCtrl/panel/message"));
			Assert.Equal(-1000, RequestSyncLocker.Instance.locker);
			System.Collections.Generic.List<int> loads = new System.Collections.Generic.List<int>();
			Action<int> build = Player.SceneBuilder;
			Player.SceneBuilder = index => { loads.Add(index); build(index); };
			System.Collections.Generic.List<int> replies = new System.Collections.Generic.List<int>();
			SelveLix.NetClient client = SelveLixManager.Instance.Client;
			client.AddResponseListener((cmd, p) => replies.Add(cmd));
			int kept = Debug.MAX_MSG_COUNT;
			Debug.MAX_MSG_COUNT = int.MaxValue;
			Debug.msgQueue.Clear();
			try {
				Run("tap TipBoxCtrl/panel/okBtn", "type WSAccountPanel/loginUI/email player@example.com", "tap WSAccountPanel/loginUI/btnLogin", "wait 1");
				Assert.Equal("W100001", PlayerPrefs.GetString("dranenex_id"));
				Assert.Equal("secret1", PlayerPrefs.GetString("dranenex_wsPassword"));
				Assert.Equal(1, loads[0]);
				GameRun.WaitForCity(server, "W100001");
				// The kept gate entry signs in once, and the guest's left city hears no reply.
				Assert.Single(replies, cmd => cmd == 100);
				Assert.DoesNotContain(Debug.msgQueue, l => l.msg.Contains("NullReferenceException"));
			} finally {
				Debug.MAX_MSG_COUNT = kept;
			}
		}
	}

	[Fact]
	public void RegisterModifyPasswordAndSwitchAccountGoThroughTheServer() {
		using (Server server = GuestAccountItem()) {
			Run("tap " + GovTests.Account + "btn1", "type WSAccountPanel/registerUI/email new@example.com",
				"type WSAccountPanel/registerUI/password pass123", "type WSAccountPanel/registerUI/retypePassword pass123",
				"tap WSAccountPanel/registerUI/btnRegister", "wait 1");
			Assert.Equal("Your account has been registered.", Text("TipBoxCtrl/panel/message"));
			Run("tap TipBoxCtrl/panel/okBtn");
			Assert.Equal("Change password", Text(GovTests.Account + "btn1"));
			Run("tap " + GovTests.Account + "btn1", "type WSAccountPanel/modifyPwdUI/oldPassword pass123",
				"type WSAccountPanel/modifyPwdUI/newPassword pass456", "type WSAccountPanel/modifyPwdUI/retypePassword pass456",
				"tap WSAccountPanel/modifyPwdUI/btnModify", "wait 1");
			Assert.Equal("Your password has been changed.", Text("TipBoxCtrl/panel/message"));
			Assert.Equal("pass456", server.State.AccountByEmail("new@example.com").Password);
			Run("tap TipBoxCtrl/panel/okBtn", "tap " + GovTests.Account + "btn2", "wait 1", "type WSAccountPanel/switchAccUI/email player@example.com",
				"type WSAccountPanel/switchAccUI/password secret1", "tap WSAccountPanel/switchAccUI/btnLogin", "wait 1");
			Assert.Equal("W100001", PlayerPrefs.GetString("dranenex_id"));
			GameRun.WaitForCity(server, "W100001");
		}
	}
}
