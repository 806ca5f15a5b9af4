// The campaign jobs typed at the start's console against the server stand-in: the campaign task from the
// city, the chapters and gates of the map (normal and hard mode), the gate intro and the expedition setup.
using System;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class PVETests {
	/// <summary>
	/// Path prefix of the expedition panel, which holds the chosen general, the troop sliders, the
	/// total count and expBtn.
	/// </summary>
	const string Exp = "ExpPanelCtrl/panel/";

	/// <summary>
	/// Shorthand for GameRun.Text.
	/// </summary>
	static string Text(string path) {
		return GameRun.Text(path);
	}

	/// <summary>CaoCao's city, the campaign task (the next open gate) accepted: the map opens on that gate's intro.</summary>
	static Server TaskToMap() {
		// Starts in CaoCao's city. The campaign task button does not exist right away, so the
		// helper polls for it. The task names Sishui Pass, and OK loads level 3 with that gate's
		// intro already open, so callers begin with the intro showing.
		Server server = GameRun.City();
		Assert.True(Frames.Until(() => Program.FindPath("PVETaskBtnCtrl(Clone)/contentPanel/btn") != null));
		GameRun.Run("tap PVETaskBtnCtrl(Clone)/contentPanel/btn", "wait 1");
		Assert.Equal("[#000000]Take Sishui Pass!", Text("PVETaskCtrl/panel/taskText"));
		GameRun.Run("tap PVETaskCtrl/panel/okBtn");
		Assert.True(Frames.Until(() => Application.loadedLevel == 3 && Program.FindPath("GateIntroCtrl/panel/content") != null, 600));
		return server;
	}

	/// <summary>From the intro's OK to the expedition panel with the first general picked.</summary>
	static void Setup() {
		// The intro needs a background tap before its okeyBtn, and each tap is followed by a wait
		// for the next panel. The expedition panel opens with XiahouDun, the first general,
		// already picked.
		GameRun.Run("wait 3", "tap GateIntroCtrl/panel/bgBtn", "wait 3", "tap GateIntroCtrl/panel/okeyBtn", "wait 2");
		Assert.Equal("[#000000]XiahouDun", Text(Exp + "generalInfoCompCtrl/genName"));
	}

	[Fact]
	public void TaskOpensMapWithChaptersGatesScoresAndHardMode() {
		using (Server server = TaskToMap()) {
			// On the opening chapter only the first gate shows a name.
			Assert.Equal("Sishui Pass", Text("pos_all/pos_1/name-1"));
			Assert.Null(Program.FindPath("pos_all/pos_2/name-2"));
			Assert.Equal("Dong Zhuo", Text("PVEChapterCtrl/title"));
			// Cancel closes the intro without setting out, which leaves the map free for the
			// chapter list.
			GameRun.Run("wait 3", "tap GateIntroCtrl/panel/bgBtn", "wait 3", "tap GateIntroCtrl/panel/cancelBtn");
			// After picking chapter #1, pos_3 shows Xingyang with its progress bar at 6 / 8 =
			// 0.75.
			GameRun.Run("tap PVEChapterCtrl/scrollList/chapter(Clone)#1/btn", "wait 3");
			Assert.Equal("Xingyang", Text("pos_all/pos_3/name-3"));
			Assert.Equal(6 / 8f, Program.FindPath("pos_all/pos_3/ProgressBar-3/bar").GetComponent<UIProgressBar>().Value);
			Assert.Equal("[#D6F048]Chapter 2", Text("PVEChapterCtrl/scrollList/chapter(Clone)#2/btn"));
			// Hard mode sets the static PVEType to 1 and redraws the gates. Its first gate is Zhuo
			// County and shows no progress bar.
			GameRun.Run("tap PVEToolbarCtrl/panel/hardMode", "wait 3");
			Assert.Equal(1, PVEMapManager.PVEType);
			Assert.Equal("Zhuo County", Text("pos_all/pos_1/name-1"));
			Assert.Null(Program.FindPath("pos_all/pos_1/ProgressBar-1"));
			Assert.NotNull(Program.FindPath("PVEToolbarCtrl/panel/pveButton"));
		}
	}

	[Fact]
	public void ALaterGateIsWonWithTheSoldiersThatTheGeneralLeads() {
		using (Server server = TaskToMap()) {
			Setup();
			// Each slider is set to half of its troop for the first two troops before setting out.
			GameRun.Run("type " + Exp + "armyScroll/exp army(Clone)#1/slider 0.5", "type " + Exp + "armyScroll/exp army(Clone)#2/slider 0.5", "tap " + Exp + "expBtn");
			// Level 4 is the battle scene, and the test waits until its opening dialog can be
			// dismissed.
			Assert.True(Frames.Until(() => Application.loadedLevel == 4 && Program.FindPath("PVEDialogPanelCtrl/panel/yesBtn") != null, 600));
			// Orders are drawn from an own unit onto an enemy. The waits give each fight time to
			// finish before the next enemies are ordered against.
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "draw self-Spearmen > Rebels", "draw self-Archers > Rebel Archers", "wait 20");
			GameRun.Run("draw self-Spearmen > Reinforcements", "draw self-Archers > Reinforcements", "wait 25");
			Assert.Equal("Spoils of victory", Text("BattleReportV2Ctrl/panel/rewardTitle"));
			// The win is stored on the commander under the gate key "0-4".
			Assert.True(server.State.Commanders[0].Gates.ContainsKey("0-4"));
		}
	}

	[Fact]
	public void ExploreListsStagesAndSendsAnExpeditionToItsBattle() {
		using (Server server = GameRun.City()) {
			// The explore list opens from the city, not from the campaign map.
			GameRun.Run("tap PVE Explore(Clone)", "wait 1");
			Assert.Equal("Bandit Camp", Text("PVE Explore Panel(Clone)/panel/scrollList/open stage(Clone)#1/name"));
			GameRun.Run("tap PVE Explore Panel(Clone)/panel/scrollList/open stage(Clone)#1/background", "wait 2");
			GameRun.Run("type " + Exp + "armyScroll/exp army(Clone)#1/slider 0.5", "type " + Exp + "armyScroll/exp army(Clone)#2/slider 0.5", "tap " + Exp + "expBtn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 4 && Program.FindPath("PVEDialogPanelCtrl/panel/yesBtn") != null, 600));
			// The expedition comes from explore (expType 6), so the battle shows no goal panel.
			Assert.Equal(6, PVEBattleManager.expType);
			Assert.Null(Program.FindPath("PVEGoalPanelCtrl/conPanel"));
			// Nor any goal change (level action 12), whose tick would look for the hidden goal panel.
			Assert.Null(Program.FindPath("BehaviorCtrl/12(Clone)"));
			// Setting out spends action points: the commander has 14 left once the battle has
			// loaded.
			Assert.Equal(14, server.State.Commanders[0].ActPoint);
			// Stage 101 is level 1: its rebels are sized as the first gate's, and the seeded troops win.
			Assert.Equal(200, Program.FindPath("Rebels").GetComponent<PVEUnitCtrl>().health);
			// Gold is read before the battle so the reward can be checked as a difference: 100
			// more after the win.
			int gold = server.State.Commanders[0].Gold;
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "draw self-Spearmen > Rebels", "draw self-Archers > Rebel Archers", "wait 20");
			GameRun.Run("draw self-Spearmen > Reinforcements", "draw self-Archers > Reinforcements", "wait 20");
			Assert.Equal("Spoils of victory", Text("BattleReportV2Ctrl/panel/rewardTitle"));
			Assert.Equal(gold + 100, server.State.Commanders[0].Gold);
		}
	}

	[Fact]
	public void ASecondBattleInOneStartIsLoadedOnceByItsOwnManager() {
		using (Server server = GameRun.City()) {
			// Two battles in one start. The second must not find leftovers of the first.
			for (int battle = 1; battle <= 2; battle++) {
				GameRun.Run("tap PVE Explore(Clone)", "wait 1", "tap PVE Explore Panel(Clone)/panel/scrollList/open stage(Clone)#1/background", "wait 2");
				GameRun.Run("type " + Exp + "armyScroll/exp army(Clone)#1/slider 0.5", "type " + Exp + "armyScroll/exp army(Clone)#2/slider 0.5", "tap " + Exp + "expBtn");
				Assert.True(Frames.Until(() => Application.loadedLevel == 4 && Program.FindPath("PVEDialogPanelCtrl/panel/yesBtn") != null, 600));
				// There is exactly one self-Spearmen among the root objects. A second copy would
				// mean the battle's units were created twice.
				Assert.Single(Player.RootObjects, root => root.name == "self-Spearmen");
				// The level-load panel must be gone by the time the battle dialog is ready.
				Assert.Null(Program.FindPath("LevelLoadCtrl/panel"));
				// The archers throw in each battle (their arrow outlives the first battle's scene).
				GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "draw self-Archers > Rebel Archers", "wait 12");
				// The message names the round, so a failure shows whether it was the first battle
				// or the second.
				Assert.True(Program.FindPath("Rebel Archers").GetComponent<PVEUnitCtrl>().health < 30, "battle " + battle);
				// Retreats, confirms and goes back from the report. The test then waits for the
				// city W100001 and lets it settle before the next round.
				GameRun.Run("tap leaveWarBtn(Clone)", "tap ConfirmBoxCtrl/panel/yesBtn", "wait 4", "tap BattleReportV2Ctrl/panel/backBtn");
				GameRun.WaitForCity(server, "W100001");
				GameRun.Run("wait 3");
			}
		}
	}

	[Fact]
	public void SetupRefusesHurtGeneralAndTooFewActionPoints() {
		using (Server server = TaskToMap()) {
			Setup();
			// Generals[1] is too badly hurt, so setting out is refused with a tip box.
			GameRun.Run("tap " + Exp + "generalScroll/gen - " + server.State.Commanders[0].Generals[1].Id + " - 1/signSelect", "wait 1");
			GameRun.Run("type " + Exp + "armyScroll/exp army(Clone)#1/slider 0.5", "tap " + Exp + "expBtn");
			Assert.Equal("The general is too badly hurt to lead an army.", Text("TipBoxCtrl/panel/message"));
			GameRun.Run("tap TipBoxCtrl/panel/okBtn", "tap " + Exp + "generalScroll/gen - " + server.State.Commanders[0].Generals[0].Id + " - 0/signSelect", "wait 1");
			// A full slider moves the whole troop, which shows as 150/150.
			GameRun.Run("type " + Exp + "armyScroll/exp army(Clone)#1/slider 1");
			Assert.Equal("150/150", Text(Exp + "totalExpCount/rightContent"));
			// Action points are lowered directly in the server's state. The gate is then reopened
			// through the same intro steps, and setting out is refused with a tip.
			server.State.Commanders[0].ActPoint = 2;
			GameRun.Run("tap " + Exp + "closeBtn", "tap pos_all/pos_1/gateCityPrefab(Clone)", "wait 3", "tap GateIntroCtrl/panel/bgBtn", "wait 3");
			GameRun.Run("tap GateIntroCtrl/panel/okeyBtn", "wait 2", "type " + Exp + "armyScroll/exp army(Clone)#1/slider 0.5", "tap " + Exp + "expBtn");
			Assert.Equal("Not enough action points.", Text("TipBoxCtrl/panel/message"));
		}
	}
}

[Collection("engine")]
public class PVEBattleTests {
	static string Text(string path) {
		return GameRun.Text(path);
	}

	/// <summary>A new commander's first gate, sent from the map with the guide's half of each troop: the battle opens on its dialog.</summary>
	internal static Server FirstBattle() {
		// Start() with no account goes to registration. The test waits until the user name field
		// is filled, so that OK sends a name.
		Server server = GameRun.Start();
		Assert.True(Frames.Until(() => Program.FindPath("RegisterPanelCtrl/panel/okBtn") != null && !string.IsNullOrEmpty(Text("RegisterPanelCtrl/panel/userInputText"))));
		GameRun.Run("tap RegisterPanelCtrl/panel/okBtn");
		// After registering, the map loads. The test waits for input to unlock before tapping the
		// first gate.
		Assert.True(Frames.Until(() => Application.loadedLevel == 3 && Program.FindPath("pos_all/pos_1/gateCityPrefab(Clone)") != null && !UIManager.instance.IsInputLocked, 600));
		GameRun.Run("tap pos_all/pos_1/gateCityPrefab(Clone)", "wait 3", "tap GateIntroCtrl/panel/bgBtn", "wait 3", "tap GateIntroCtrl/panel/okeyBtn", "wait 2");
		// The sliders are left as they are, so the expedition sets out with the preset half of
		// each troop.
		GameRun.Run("tap ExpPanelCtrl/panel/expBtn");
		Assert.True(Frames.Until(() => Application.loadedLevel == 4 && Program.FindPath("PVEDialogPanelCtrl/panel/yesBtn") != null, 600));
		return server;
	}

	/// <summary>
	/// Finds a battle unit by its object path.
	/// </summary>
	static PVEUnitCtrl Unit(string name) {
		return Program.FindPath(name).GetComponent<PVEUnitCtrl>();
	}

	[Fact]
	public void BattleArmiesFightByOrdersAndLevelActionsSpawnAndFinish() {
		using (Server server = FirstBattle()) {
			Assert.Equal("Attacker: " + UserManager.Instance.playerInfo.Name, Text("BattleTitleCtrl/leftText"));
			Assert.Equal(100, Unit("self-Spearmen").health);
			// While the opening dialog shows, time is stopped. The battle starts running only
			// after yes.
			Assert.Equal(0f, Time.timeScale);
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn");
			Assert.Equal(PVEBattleManager.State.Running, ((PVEBattleManager)UnityEngine.Object.FindObjectOfType(typeof(PVEBattleManager))).state);
			PVEUnitCtrl rebels = Unit("Rebels");
			GameRun.Run("draw self-Spearmen > Rebels", "draw self-Archers > Rebel Archers", "wait 20");
			// The rebels are dead after the 20 second wait.
			Assert.True(rebels.Dead);
			// A fallen unit no longer hears the battle's state changes.
			Assert.DoesNotContain(((PVEBattleManager)UnityEngine.Object.FindObjectOfType(typeof(PVEBattleManager))).OnBattleChanged.GetInvocationList(), d => d.Target == rebels);
			Assert.True(Unit("self-Spearmen").health < 100);
			// Once the rebels fall, the second goal appears.
			Assert.Equal("2.Beat the reinforcements", Text("PVEGoalPanelCtrl/conPanel/title_1/goal(Clone)#2"));
			GameRun.Run("draw self-Spearmen > Reinforcements", "draw self-Archers > Reinforcements", "wait 20");
			Assert.Equal(PVEBattleManager.State.Finished, ((PVEBattleManager)UnityEngine.Object.FindObjectOfType(typeof(PVEBattleManager))).state);
			// The win is recorded on the last commander in the list.
			Assert.True(server.State.Commanders[server.State.Commanders.Count - 1].Gates.ContainsKey("0-1"));
		}
	}

	[Fact]
	public void WinShowsSpoilsAndStarsAndTheMapShowsTheGateWon() {
		using (Server server = FirstBattle()) {
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "draw self-Spearmen > Rebels", "draw self-Archers > Rebel Archers", "wait 20");
			GameRun.Run("draw self-Spearmen > Reinforcements", "draw self-Archers > Reinforcements", "wait 25");
			const string report = "BattleReportV2Ctrl/panel/";
			Assert.Equal("Spoils of victory", Text(report + "rewardTitle"));
			// Worked numbers: the report shows 100 in the first reward cell and 30 in the third.
			// The server holds 5 fame and 30 iron, along with at least one star for gate "0-1".
			Assert.Equal("100", Text(report + "normalRewardCells/cell_1/res icon(Clone)/count"));
			Assert.Equal("30", Text(report + "normalRewardCells/cell_3/res icon(Clone)/count"));
			Assert.Equal(5, server.State.Commanders[server.State.Commanders.Count - 1].Fame);
			Assert.Equal(30, server.State.Commanders[server.State.Commanders.Count - 1].Iron);
			Assert.True(server.State.Commanders[server.State.Commanders.Count - 1].Gates["0-1"].Stars > 0);
			Assert.True(Program.FindPath(report + "evaluateBar").GetComponent<UIProgressBar>().Value > 0f);
			GameRun.Run("tap " + report + "backBtn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 2 && Program.FindPath("PVETaskBtnCtrl(Clone)/contentPanel/btn") != null, 600));
			GameRun.Run("tap PVETaskBtnCtrl(Clone)/contentPanel/btn", "wait 1", "tap PVETaskCtrl/panel/okBtn");
			// Back in the city, the task now leads to a map whose first gate shows progress and
			// whose second gate, Guangzong, is named.
			Assert.True(Frames.Until(() => Application.loadedLevel == 3 && Program.FindPath("pos_all/pos_1/ProgressBar-1/bar") != null, 600));
			Assert.Equal("Guangzong", Text("pos_all/pos_2/name-2"));
		}
	}

	[Fact]
	public void FallenRebelsDropMedalsThatTheGeneralsGuardPicksUpForExperience() {
		using (Server server = FirstBattle()) {
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "draw self-Spearmen > Rebels", "draw self-Archers > Rebel Archers", "wait 12");
			// The medal's position is read before the guard is ordered onto it.
			Vector3 medal = Program.FindPath("star-1").transform.position;
			// FormattableString.Invariant writes the coordinates with '.' as the decimal point,
			// whatever the current culture.
			GameRun.Run(FormattableString.Invariant($"draw self-XiahouDun Guard > {medal.x} {medal.z}"), "wait 8");
			Assert.Null(Program.FindPath("star-1"));
			Assert.Equal("Military medals: +1", Text("fly pickup 0(Clone)/flyText").Trim());
			GameRun.Run("draw self-Spearmen > Reinforcements", "draw self-Archers > Reinforcements", "wait 20");
			// The picked medal shows as 1 in the fourth reward cell. It also gives the first
			// general 1 experience.
			Assert.Equal("1", Text("BattleReportV2Ctrl/panel/normalRewardCells/cell_4/res icon(Clone)/count"));
			Assert.Equal(1, server.State.Commanders[server.State.Commanders.Count - 1].Generals[0].Exp);
		}
	}

	[Fact]
	public void GeneralSkillBoostsEveryArmyOnce() {
		using (Server server = FirstBattle()) {
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "tap PVEGeneralSkillPanelCtrl/scrollList/skill_1(Clone)/btn");
			// The name panel shows the cast skill's name for a second.
			System.Collections.Generic.List<string> shown = Program.Screen();
			GameRun.Run("wait 2");
			PVEUnitCtrl spearmen = Program.FindPath("self-Spearmen").GetComponent<PVEUnitCtrl>();
			// The boost is half again the base attack, rounded: minAttack 10 would give Attack 15.
			Assert.Equal(Mathf.RoundToInt(spearmen.unitInfo.minAttack * 1.5f), spearmen.unitInfo.Attack);
			Assert.Equal("Attack +50%", Text("fly pickup 3(Clone)/flyText").Trim());
			// The skill button is disabled after one use.
			Assert.False(Program.FindPath("PVEGeneralSkillPanelCtrl/scrollList/skill_1(Clone)/btn").GetComponent<UIButton>().controlIsEnabled);
			Assert.Contains("SkillNameEffectPanel/panel/name_2 = Charge", shown);
			Assert.DoesNotContain("SkillNameEffectPanel/panel/name_1 = Volley", shown);
		}
	}

	[Fact]
	public void BattleTimeRunsOutAsALoss() {
		using (Server server = FirstBattle()) {
			// After 3 + 170 seconds the battle is still running. Twelve more seconds end it as a
			// loss, so the time limit falls in that window.
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "wait 170");
			Assert.Equal(PVEBattleManager.State.Running, ((PVEBattleManager)UnityEngine.Object.FindObjectOfType(typeof(PVEBattleManager))).state);
			GameRun.Run("wait 12");
			Assert.Null(Program.FindPath("PVEBattleTimeCtrl/panel"));
			Assert.Equal("Defeat: no spoils", Text("BattleReportV2Ctrl/panel/rewardTitle"));
		}
	}

	[Fact]
	public void RetreatAsksFirstAndTheGuideBattleLostLoadsTheLevelUpGuide() {
		using (Server server = FirstBattle()) {
			GameRun.Run("wait 3", "tap PVEDialogPanelCtrl/panel/yesBtn", "tap leaveWarBtn(Clone)");
			// Retreat asks first. Confirming ends the battle as a defeat and records no gate.
			Assert.Equal("Retreat from this battle? It counts as a loss.", Text("ConfirmBoxCtrl/panel/message"));
			GameRun.Run("tap ConfirmBoxCtrl/panel/yesBtn", "wait 4");
			Assert.Equal("Defeat: no spoils", Text("BattleReportV2Ctrl/panel/rewardTitle"));
			Assert.False(server.State.Commanders[server.State.Commanders.Count - 1].Gates.ContainsKey("0-1"));
			GameRun.Run("tap BattleReportV2Ctrl/panel/backBtn");
			// Going back from this lost first battle loads level 16, not the city.
			Assert.True(Frames.Until(() => Application.loadedLevel == 16));
		}
	}
}

[Collection("engine")]
public class PVERuleTests {
	[Fact]
	public void DamageFollowsCountBonusAndDefenceAndIsNeverBelowOne() {
		PVEBattle battle = new PVEBattle();
		// The attacker fights every defender below: 20 soldiers with 300 minimum attack, with an
		// attackRestrict entry naming prototype 5.
		PVEArmy spear = new PVEArmy { prototypeId = 1, count = 20, minAttack = 300, attackRestrict = "5-150" };
		Assert.Equal(100, battle.Attack(spear, new PVEArmy { prototypeId = 5, defence = 50 }));
		// Only the defender's prototype differs from the line above. Prototype 5 takes 100 and
		// prototype 1 takes 40, so the restriction entry alone makes that difference.
		Assert.Equal(40, battle.Attack(spear, new PVEArmy { prototypeId = 1, defence = 50 }));
		spear.count = 0;
		// With no soldiers left, the damage is held at the floor of 1 instead of 0.
		Assert.Equal(1, battle.Attack(spear, new PVEArmy { prototypeId = 1, defence = 50 }));
	}
}
