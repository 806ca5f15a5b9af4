// The new player's guide: a new commander's first city, after the first battle is won, shows the
// picture help once; its OK opens the guide panel, whose start walks the guide's hand through its
// steps, each advanced by the tap it asks for (the government building, its upgrade, the quick menu's
// missions, a reward, closing the list, the explore building); the next start shows no picture help
// and the guide goes on at its step.
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class GuideTests {
	[Fact]
	public void FirstCityShowsThePictureHelpOnceAndTheGuideAdvancesByTheTapsItAsksFor() {
		using (Server server = PVEBattleTests.FirstBattle()) {
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "draw self-Spearmen > Rebels", "draw self-Archers > Rebel Archers", "wait 20");
			GameRun.Run("draw self-Spearmen > Reinforcements", "draw self-Archers > Reinforcements", "wait 25");
			GameRun.Run("tap BattleReportV2Ctrl/panel/backBtn", "wait 5");
			Assert.Equal(2, Application.loadedLevel);
			GameRun.Run("tap PictureHelpCtrl/panel/okBtn", "wait 1");
			Assert.False(PlayerPrefs.HasKey(Util.GetPrefKey("uid-{0}.help_show_city")));

			GameRun.Run("tap NewPlayerHelpPanel/panel/command1", "wait 1");
			Assert.Null(Program.FindPath("NewPlayerHelpPanel/panel"));
			NewPlayerHelpManager guide = Program.FindPath("new player help(Clone)").GetComponent<NewPlayerHelpManager>();
			Assert.Equal(PlayerPrefs.GetString("GOVBUILDINGID"), guide.help5.GetComponent<BillboardCtrl>().followPivot.name);
			Assert.Equal(Vector3.zero, guide.btn2.transform.localScale);
			GameRun.Run("tap new player help(Clone)/btn1", "wait 1");
			Assert.NotNull(Program.FindPath("city Two Btns Panel(Clone)/panel"));
			Assert.NotEqual(Vector3.zero, guide.btn2.transform.localScale);
			GameRun.Run("tap new player help(Clone)/btn2", "wait 2");
			Assert.Equal("Upgrade Government", GameRun.Text("CityUpgradePanelCtrl/panel/picTitle"));
			GameRun.Run("tap new player help(Clone)/btn3", "wait 2", "tap new player help(Clone)/btn4", "wait 2");
			Assert.NotNull(Program.FindPath("mission manager panel(Clone)/panel"));
			Assert.True(PlayerPrefs.HasKey("NEXTEXPHELP"));
			Assert.False(PlayerPrefs.HasKey("MISSIONHELP"));
			GameRun.Run("tap mission manager panel(Clone)/panel/MissionMainTabCtrl/getRewardBtn", "wait 2");
			Assert.NotEqual(Vector3.zero, guide.btn6.transform.localScale);
			GameRun.Run("tap mission manager panel(Clone)/panel/exitButton", "wait 2");
			Assert.Equal(Vector3.zero, guide.btn6.transform.localScale);
			Assert.Equal("PVE Explore(Clone)", guide.help5.GetComponent<BillboardCtrl>().followPivot.name);
			GameRun.Run("tap new player help(Clone)/btn7", "wait 2");
			Assert.NotNull(Program.FindPath("PVE Explore Panel(Clone)/panel"));
			Assert.False(Program.FindPath("PVE Explore Panel(Clone)").GetComponent<PVEExplorePanelCtrl>().closeBtn.controlIsEnabled);

			Frames.Fresh();
			GameRun.Boot(server);
			GameRun.WaitForCity(server.State.Commanders[server.State.Commanders.Count - 1]);
			GameRun.Run("wait 2");
			Assert.Null(Program.FindPath("PictureHelpCtrl/panel"));
			// The guide goes on where it was left: at the explore building.
			Assert.Equal("PVE Explore(Clone)", Program.FindPath("new player help(Clone)").GetComponent<NewPlayerHelpManager>().help5.GetComponent<BillboardCtrl>().followPivot.name);
		}
	}
}
