// The channel builds' login gates: each channel's scene 0, from the start's argument, signs a new
// device in through its gate's own way (the WS account, the TWM user file, the GalvoRio panel beside
// the gate) and the gate commands, and reaches the commander registration.
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ChannelGateTests {
	[Theory]
	[InlineData("ANDROID_DRANENEX", "ACC-WS-")]
	[InlineData("ANDROID_TSTORE", "ACC-WS-")]
	[InlineData("ANDROID_SAMSUNG", "ACC-WS-")]
	[InlineData("ANDROID_GALVORIO", "ACC-WS-")]
	[InlineData("ANDROID_TWM", "|")]
	[InlineData("IOS_TWM", "|")]
	public void ChannelGateSignsANewDeviceInAndOpensRegistration(string channel, string lid) {
		SceneTable.Channel = channel;
		try {
			using (Server server = GameRun.Start()) {
				Assert.True(Frames.Until(() => !string.IsNullOrEmpty(GameRun.Text("RegisterPanelCtrl/panel/userInputText"))));
				Assert.Equal(channel, ScopeHolder.globalAttr["current_stype"]);
				Assert.Contains(lid, (string)ScopeHolder.attr["req_auth_key"]);
			}
		} finally {
			SceneTable.Channel = null;
		}
	}

	[Fact]
	public void TstoreGateReportsTheLaunchToTheAdNetworkOnce() {
		using (Server server = GameRun.Start()) {
			Assert.True(Frames.Until(() => server.State.AdReports.Count > 0 && Program.FindPath("RegisterPanelCtrl/panel") != null));
			Program.Execute("wait 2");
			Assert.Equal(new[] { SystemInfo.deviceUniqueIdentifier }, server.State.AdReports);
		}
	}
}
