// The builds that reach the DuoKu SDK, run as on their Android device (UNITY_PLATFORM=Android): the SDK's
// stand-in user signs in through the DuoKu gate (and the PP gate's version check answers) on to the
// commander registration, and a cash pack bought on the DuoKu build gets its order, stays unpaid, and the
// refresh of the order's state credits no cash; on the PP build, which never signs in to DuoKu, the tip
// asks for the login and no order is made.
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class AndroidDeviceTests {
	/// <summary>Boots the channel's build on a new Android device against a fresh stand-in, after the seed.</summary>
	static Server Start(string channel, Action<Server> seed) {
		SceneTable.Channel = channel;
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
		Frames.Fresh();
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"), "prefs.txt"));
		Server server = Server.Start(ReplyServer.FreePort());
		seed(server);
		GameRun.Boot(server);
		return server;
	}

	static void Desktop() {
		SceneTable.Channel = null;
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
	}

	[Theory]
	[InlineData("ANDROID_DUOKU", "DK-")]
	[InlineData("IOS_PP", "PP-")]
	public void DuoKuSdkGatesSignInOnTheDeviceAndOpenTheRegistration(string channel, string user) {
		try {
			using (Server server = Start(channel, s => { })) {
				Assert.True(Frames.Until(() => !string.IsNullOrEmpty(GameRun.Text("RegisterPanelCtrl/panel/userInputText"))));
				Assert.Equal(user + SystemInfo.deviceUniqueIdentifier, (string)ScopeHolder.attr["req_auth_key"]);
			}
		} finally {
			Desktop();
		}
	}

	static Commander ShopCostButton(Server server) {
		Commander me = server.State.Commanders[server.State.Commanders.Count - 1];
		GameRun.WaitForCity(me);
		GameRun.Run("tap quick menu panel(Clone)/panel/shopQuickBtn", "wait 1");
		GameRun.Run("tap ShopManagerPanelCtrl/panel/ShopTabCtrl/shopPaymentList/shopPaymentItemPrefab(Clone)#1/costBtn", "wait 1");
		return me;
	}

	[Fact]
	public void CashOnTheBuildWithoutDuoKuLoginAsksForTheLoginAndMakesNoOrder() {
		try {
			using (Server server = Start("IOS_PP", s => s.State.AddCommander("PP-" + SystemInfo.deviceUniqueIdentifier, 1, "ZhangJiao", 1))) {
				Commander me = ShopCostButton(server);
				Assert.Equal("Please log in before buying.", GameRun.Text("TipBoxCtrl/panel/message"));
				Assert.Empty(me.Orders);
			}
		} finally {
			Desktop();
		}
	}

	[Fact]
	public void CashBoughtOnTheDuoKuBuildStaysUnpaidAndItsRefreshCreditsNothing() {
		try {
			using (Server server = Start("ANDROID_DUOKU", s => s.State.AddCommander("DK-" + SystemInfo.deviceUniqueIdentifier, 1, "ZhangJiao", 1))) {
				Commander me = ShopCostButton(server);
				Assert.True(Frames.Until(() => GameRun.Text("TipBoxCtrl/panel/message") == "The order is not paid."));
				Assert.False(Assert.Single(me.Orders).Paid);
				Assert.Equal(100, me.Cash);
				Assert.False(UIManager.instance.IsInputLocked);
			}
		} finally {
			Desktop();
		}
	}
}
