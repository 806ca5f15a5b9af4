// The PVP jobs typed at the start's console against the server stand-in: the PVP panel from the player
// panel's toolbar (the rank and the enemies on offer, the attack that the
// battle warnings then list and load), the PVP battle that a warning loads (scene 11) with its pickups, a second one in the same start, and the arena.
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in the same xUnit collection run one after another, so these tests don't run in parallel
/// with any other test class marked "engine".
/// </summary>
[Collection("engine")]
public class PVPTests {
	/// <summary>
	/// Path prefix for the PVP manager panel. It ends in a slash because child names are appended
	/// to it directly.
	/// </summary>
	const string Pvp = "PVPManagerPanelCtrl/panel/";
	/// <summary>
	/// Path prefix for the rows of the battle warning list. Rows are picked by the "#n" suffix on
	/// "warning(Clone)".
	/// </summary>
	const string Warnings = "BattleWarningPanelCtrl/panel/scroll/";

	[Fact]
	public void PvpPanelListsEnemiesAndAnAttackIsJoinedFromTheWarnings() {
		// The using block disposes the server when the test ends, including when an assertion
		// throws.
		using (Server server = GameRun.City()) {
			Commander cao = server.State.Commanders[0], sun = server.State.Commanders[1];
			GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 8(Clone)/btn", "wait 2");
			Assert.Equal("[#000000]CaoCao", GameRun.Text(Pvp + "rank row 1/playerName"));
			// Enemy rows are named "item- <city id> - <position>". SunQuan is at position 0 here,
			// MaTeng at 1 and LiuBei at 2.
			string row = Pvp + "curEnemyScroll/item- " + sun.CityId + " - 0/playerItemCompCtrl/";
			Assert.Equal("SunQuan", GameRun.Text(row + "nameText"));
			GameRun.Run("tap " + row + "selectToggle", "wait 1");
			// A refused detail (the city is gone) leaves no enemy selected; the next enemy is still picked.
			Commander ma = server.State.Commanders.Find(c => c.Name == "MaTeng"), liu = server.State.Commanders.Find(c => c.Name == "LiuBei");
			long maCity = ma.CityId;
			ma.CityId = 0;
			GameRun.Run("tap " + Pvp + "curEnemyScroll/item- " + maCity + " - 1/playerItemCompCtrl/selectToggle", "wait 1");
			// Restored right after the tap, so the LiuBei pick and the attack below run against
			// the real state.
			ma.CityId = maCity;
			GameRun.Run("tap " + Pvp + "curEnemyScroll/item- " + liu.CityId + " - 2/playerItemCompCtrl/selectToggle", "wait 1");
			Assert.Equal("LiuBei, level 3", GameRun.Text(Pvp + "msgPlayerNameAndLevelText"));
			// SunQuan's row is selected again so that the battle button attacks him and not
			// LiuBei.
			GameRun.Run("tap " + row + "selectToggle", "wait 1");
			Assert.Equal("[#000000]6", GameRun.Text(Pvp + "msgConsumeCompCtrl/labelText"));
			// The battle button opens the expedition panel. Its first army row's slider is typed
			// to 0.5 before expBtn is tapped.
			GameRun.Run("tap " + Pvp + "msgBattleBtn", "wait 2",
				"type ExpPanelCtrl/panel/armyScroll/exp army(Clone)#1/slider 0.5", "tap ExpPanelCtrl/panel/expBtn", "wait 2");
			Attack attack = cao.Attacks.Find(a => a.Enemy == "SunQuan");
			Assert.Equal(1, attack.Faction);
			Assert.Equal(2, sun.Attacks.Find(a => a.Bid == attack.Bid).Faction);
			// 14 is the 20 action points the city starts with (the player tests show "20 / 20"),
			// less the 6 shown in the consume label.
			Assert.Equal(14, cao.ActPoint);
			// The longer wait lets the new attack reach the warnings. It is the list's third row,
			// while row #1 is YuanShao's attack in the other tests.
			GameRun.Run("wait 4", "tap BattleWarningBtnPanelCtrl/panel/lookWarningBtn", "wait 1");
			Assert.Equal("[#ff0000]SunQuan", GameRun.Text(Warnings + "warning(Clone)#3/enemyName"));
			GameRun.Run("tap " + Warnings + "warning(Clone)#3/button", "wait 3");
			Assert.Equal(11, Application.loadedLevel);
			Assert.Equal(attack.Bid, BattleManager.battleId);
			// Enemy units in the battle are found by paths named "remote" plus their type.
			Assert.NotNull(Program.FindPath("remote Spearmen"));
		}
	}

	[Fact]
	public void BattleOrdersHitsDeathsAndTheReportBackToTheCity() {
		using (Server server = GameRun.City()) {
			Commander cao = server.State.Commanders[0];
			GameRun.Run("wait 3", "tap BattleWarningBtnPanelCtrl/panel/lookWarningBtn", "wait 1", "tap " + Warnings + "warning(Clone)#1/button", "wait 3");
			Assert.Equal(11, Application.loadedLevel);
			// The first troop count reads 0 while the battle runs and is above zero again after
			// the win.
			Assert.Equal(0, cao.Troops[0].Count);
			// "draw" sends the named own unit along a line toward the named enemy unit.
			GameRun.Run("draw self Archers > remote YuanShao Archers", "wait 8");
			// The attacks (812) that the battle sent are answered on its own channel: no report before the end.
			Assert.Null(Program.FindPath("BattleReportV2Ctrl/panel"));
			// The 25-second wait lets the spearmen finish both enemy units before the report is
			// read.
			GameRun.Run("draw self Spearmen > remote YuanShao Archers", "wait 25");
			Assert.Null(Program.FindPath("remote YuanShao Archers"));
			Assert.Null(Program.FindPath("remote YuanShao Spearmen"));
			Assert.Equal("Spoils of victory", GameRun.Text("BattleReportV2Ctrl/panel/rewardTitle"));
			// YuanShao attacked, CaoCao defended: each side with its losses as fought.
			Assert.Equal("YuanShao", GameRun.Text("BattleReportV2Ctrl/panel/attackTitle"));
			Assert.Equal("60", GameRun.Text("BattleReportV2Ctrl/panel/attackDamageCells/cell_1/res icon(Clone)/count"));
			Assert.Equal("CaoCao", GameRun.Text("BattleReportV2Ctrl/panel/defenseTitle"));
			Assert.Equal(1, cao.PvpWon);
			Assert.True(cao.Troops[0].Count > 0);
			// The attack is gone from CaoCao's list once the battle has been reported.
			Assert.DoesNotContain(cao.Attacks, a => a.Enemy == "YuanShao");
			GameRun.Run("tap BattleReportV2Ctrl/panel/backBtn", "wait 6");
			Assert.Equal(2, Application.loadedLevel);
		}
	}

	[Fact]
	public void ASecondBattleInOneStartHasItsArchersThrowToo() {
		using (Server server = GameRun.City()) {
			string row = Pvp + "curEnemyScroll/item- " + server.State.Commanders[1].CityId + " - 0/playerItemCompCtrl/";
			GameRun.Run("tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 8(Clone)/btn", "wait 2", "tap " + row + "selectToggle", "wait 1",
				"tap " + Pvp + "msgBattleBtn", "wait 2", "type ExpPanelCtrl/panel/armyScroll/exp army(Clone)#1/slider 0.5", "tap ExpPanelCtrl/panel/expBtn",
				"wait 6", "tap BattleWarningBtnPanelCtrl/panel/lookWarningBtn", "wait 1", "tap " + Warnings + "warning(Clone)#3/button", "wait 3");
			Assert.Equal(11, Application.loadedLevel);
			// The first battle is left to run 40 seconds until its report shows, and then closed
			// back to the city.
			GameRun.Run("wait 40", "tap BattleReportV2Ctrl/panel/backBtn", "wait 9");
			GameRun.Run("tap BattleWarningBtnPanelCtrl/panel/lookWarningBtn", "wait 1", "tap " + Warnings + "warning(Clone)#1/button", "wait 3",
				"draw self Archers > remote YuanShao Archers", "wait 8");
			// The enemy archers' health must have dropped within 8 seconds, so the second battle's
			// archers deal damage too.
			Assert.True(Program.FindPath("remote YuanShao Archers").GetComponent<PVPUnitCtrl>().health < 40);
		}
	}

	[Fact]
	public void ArenaSignUpOnceThenTheRoundWhenAllPlacesAreTaken() {
		using (Server server = GameRun.City()) {
			string bar = "tap PlayerPanelCtrl(Clone)/panel/toolBarScroll/toolbar 17(Clone)/btn", places = "ArenaManagerPanel/panel/applyParent/";
			// The toolbar 17 button is tapped twice, each time with a wait, before the right
			// button opens the sign-up places.
			GameRun.Run(bar, "wait 1", bar, "wait 1", "tap ArenaTwoBtnCtrl/panel/rightBtn", "wait 1");
			Assert.Equal(1, Program.FindPath(places + "30").GetComponent<UIStateToggleBtn>().StateNum);
			Assert.Equal(3, Program.FindPath(places + "29").GetComponent<UIStateToggleBtn>().StateNum);
			GameRun.Run("tap " + places + "30/btn", "wait 1");
			// Place paths and ArenaPlaces count from 0 and the message from 1: tapping "30" signs
			// CaoCao up in place 31, stored at index 30.
			Assert.Equal("Signed up in place 31.", GameRun.Text("TipBoxCtrl/panel/message"));
			Assert.Equal("CaoCao", server.State.ArenaPlaces[30]);
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap ArenaTwoBtnCtrl/panel/rightBtn", "wait 1", "tap " + places + "31/btn", "wait 1");
			Assert.Equal("You have signed up already.", GameRun.Text("TipBoxCtrl/panel/message"));
			server.State.ArenaPlaces[31] = "SunQuan";
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap ArenaTwoBtnCtrl/panel/rightBtn", "wait 1");
			Assert.Equal("SunQuan", GameRun.Text("ArenaManagerOther/panel/applyParent/31"));
			Assert.Equal("CaoCao", GameRun.Text("ArenaManagerOther/panel/applyParent/41"));
			Assert.Equal("Goldx5000", GameRun.Text("ArenaManagerOther/panel/reward 1/text"));
		}
	}

	[Fact]
	public void BattlePickupsAreEachTakenOnce() {
		using (Server server = GameRun.City()) {
			Commander cao = server.State.Commanders[0];
			int gold = cao.Gold;
			GameRun.Run("wait 3", "tap BattleWarningBtnPanelCtrl/panel/lookWarningBtn", "wait 1", "tap " + Warnings + "warning(Clone)#1/button", "wait 3");
			Assert.NotNull(Program.FindPath("chest(Clone)"));
			// The "draw" target here is a map point given as two coordinates. The spearmen walk
			// onto the chest at -12 0.
			GameRun.Run("draw self Spearmen > -12 0", "wait 4");
			Assert.Null(Program.FindPath("chest(Clone)"));
			Assert.Equal(gold + 500, cao.Gold);
			GameRun.Run("draw self Spearmen > -12 8", "wait 3");
			// Walking to -12 8 takes the defence pickup. It sets the spearmen's defence to 6
			// (compared to 3 decimal places).
			Assert.Equal(6f, Program.FindPath("self Spearmen").GetComponent<PVPUnitCtrl>().unitInfo.defence, 3);
			GameRun.Run("draw self Spearmen > -12 0", "wait 3");
			// Going back to -12 0 pays nothing more, since the chest is already taken.
			Assert.Equal(gold + 500, cao.Gold);
			Assert.Null(Program.FindPath("defence(Clone)"));
			Assert.NotNull(Program.FindPath("life(Clone)"));
		}
	}
}
