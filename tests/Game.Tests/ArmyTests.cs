// The barracks' jobs typed at the start against the server stand-in: training troops (the queue ends
// and the troops are counted), a full queue (the VIP offer), treating the wounded, improving the troops, and
// cancelling an order.
using System.Threading;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Sharing the engine collection means xUnit runs these tests one after another with the other
/// engine tests, so none of them overlaps the engine's shared static state.
/// </summary>
[Collection("engine")]
public class ArmyTests {
	/// <summary>
	/// Path prefix of the barracks panel. Troops below it is the training tab, whose slider, train
	/// button and troop list most of these tests drive.
	/// </summary>
	const string Mgr = "ArmyManagerCtrl/panel/";
	const string Troops = Mgr + "ArmyManagerPanelCtrl/";

	[Fact]
	public void TrainingQueuesTroopsPaysAndCountsThemWhenTheQueueEnds() {
		Commander c = GameRun.Manage(7);
		Assert.Equal("Troops: 200", GameRun.Text(Troops + "selectScrollList/select 0/count"));
		Assert.Equal("150", GameRun.Text(Troops + "maxPricCount"));
		// With the slider untouched the train button starts disabled, and typing a slider value
		// comes before the tap that trains.
		Assert.False(Program.FindPath(Troops + "pricBtn").GetComponent<UIButton>().controlIsEnabled);
		// The slider at 0.1 of the 150 maximum asks for 15 troops, the count the tip then names.
		GameRun.Run("type " + Troops + "pricSlider 0.1", "tap " + Troops + "pricBtn", "wait 1");
		Assert.Equal("Training 15 Spearmen.", GameRun.Text("TipBoxCtrl/panel/message"));
		// 15 troops at 20 food each is 300, so 3000 - 300 = 2700 food is left.
		Assert.Equal(3000 - 15 * 20, c.Food);
		GameRun.Run("tap TipBoxCtrl/panel/okBtn", "wait 1");
		// The queue row is named pric- plus the order's server id, so the path is built from
		// c.Training[0].
		Assert.Equal("Count: 15", GameRun.Text(Mgr + "CityPricingPanelCtrl/scrollList/pric-" + c.Training[0].Id + "/count"));
		// Real time has to pass for the order to end. The frames and the tab tap that follow
		// reload the troop list, which then counts 200 + 15 = 215.
		Thread.Sleep(3100);
		GameRun.Run("wait 1", "tap " + Mgr + "tabs/Army Mgr Tab", "wait 1");
		Assert.Equal("Troops: 215", GameRun.Text(Troops + "selectScrollList/select 0/count"));
		Assert.Empty(c.Training);
	}

	[Fact]
	public void ASecondTroopKindCanBePickedAndTrained() {
		Commander c = GameRun.Manage(7);
		// Tapping the second row's sign picks that kind before the slider and the train button, so
		// the order is for Archers.
		GameRun.Run("tap " + Troops + "selectScrollList/select 1/signSelect", "type " + Troops + "pricSlider 0.1", "tap " + Troops + "pricBtn", "wait 1");
		// The name label's text carries the printed colour value ahead of the name, and the assert
		// matches it as it stands.
		Assert.Equal("RGBA(1.000, 0.000, 0.000, 1.000)Archers", GameRun.Text(Troops + "armyName"));
		Assert.Equal("Training 12 Archers.", GameRun.Text("TipBoxCtrl/panel/message"));
		Assert.Equal("Archers", c.Training[0].Kind.Name);
	}

	[Fact]
	public void AFullQueueOffersVip() {
		Commander c = GameRun.Manage(7);
		// Two orders are placed at 0.2 each. After each one the tip is closed and the Army Mgr tab
		// reopened, so the next order starts from the troops tab.
		for (int i = 0; i < 2; i++) {
			GameRun.Run("type " + Troops + "pricSlider 0.2", "tap " + Troops + "pricBtn", "wait 1", "tap TipBoxCtrl/panel/okBtn", "wait 1", "tap " + Mgr + "tabs/Army Mgr Tab", "wait 1");
		}
		// The third order does not join the queue: the count stays 2 and a confirm box offers VIP
		// instead.
		GameRun.Run("type " + Troops + "pricSlider 0.2", "tap " + Troops + "pricBtn", "wait 1");
		Assert.Equal(2, c.Training.Count);
		Assert.Equal("The training queue is full. Become a VIP for more training places?", GameRun.Text("ConfirmBoxCtrl/panel/message"));
	}

	[Fact]
	public void TreatingAllWoundedPaysGoldAndReturnsThemToTheTroops() {
		Commander c = GameRun.Manage(7);
		GameRun.Run("tap " + Mgr + "tabs/Ill Tab", "wait 1");
		// The treat-all cost shows as 32 behind a colour tag, and paying it takes 32 from the 5000
		// gold.
		Assert.Equal("[#000000]32", GameRun.Text(Mgr + "ArmyIllPanelCtrl/treatAllPoint/treatAllGroup/rightContent"));
		GameRun.Run("tap " + Mgr + "ArmyIllPanelCtrl/treatAllPoint/treatAllBtn", "wait 1");
		Assert.Equal(5000 - 32, c.Gold);
		Assert.Equal(205, State.TroopCount(c, 1));
		Assert.Equal("No wounded troops.", GameRun.Text(Mgr + "ArmyIllPanelCtrl/noQueueText"));
		// Once no wounded remain, no treat-all element is left on screen at all.
		Assert.DoesNotContain(Program.Screen(), l => l.Contains("ArmyIllPanelCtrl/treatAll"));
	}

	[Fact]
	public void ImprovingTroopsPaysGoldAndRaisesTheLevelWhenItsTimeIsUp() {
		Commander c = GameRun.Manage(7);
		string tab = Mgr + "CityImproveTabCtrl/";
		GameRun.Run("tap " + Mgr + "tabs/tab improve", "wait 1");
		Assert.Equal("Drill 1", GameRun.Text(tab + "curLevelText"));
		// Going from Drill 1 to Drill 2 costs 300 gold, taken on submit. The sleep and the frames
		// after it let the improvement's time run out before the label reads Drill 2.
		Assert.Equal("[#000000]300", GameRun.Text(tab + "condCostGold/labelText"));
		GameRun.Run("tap " + tab + "submitBtn", "wait 1");
		Assert.Equal(5000 - 300, c.Gold);
		Thread.Sleep(2100);
		GameRun.Run("wait 3");
		Assert.Equal("Drill 2", GameRun.Text(tab + "curLevelText"));
	}

	[Fact]
	public void CancellingAnOrderRefundsItsResources() {
		Commander c = GameRun.Manage(7);
		// 0.2 of 150 is 30 troops, so 30 * 20 = 600 food is paid, leaving 2400.
		GameRun.Run("type " + Troops + "pricSlider 0.2", "tap " + Troops + "pricBtn", "wait 1", "tap TipBoxCtrl/panel/okBtn", "wait 1");
		Assert.Equal(3000 - 30 * 20, c.Food);
		// Cancelling needs the confirm box's yes. Afterwards the queue is empty, all 600 food is
		// back and the panel shows its empty-queue text.
		GameRun.Run("tap " + Mgr + "CityPricingPanelCtrl/scrollList/pric-" + c.Training[0].Id + "/cancelBtn", "wait 1", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
		Assert.Empty(c.Training);
		Assert.Equal(3000, c.Food);
		Assert.Equal("No troops in training.", GameRun.Text(Mgr + "CityPricingPanelCtrl/noPricQueue"));
	}
}
