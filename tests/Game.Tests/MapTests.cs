// The world-map jobs that the city reaches, typed at the start's console against the server stand-in:
// the gov panel's slave tab, the garrison panel it opens, scouting and the battle reports.
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MapTests {
	/// <summary>
	/// Path prefix of the slave tab inside the gov panel. Every slave-tab lookup below starts from
	/// it, so a change to that panel's hierarchy needs changing only here.
	/// </summary>
	const string Slave = "GovManagerPanelCtrl/panel/SlaveTabPanelCtrl/";
	/// <summary>
	/// Path prefix of the garrison tab. In these tests it is reached only through a btnGarrison on
	/// the slave tab.
	/// </summary>
	const string Garrison = "GarrisonManagerPanelCtrl/panel/GarrisonTabPanelCtrl/";

	/// <summary>
	/// Shorthand for GameRun.Text, which keeps the long path assertions readable.
	/// </summary>
	static string Text(string path) {
		return GameRun.Text(path);
	}

	/// <summary>The gov panel's slave tab, opened by the player panel's Garrison button.</summary>
	static Server SlaveTab(Server server) {
		// Taps the player toolbar's first button and waits a second for the tab to come up. The
		// same server is handed back so that callers can write SlaveTab(GameRun.City()) inside a
		// using and still dispose it.
		GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 1(Clone)/btn", "wait 1");
		return server;
	}

	[Fact]
	public void SlaveTabShowsOwnCityAndSlaveCityWithGarrisonAndTribute() {
		// In the seeded city the tab opens on the player's own city, and its slave list fits on a
		// single page.
		using (Server server = SlaveTab(GameRun.City())) {
			Assert.Equal("[#000000]CaoCao", Text(Slave + "switchContentPoint/mine city(Clone)/lordName/rightContent"));
			Assert.NotNull(Program.FindPath(Slave + "switchContentPoint/mine city(Clone)/lordIconPic").GetComponent<SimpleSprite>().renderer.material.mainTexture);
			Assert.Equal("Page 1 / 1", Text(Slave + "slavePageShow"));
			// Tapping Commanders[1]'s item in the slave list swaps the view. The slave city view
			// replaces the own-city view instead of sitting beside it, which is why the next
			// lookup expects the own city to be gone.
			GameRun.Run("tap " + Slave + "slaveScrollList/item- " + server.State.Commanders[1].CityId + " - 1/btn", "wait 1");
			string city = Slave + "switchContentPoint/slave city(Clone)/";
			Assert.Null(Program.FindPath(Slave + "switchContentPoint/mine city(Clone)"));
			Assert.Equal("[#000000]SunQuan", Text(city + "lordName/rightContent"));
			Assert.Equal("[#000000]XuChu", Text(city + "cityGarrisonSlaveArmyCompCtrl/leadGeneral/rightContent"));
			Assert.Equal("[#000000]40", Text(city + "cityGarrisonSlaveArmyCompCtrl/army 1/labelText"));
			Assert.Equal("[#000000]500", Text(city + "cityGarrisonSlaveResCompCtrl/gold/taxToday"));
		}
	}

	[Fact]
	public void GarrisonSetsGeneralAndTroopsThenRecallsThem() {
		using (Server server = SlaveTab(GameRun.City())) {
			Commander cao = server.State.Commanders[0];
			// Opens the garrison tab from the own city and selects the first general.
			GameRun.Run("tap " + Slave + "switchContentPoint/mine city(Clone)/btnGarrison", "wait 1",
				"tap " + Garrison + "gensScrollList/gen - " + cao.Generals[0].Id + " - 0/signSelect", "wait 2");
			// Worked numbers: archers start at 100. The 0.5 slider puts 50 in the garrison and
			// leaves 50 in the city. Withdrawing brings the count back to 100.
			Troop archers = cao.Troops[1];
			Assert.Equal("[#000000]150", Text(Garrison + "defSetupDefenceCountText/rightContent"));
			GameRun.Run("type " + Garrison + "armyScrollList/garrisonArmy(Clone)-" + archers.Caid + "/slider 0.5");
			// The title shows the chosen armies against the tab's limit: one army out of four.
			Assert.Equal("Armies: 1 / 4", Text(Garrison + "armyTitle"));
			// Submitting writes the general and troops into the server's state. The slave tab then
			// shows the own city in its garrisoned variant, with the garrisoned count.
			GameRun.Run("tap " + Garrison + "btnSubmit", "wait 2");
			Assert.Equal(cao.Generals[0], cao.Garrison.General);
			Assert.Equal(50, cao.Garrison.Troops[archers]);
			Assert.Equal(50, archers.Count);
			Assert.Equal("[#000000]50", Text(Slave + "switchContentPoint/mine city garrisoned(Clone)/cityGarrisonSlaveArmyCompCtrl/army 1/labelText"));
			// Withdraw asks for confirmation first. Only after yes is the garrison cleared, the
			// archers returned and the plain own-city view shown again.
			GameRun.Run("tap " + Slave + "switchContentPoint/mine city garrisoned(Clone)/btnGarrison", "wait 1", "tap " + Garrison + "btnWithdraw",
				"tap ConfirmBoxCtrl/panel/yesBtn", "wait 2");
			Assert.Null(cao.Garrison);
			Assert.Equal(100, archers.Count);
			Assert.NotNull(Program.FindPath(Slave + "switchContentPoint/mine city(Clone)"));
		}
	}

	[Fact]
	public void ScoutFromHeldCityPaysJadeShowsResultAndOffersShopWhenShort() {
		// Signs in as the second seeded account and waits for its city. sun is Commanders[1], and
		// the tab shows its own city in the held form, with CaoCao in red as lord.
		using (Server server = GameRun.Start("dranenex_id", "W100002", "dranenex_wsPassword", "secret2")) {
			GameRun.WaitForCity(server, "W100002");
			Commander sun = server.State.Commanders[1];
			SlaveTab(server);
			Assert.Equal("[#ff0000]CaoCao", Text(Slave + "switchContentPoint/mine city held(Clone)/lordName/rightContent"));
			// Scout options are addressed by their position after the '#', so option 1 is the
			// first row and option 3 the third.
			string option = "tap ScoutSelectPanelCtrl/panel/scroll/scout option(Clone)#";
			// Scouting with option 1 and confirming leaves sun at 90 cash. It adds a scout record
			// aimed at Commanders[0] and opens the detail panel on CaoCao's city.
			GameRun.Run("tap " + Slave + "switchContentPoint/mine city held(Clone)/btnScout", "wait 1", option + "1/backgroundBtn", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 2");
			Assert.Equal("City: CaoCao", Text("ScoutDetailPanelCtrl/panel/cityOwnerName"));
			Assert.Equal("5000", Text("ScoutDetailPanelCtrl/panel/resource 1/iconAndContentCompCtrl/labelText"));
			Assert.Equal(90, sun.Cash);
			Assert.Equal(server.State.Commanders[0], sun.Scouts[0].Target);
			GameRun.Run("tap ScoutDetailPanelCtrl/panel/closeBtn", "tap " + Slave + "switchContentPoint/mine city held(Clone)/btnScout", "wait 1");
			// The select panel reads the cash from the same state, so it shows 90 after the first
			// scout.
			Assert.Equal("90", Text("ScoutSelectPanelCtrl/panel/nowCashGroup/rightContent"));
			// Option 3 costs more than the 90 cash left, so a "Not enough cash" box appears. The
			// cash is unchanged, so the refused scout charges nothing.
			GameRun.Run(option + "3/backgroundBtn", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 1");
			Assert.StartsWith("Not enough cash", Text("ConfirmBoxCtrl/panel/message"));
			Assert.Equal(90, sun.Cash);
		}
	}

	[Fact]
	public void BattleWarningListsAttacksAndEntryLoadsTheBattleScene() {
		using (Server server = GameRun.City()) {
			Attack underway = server.State.Commanders[0].Attacks[0];
			// The warning button appears only after the city has loaded the commander's attacks,
			// so the test polls for it instead of tapping at once.
			Assert.True(Frames.Until(() => Program.FindPath("BattleWarningBtnPanelCtrl/panel/lookWarningBtn") != null));
			GameRun.Run("tap BattleWarningBtnPanelCtrl/panel/lookWarningBtn", "wait 1");
			string row = "BattleWarningPanelCtrl/panel/scroll/warning(Clone)#";
			Assert.Equal("[#ff0000]YuanShao", Text(row + "1/enemyName"));
			Assert.Equal("[#ff0000]DongZhuo", Text(row + "2/enemyName"));
			// Only the first row can be entered; the second row's button is disabled.
			Assert.False(Program.FindPath(row + "2/button").GetComponent<UIButton>().controlIsEnabled);
			GameRun.Run("tap " + row + "1/button", "wait 1");
			// Entering a row fills BattleManager's static fields from the attack: the battle id
			// and the server's URL. The level loaded is the one Util maps from the attack's scene
			// id.
			Assert.Equal(underway.Bid, BattleManager.battleId);
			Assert.Equal(server.Url, BattleManager.battleSvrAddr);
			Assert.Equal(Util.GetPVP_WAR_INDEXByIndex(underway.SceneId), Application.loadedLevel);
		}
	}

	[Fact]
	public void ReportHistoryOpensFromToolbarAndBackClosesIt() {
		using (Server server = GameRun.City()) {
			// Toolbar button 3 opens the report history. Back removes the panel outright instead
			// of hiding it.
			GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 3(Clone)/btn", "wait 1");
			Assert.NotNull(Program.FindPath("ReportHistoryPanelCtrl/panel/backBtn"));
			GameRun.Run("tap ReportHistoryPanelCtrl/panel/backBtn", "wait 1");
			Assert.Null(Program.FindPath("ReportHistoryPanelCtrl/panel"));
		}
	}

	[Fact]
	public void SlaveTabPagesFiveCitiesAPage() {
		using (Server server = GameRun.City()) {
			Commander cao = server.State.Commanders[0];
			for (int i = 0; i < 5; i++) {
				// Five new commanders get cao as lord. With Commanders[1]'s city already listed,
				// the list holds six cities, which at five a page makes two pages.
				server.State.AddCommander("ACC-WS-X" + i, 1, "Vassal" + i, 1).Lord = cao;
			}
			SlaveTab(server);
			Assert.Equal("Page 1 / 2", Text(Slave + "slavePageShow"));
			// On the first page the left arrow is disabled; after paging right, the right arrow is
			// disabled on the last page.
			Assert.False(Program.FindPath(Slave + "pageLeftArrowBtn").GetComponent<UIButton>().controlIsEnabled);
			GameRun.Run("tap " + Slave + "pageRightArrowBtn", "wait 1");
			Assert.Equal("Page 2 / 2", Text(Slave + "slavePageShow"));
			// Vassal3's item is the first one on page 2.
			Assert.Equal("[#000000]Vassal3", Text(Slave + "slaveScrollList/item- " + server.State.Commanders.Find(c => c.Name == "Vassal3").CityId + " - 0/cityName"));
			Assert.Equal("Vassal 5", Text(Slave + "slaveScrollList/item- " + server.State.Commanders.Find(c => c.Name == "Vassal3").CityId + " - 0/captureState"));
			Assert.False(Program.FindPath(Slave + "pageRightArrowBtn").GetComponent<UIButton>().controlIsEnabled);
		}
	}

	[Fact]
	public void GarrisonWithGeneralOfAnotherCityIsRefused() {
		using (Server server = SlaveTab(GameRun.City())) {
			Commander cao = server.State.Commanders[0];
			// Picks Generals[1], a general of another city, moves half of Troops[0] and submits.
			GameRun.Run("tap " + Slave + "switchContentPoint/mine city(Clone)/btnGarrison", "wait 1",
				"tap " + Garrison + "gensScrollList/gen - " + cao.Generals[1].Id + " - 1/signSelect", "wait 1",
				"type " + Garrison + "armyScrollList/garrisonArmy(Clone)-" + cao.Troops[0].Caid + "/slider 0.5", "tap " + Garrison + "btnSubmit", "wait 1");
			// The refusal changes nothing. There is no garrison, Troops[0] keeps all 200 and the
			// garrison tab stays open for another choice.
			Assert.Null(cao.Garrison);
			Assert.Equal(200, cao.Troops[0].Count);
			Assert.NotNull(Program.FindPath(Garrison + "btnSubmit"));
		}
	}

	[Fact]
	public void WarningButtonHidesWhenTheAttacksAreOver() {
		using (Server server = GameRun.City()) {
			Assert.True(Frames.Until(() => Program.FindPath("BattleWarningBtnPanelCtrl/panel/lookWarningBtn") != null));
			// Emptying the attacks on the server side must make the city hide the warning button
			// again. The second argument lets the wait run longer than the earlier one.
			server.State.Commanders[0].Attacks.Clear();
			Assert.True(Frames.Until(() => Program.FindPath("BattleWarningBtnPanelCtrl/panel/lookWarningBtn") == null, 600));
		}
	}
}
