// The equipment panel of the toolbar's equip button, typed at the start against the server stand-in: an
// item dragged from the bag onto the general and back, and an item upgraded for gold (refused when the
// gold runs short).
using GameServerStandIn;
using Xunit;

/// <summary>
/// The "engine" collection makes xunit run these tests one at a time alongside the other engine
/// tests, since they all share the game's static state.
/// </summary>
[Collection("engine")]
public class EquipmentTests {
	/// <summary>
	/// Every element path in this class starts with this panel prefix.
	/// </summary>
	const string Eq = "GeneralEquipmentPanelCtrl/content/";

	static Commander OpenEquipment() {
		Commander c = GameRun.City().State.Commanders[0];
		GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 2(Clone)/btn", "wait 1");
		return c;
	}

	[Fact]
	public void AnItemIsPutOnAGeneralAndTakenOff() {
		Commander c = OpenEquipment();
		// The bag item's object is named "bagitem-" plus its Id, so the paths are built from the
		// seeded item.
		Item sword = c.Bag[0];
		Assert.Equal("Attack: 20", GameRun.Text(Eq + "equipCtrl/attack"));
		// A drag line names the source path, then "->", then the target path.
		GameRun.Run("drag " + Eq + "bagCtrl/cells/bagcell_1/bagitem-" + sword.Id + " -> " + Eq + "equipCtrl/equipcell_1", "wait 1");
		Assert.Equal(c.Generals[0].Id, sword.Wearer);
		Assert.Equal("lv1", GameRun.Text(Eq + "equipCtrl/equipcell_1/equipitem/stateBtn/spriteText"));
		Assert.Equal("Attack bonus: 10", GameRun.Text(Eq + "attrCtrl/cells/attr_1"));
		// The base attack of 20 rises to 30 by the item's bonus of 10 shown on attr_1.
		Assert.Equal("Attack: 30", GameRun.Text(Eq + "equipCtrl/attack"));
		GameRun.Run("drag " + Eq + "equipCtrl/equipcell_1/equipitem -> " + Eq + "bagCtrl/cells/bagcell_5", "wait 1");
		// A Wearer of 0 means no general wears the item, and Slot 5 matches the bagcell_5 it was
		// dropped on.
		Assert.Equal(0, sword.Wearer);
		Assert.Equal(5, sword.Slot);
		Assert.Null(Program.FindPath(Eq + "equipCtrl/equipcell_1/equipitem"));
	}

	[Fact]
	public void ADropOnAnOccupiedCellLeavesTheBagUsable() {
		Commander c = OpenEquipment();
		// bagcell_2 already holds the second item, so the first item keeps slot 1.
		GameRun.Run("drag " + Eq + "bagCtrl/cells/bagcell_1/bagitem-" + c.Bag[0].Id + " -> " + Eq + "bagCtrl/cells/bagcell_2", "wait 1");
		Assert.Equal(1, c.Bag[0].Slot);
		// The bag still takes taps after the refused drop: selecting the second item and upgrading
		// it opens the upgrade panel.
		GameRun.Run("tap " + Eq + "bagCtrl/cells/bagcell_2/bagitem-" + c.Bag[1].Id, "tap " + Eq + "equipCtrl/upgradeBtn", "wait 1");
		Assert.Equal("Defence bonus: 13", GameRun.Text("BagItemUpgradeConCtrl/content/cells/attr_1"));
	}

	[Fact]
	public void AnItemIsUpgradedForGoldAndRefusedWhenGoldIsShort() {
		Commander c = OpenEquipment();
		string armour = Eq + "bagCtrl/cells/bagcell_2/bagitem-" + c.Bag[1].Id;
		GameRun.Run("tap " + armour, "tap " + Eq + "equipCtrl/upgradeBtn", "wait 1");
		Assert.Equal("Defence bonus: 13", GameRun.Text("BagItemUpgradeConCtrl/content/cells/attr_1"));
		GameRun.Run("tap BagItemUpgradeConCtrl/content/upgradeBtn", "wait 1", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
		Assert.Equal("Leather Armour is now level 2.", GameRun.Text("ConfirmBoxCtrl/panel/message"));
		// The upgrade takes its cost of 200 from the seeded 5000 gold.
		Assert.Equal(5000 - 200, c.Gold);
		Assert.Equal("lv2", GameRun.Text(armour + "/stateBtn/spriteText"));
		c.Gold = 100;
		GameRun.Run("tap ConfirmBoxCtrl/panel/noBtn", "wait 1", "tap " + Eq + "equipCtrl/upgradeBtn", "wait 1", "tap BagItemUpgradeConCtrl/content/upgradeBtn", "wait 1",
			"tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
		Assert.Equal("Not enough gold to upgrade Leather Armour.", GameRun.Text("TipBoxCtrl/panel/message"));
		// The refused upgrade leaves the armour at level 2.
		Assert.Equal(2, c.Bag[1].Level);
	}
}
