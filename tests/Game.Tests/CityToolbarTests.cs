// The city's ways to the other parts: the player panel's toolbar and the quick menu, pressed at the
// start's console in the city of player@example.com.
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CityToolbarTests {
	/// <summary>
	/// Path prefix of the player panel's toolbar; each button is addressed by its clone's name
	/// under it.
	/// </summary>
	const string Bar = "PlayerPanelCtrl(Clone)/panel/toolBarScroll/";

	[Fact]
	public void ToolbarAndQuickMenuButtonsOpenTheirPanelsAndPveLoadsTheCampaignMap() {
		// City boots the seeded account W100001 and returns only once its city scene takes
		// touches.
		using (Server server = GameRun.City()) {
			Assert.Equal("Mail", GameRun.Text(Bar + "toolbar 4(Clone)/btn"));
			Assert.Equal("Arena", GameRun.Text(Bar + "toolbar 12(Clone)/btn"));
			Assert.Equal("Sign-in", GameRun.Text("quick menu panel(Clone)/panel/signinBtn"));
			// Run asserts that each console line returns true, so a tap that fails stops the test
			// here.
			GameRun.Run("tap " + Bar + "toolbar 8(Clone)/btn", "tap " + Bar + "toolbar 5(Clone)/btn", "tap quick menu panel(Clone)/panel/signinBtn");
			Assert.NotNull(Object.FindObjectOfType(typeof(PVPManagerPanelCtrl)));
			Assert.NotNull(Object.FindObjectOfType(typeof(AnnManagerPanelCtrl)));
			Assert.NotNull(Object.FindObjectOfType(typeof(SigninPanelCtrl)));
			// Level 3 loads over frames, so Until runs up to 300 frames rather than checking once.
			GameRun.Run("tap " + Bar + "toolbar 9(Clone)/btn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 3));
		}
	}

	[Fact]
	public void PvpAndLeagueBelowTheirGovernmentLevelsShowTheTip() {
		// Start saves these pairs as prefs before the boot, so account W100002 signs in;
		// WaitForCity then finds its commander by that account.
		using (Server server = GameRun.Start("dranenex_id", "W100002", "dranenex_wsPassword", "secret2")) {
			GameRun.WaitForCity(server, "W100002");
			GameRun.Run("tap " + Bar + "toolbar 8(Clone)/btn");
			Assert.Equal("PvP opens at government level 5.", GameRun.Text("TipBoxCtrl/panel/message"));
			// The panel object exists, but IsShowing stays false, so the tap only showed the tip.
			Assert.False(((PVPManagerPanelCtrl)Object.FindObjectOfType(typeof(PVPManagerPanelCtrl))).IsShowing);
			GameRun.Run("tap " + Bar + "toolbar 7(Clone)/btn", "wait 1");
			Assert.Equal("The league opens at city level 3.", GameRun.Text("TipBoxCtrl/panel/message"));
		}
	}
}
