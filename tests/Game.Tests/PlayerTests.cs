// The player panel's own jobs typed at the start against the server stand-in: the player's details,
// buying action points back from the action point tip (and the tip when the cash runs short), and
// buying a truce, whose countdown the player panel then shows.
using GameServerStandIn;
using Xunit;

[Collection("engine")]
public class PlayerTests {
	const string Ap = "ActionPointTipPanelCtrl(Clone)/panel/";

	[Fact]
	public void ActionPointsAreBoughtBackForCashUntilItRunsShort() {
		Commander c = GameRun.City().State.Commanders[0];
		Assert.Equal("CaoCao", GameRun.Text("PlayerPanelCtrl(Clone)/panel/nickname"));
		Assert.Equal("Action points: 20 / 20", GameRun.Text(Ap + "apText"));
		for (int i = 0; i < 3; i++) {
			GameRun.Run("tap " + Ap + "addApBtn", "wait 1", "tap ActionPointPanelCtrl/panel/scroll/ap-1-2/backGroundBtn", "wait 1", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
		}
		Assert.Equal("Action points: 80 / 20", GameRun.Text(Ap + "apText"));
		Assert.Equal(100 - 3 * 30, c.Cash);
		GameRun.Run("tap " + Ap + "addApBtn", "wait 1", "tap ActionPointPanelCtrl/panel/scroll/ap-1-2/backGroundBtn", "wait 1", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
		Assert.Equal("Not enough cash. Buy some in the shop?", GameRun.Text("ConfirmBoxCtrl/panel/message"));
		Assert.Equal(80, c.ActPoint);
	}

	[Fact]
	public void ABoughtTruceCountsDownOnThePlayerPanel() {
		Commander c = GameRun.City().State.Commanders[0];
		Assert.Equal("", GameRun.Text("PlayerPanelCtrl(Clone)/panel/truceTimeComp/labelText"));
		GameRun.Run("tap cb-1-" + c.Buildings[0].Id, "tap city Two Btns Panel(Clone)/panel/manage", "wait 1", "tap GovManagerPanelCtrl/panel/CityInfoPanelCtrl/noWarBtn", "wait 1",
			"tap TruceBuyPanelCtrl/panel/scroll/truce-0-1/backGroundBtn", "wait 1", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
		Assert.Equal(50, c.Cash);
		Assert.Matches("^0[78]:[0-5][0-9]:", GameRun.Text("PlayerPanelCtrl(Clone)/panel/truceTimeComp/labelText"));
	}
}
