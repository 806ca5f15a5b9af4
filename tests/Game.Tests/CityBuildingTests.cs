// The city's buildings as the start runs them in the city of player@example.com (CaoCao): they load on
// their cells, the farm's ripe crop is harvested, a crop is planted and grows, a building upgrades (sped
// up) and goes up a level, a closed field is built (its tip and confirm boxes hiding whole); and the rules these rest on.
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Being in the engine collection keeps these tests from overlapping the other engine tests.
/// </summary>
[Collection("engine")]
public class CityBuildingTests {
	/// <summary>
	/// Path prefix of the two-button menu that a tapped building opens; its crop, upgrade and speed
	/// buttons are reached through it.
	/// </summary>
	const string Crop = "CityCropTwoBtnUICtrl/panel/";

	/// <summary>
	/// Builds a building's scene node name: cb-, then the Bid, then the server Id. For example, Bid
	/// 3 with Id 12 gives cb-3-12. The commander index picks whose buildings are searched.
	/// </summary>
	static string Cb(Server server, int bid, int commander = 0) {
		return "cb-" + bid + "-" + Of(server, bid, commander).Id;
	}

	static Building Of(Server server, int bid, int commander = 0) {
		return server.State.Commanders[commander].Buildings.Find(b => b.Bid == bid);
	}

	[Fact]
	public void BuildingsStandOnTheirCellsAndTheRipeFarmHarvestsIntoTheResourcePanel() {
		using (Server server = GameRun.City()) {
			// Each of these Bids must have its node in the scene under its cb- name.
			foreach (int bid in new[] { 2, 3, 6, 9, 17, 20 }) {
				Assert.NotNull(Program.FindPath(Cb(server, bid)));
			}
			Assert.Contains("namePanelPrefab(Clone)/name = Lv1 Storehouse", Program.Screen());
			Assert.NotNull(Program.FindPath("pos/pos_17/Effcet_17"));
			Assert.NotNull(Program.FindPath("pos/pos_3/style.cb-3"));
			// The walker's place is saved before the farm tap, so the next assert shows that the
			// tap moved it.
			Vector3 walker = Program.FindPath("people 1(Clone)").transform.position;
			GameRun.Run("tap " + Cb(server, 3), "wait 1");
			Assert.NotEqual(walker, Program.FindPath("people 1(Clone)").transform.position);
			GameRun.Run("tap bubble 1(Clone)/maskPressedBtn", "wait 1");
			Assert.Equal("Old farmer", GameRun.Text("BubblePanelCtrl/panel/genName"));
			// The ripe crop's 300 food lands at once, 3000 + 300 = 3300 in the panel, and the
			// farm's CropState goes back to 0.
			Assert.Equal("3300", GameRun.Text("resourcePanelPrefab(Clone)/food"));
			Assert.Equal("Food +300", GameRun.Text("cropResTipPrefab(Clone)/flyText"));
			Assert.Equal(0, Of(server, 3).CropState);
		}
	}

	[Fact]
	public void PlantedCropGrowsAndItsHarvestAddsWood() {
		using (Server server = GameRun.City()) {
			// Bid 6's crop button opens the crop list. Item #2 is locked behind a level 3 lumber
			// mill, so item #1 is the one planted.
			GameRun.Run("tap " + Cb(server, 6), "wait 1", "tap " + Crop + "crop 4", "wait 1");
			Assert.Equal("Lumber Mill Lv3 needed", GameRun.Text("CropPanelCtrl(Clone)/panel/scroll/cropPropItemPrefab(Clone)#2/lowLevelText"));
			GameRun.Run("tap CropPanelCtrl(Clone)/panel/scroll/cropPropItemPrefab(Clone)#1/backgroudBtn", "wait 1");
			// Planting sets CropState 1 and the gold reads 4950. After wait 31 the state is 2,
			// ripe, and the tap that follows harvests it into wood.
			Assert.Equal(1, Of(server, 6).CropState);
			Assert.Equal("4950", GameRun.Text("resourcePanelPrefab(Clone)/gold"));
			GameRun.Run("wait 31");
			Assert.Equal(2, Of(server, 6).CropState);
			GameRun.Run("tap " + Cb(server, 6), "wait 1");
			Assert.Equal("3300", GameRun.Text("resourcePanelPrefab(Clone)/wood"));
		}
	}

	[Fact]
	public void AGrowingCropCountsDownOnItsSpeedUpButton() {
		using (Server server = GameRun.City()) {
			GameRun.Run("tap " + Cb(server, 6), "wait 1", "tap " + Crop + "crop 4", "wait 1",
				"tap CropPanelCtrl(Clone)/panel/scroll/cropPropItemPrefab(Clone)#1/backgroudBtn", "wait 1", "tap " + Cb(server, 6), "wait 1");
			// The crop 5 button shows a countdown in hours, minutes and seconds, and 00:00: means
			// under an hour is left.
			Assert.StartsWith("00:00:", GameRun.Text(Crop + "crop 5"));
		}
	}

	[Fact]
	public void UpgradeCountsDownInTheListASpeedUpShortensItAndTheLevelGoesUp() {
		using (Server server = GameRun.City()) {
			// Bid 2's upgrade panel names level 2. Pressing upgrade sets UState 2, the gold reads
			// 4900, and the build list's first row shows the House.
			GameRun.Run("tap " + Cb(server, 2), "wait 1", "tap " + Crop + "upgrade", "wait 1");
			Assert.Equal("Level 2", GameRun.Text("CityUpgradePanelCtrl/panel/nextLevel"));
			GameRun.Run("tap CityUpgradePanelCtrl/panel/upgradeBtn", "wait 1", "tap CityBuildListPanelCtrl(Clone)/bg");
			Assert.Equal(2, Of(server, 2).UState);
			Assert.Equal("House", GameRun.Text("CityBuildListPanelCtrl(Clone)/contentPanel/row 1/cityName"));
			Assert.Equal("4900", GameRun.Text("resourcePanelPrefab(Clone)/gold"));
			// Finish is kept so the speed-up can be checked: item #1 makes it 30 earlier on the
			// server, brings cash down to 98, and the game's own building record carries the same
			// new end.
			long finish = Of(server, 2).Finish;
			GameRun.Run("tap " + Cb(server, 2), "wait 1", "tap " + Crop + "speed", "wait 1", "tap SpeedUpPanelCtrl/panel/itemList/itemPrefab(Clone)#1/btn", "wait 1");
			Assert.Equal(finish - 30, Of(server, 2).Finish);
			Assert.Equal(98, server.State.Commanders[0].Cash);
			// The game shows the new end and the cash at once.
			Assert.Equal("98", GameRun.Text("resourcePanelPrefab(Clone)/cash"));
			Assert.Equal(finish - 30, CityManager.Instance.GetCityBuildingById(Of(server, 2).Id).FinishTime);
			// Item #2 costs more than the 98 cash left, so a confirm box offers the shop and no
			// cash is taken.
			GameRun.Run("tap " + Cb(server, 2), "wait 1", "tap " + Crop + "speed", "wait 1", "tap SpeedUpPanelCtrl/panel/itemList/itemPrefab(Clone)#2/btn");
			Assert.Equal("Not enough cash. Buy some in the shop?", GameRun.Text("ConfirmBoxCtrl/panel/message"));
			Assert.Equal(98, server.State.Commanders[0].Cash);
			// After the boxes close, wait 32 lets the shortened upgrade end. The building reaches
			// level 2 and an upgraded effect appears on its cell pos_2.
			GameRun.Run("tap ConfirmBoxCtrl/panel/noBtn", "tap SpeedUpPanelCtrl/panel/closeBtn", "tap CityBuildListPanelCtrl(Clone)/bg", "wait 32");
			Assert.Equal(2, Of(server, 2).Level);
			Assert.NotNull(Program.FindPath("pos/pos_2/upgradedEffectPrefab(Clone)"));
			// The row's countdown ends with the upgrade: the list reloads and the house leaves it.
			Assert.DoesNotContain("CityBuildListPanelCtrl(Clone)/contentPanel/row 1/cityName = House", Program.Screen());
		}
	}

	[Fact]
	public void ClosedFieldOpensForItsGoldAndOneTooDearShowsTheTip() {
		using (Server server = GameRun.City()) {
			// No confirm box is open at the start, so the null check after yes shows the box was
			// shown and then hidden.
			Assert.Null(Program.FindPath("ConfirmBoxCtrl/panel"));
			GameRun.Run("tap " + Cb(server, 20), "wait 1");
			// Field 20 needs 20000 gold, more than there is, so only a tip shows, and its OK
			// removes the tip panel.
			Assert.Equal("Opening this field needs 20000 gold.", GameRun.Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "wait 1");
			Assert.Null(Program.FindPath("TipBoxCtrl/panel"));
			// Field 17 is opened through the confirm box's yes. UState becomes 2 and the gold
			// reads 4500; after wait 11 the field is at level 1 and its Effcet_17 effect is gone.
			GameRun.Run("tap " + Cb(server, 17), "wait 1", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
			// The box hides whole: its message and buttons go with its panel.
			Assert.Null(Program.FindPath("ConfirmBoxCtrl/panel/message"));
			Assert.Equal(2, Of(server, 17).UState);
			Assert.Equal("4500", GameRun.Text("resourcePanelPrefab(Clone)/gold"));
			GameRun.Run("wait 11");
			Assert.Equal(1, Of(server, 17).Level);
			Assert.Null(Program.FindPath("pos/pos_17/Effcet_17"));
		}
	}

	[Fact]
	public void OneUpgradeAtATimeAndNoneAboveTheGovernmentsLevel() {
		using (Server server = GameRun.City()) {
			// The second upgrade, on Bid 6, is refused while Bid 2's is running: the tip says the
			// queue is full and Bid 6 keeps UState 1.
			GameRun.Run("tap " + Cb(server, 2), "wait 1", "tap " + Crop + "upgrade", "wait 1", "tap CityUpgradePanelCtrl/panel/upgradeBtn", "wait 1",
				"tap " + Cb(server, 6), "wait 1", "tap " + Crop + "upgrade", "wait 1", "tap CityUpgradePanelCtrl/panel/upgradeBtn", "wait 1");
			Assert.Equal("The upgrade queue is full.", GameRun.Text("TipBoxCtrl/panel/message"));
			Assert.Equal(1, Of(server, 6).UState);
		}
		// A second account signs in. Its commander is index 1 on the server, which is why the
		// commander argument is passed to Cb and Of.
		using (Server server = GameRun.Start("dranenex_id", "W100002", "dranenex_wsPassword", "secret2")) {
			// The test waits until that city's Bid 2 node exists and input is unlocked, so the
			// taps that follow reach it.
			Assert.True(Frames.Until(() => Program.FindPath(Cb(server, 2, 1)) != null && !UIManager.instance.IsInputLocked));
			GameRun.Run("tap " + Cb(server, 2, 1), "wait 1", "tap " + Crop + "upgrade", "wait 1");
			// This Bid 2 may not go above the government's level, so the panel shows the
			// requirement in red and the upgrade button is disabled.
			Assert.Equal("[#ff0000]Government Lv2 needed", GameRun.Text("CityUpgradePanelCtrl/panel/positionText"));
			Assert.False(Program.FindPath("CityUpgradePanelCtrl/panel/upgradeBtn").GetComponent<UIButton>().controlIsEnabled);
		}
	}
	[Fact]
	public void StorehouseShowsStoredAmountsAndItsUpgradeRaisesTheCapacity() {
		using (Server server = GameRun.City()) {
			// Storehouse rows are numbered #1, #2 and so on, and row 2 is Food.
			const string Item = "CityStorageManagerCtrl/panel/CityStorageMyTabCtrl/contentScrollList/itemPrefab(Clone)#";
			GameRun.Run("tap " + Cb(server, 9), "tap city Two Btns Panel(Clone)/panel/manage", "wait 1");
			Assert.Equal("Food", GameRun.Text(Item + "2/iconText"));
			// 3000 food is stored of a 5000 capacity. After the upgrade and wait 61, the same 3000
			// reads against 10000.
			Assert.Equal("3000 / 5000", GameRun.Text(Item + "2/holdBar"));
			GameRun.Run("tap CityStorageManagerCtrl/panel/exitButton", "wait 1", "tap " + Cb(server, 9), "tap city Two Btns Panel(Clone)/panel/upgrade", "wait 1",
				"tap CityUpgradePanelCtrl/panel/upgradeBtn", "wait 61", "tap " + Cb(server, 9), "tap city Two Btns Panel(Clone)/panel/manage", "wait 1");
			Assert.Equal("3000 / 10000", GameRun.Text(Item + "2/holdBar"));
			// The storehouse panel also lists its resources by group, and Farms is one of them.
			Assert.Contains("city_res_group-Farms/name = Farms", Program.Screen());
		}
	}
}
