// The new player's guide: a new commander's first city, after the first battle is won, shows the
// picture help once; its OK opens the guide panel, whose start sends the guide's hand to the
// government building, and the step's tap presses the building.
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class GuideTests {
	[Fact]
	public void FirstCityShowsThePictureHelpOnceAndTheGuideStartsAtTheGovernment() {
		using (Server server = PVEBattleTests.FirstBattle()) {
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "draw self-Spearmen > Rebels", "draw self-Archers > Rebel Archers", "wait 10");
			GameRun.Run("draw self-Spearmen > Reinforcements", "draw self-Archers > Reinforcements", "wait 25");
			GameRun.Run("tap BattleReportV2Ctrl/panel/backBtn", "wait 5");
			Assert.Equal(2, Application.loadedLevel);
			Assert.True(PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.help_show_city")));
			GameRun.Run("tap PictureHelpCtrl/okBtn", "wait 1");
			Assert.False(PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.help_show_city")));

			GameRun.Run("tap NewPlayerHelpPanel/panel/command1", "wait 1");
			Assert.Null(Program.FindPath("NewPlayerHelpPanel/panel"));
			NewPlayerHelpManager guide = Program.FindPath("new player help(Clone)").GetComponent<NewPlayerHelpManager>();
			Assert.Equal(PlayerPrefs.GetString("GOVBUILDINGID"), guide.help5.GetComponent<BillboardCtrl>().followPivot.name);
			Assert.Equal(Vector3.zero, guide.btn2.transform.localScale);
			Assert.True(PlayerPrefs.HasKey("MISSIONHELP"));
			GameRun.Run("tap new player help(Clone)/btn1", "wait 1");
			Assert.NotNull(Program.FindPath("CityTwoBtnUICtrl/panel"));
		}
	}
}
