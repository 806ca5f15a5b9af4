// The mini-games: the city's game hall opens the entrance, a picked game's scene loads and runs its
// 60 seconds (in the gold game the army drawn over the field picks up gold, in the wood game a log drawn from the tower rolls into soldiers), the score that its own code counts goes to the server and the result panel shows it with
// the best and the rank; back in the city the hall counts down to the next play.
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MiniGameTests {
	[Theory]
	[InlineData("wood", 12, "WoodExplainPanelCtrl", 1)]
	[InlineData("gold", 13, "GoldExplainPanelCtrl", 2)]
	[InlineData("stone", 14, "StoneExplainPanelCtrl", 3)]
	public void GameRunsItsTimeReportsTheScoreAndTheHallCoolsDown(string game, int scene, string explain, int sgid) {
		using (Server server = GameRun.City()) {
			Commander caoCao = server.State.Commanders[0];
			string hall = "cb-13-" + caoCao.Buildings.Find(b => b.Bid == 13).Id;
			GameRun.Run("tap " + hall, "tap LittleGameEntrancePanel(Clone)/littleGameEntrancepanel/" + game, "wait 4");
			Assert.Equal(scene, Application.loadedLevel);
			GameRun.Run("tap " + explain + "/background/commandBtn", "wait 3");
			Assert.DoesNotContain(explain + "/background/commandBtn", Program.Screen());
			if (game == "gold") {
				// The army, drawn onto a fallen piece of gold, picks it up.
				int before = Program.FindPath("GameCtrl(Clone)").GetComponent<GoldScore>().currentScore;
				GameRun.Run("draw GameCtrl(Clone)/armyPrefab_103 > gold small(Clone)", "wait 5");
				Assert.True(Program.FindPath("GameCtrl(Clone)").GetComponent<GoldScore>().currentScore > before);
			}
			if (game == "wood") {
				// A log drawn from the tower's rail onto the field rolls into a soldier on its way: the only score of this game.
				GameRun.Run("wait 1");
				Component soldier = Object.FindObjectsOfType(typeof(DestroyArmy_4)).Concat(Object.FindObjectsOfType(typeof(DestroyArmy_5))).Cast<Component>()
					.First(x => x.transform.position.z > 5f);
				string x0 = soldier.transform.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture);
				GameRun.Run("draw " + Object.FindObjectOfType(typeof(ArmsCtrl)).name + " > " + x0 + " -3");
			}
			GameRun.Run("wait 58");
			Assert.Equal("1", GameRun.Text("sGBattleReport(Clone)/ranking"));
			// The score is what the game's own code counted, as the server keeps it and the report shows it.
			Assert.Equal(caoCao.MiniGameBest[sgid].ToString(), GameRun.Text("sGBattleReport(Clone)/highestScore"));
			Assert.Equal(game != "stone", caoCao.MiniGameBest[sgid] > 0);

			GameRun.Run("tap sGBattleReport(Clone)/commandBtn");
			Assert.True(Frames.Until(() => Application.loadedLevel == 2 && Program.FindPath(hall) != null && !UIManager.instance.IsInputLocked));
			GameRun.Run("tap " + hall, "wait 1");
			Assert.Null(Program.FindPath("LittleGameEntrancePanel(Clone)"));
			Assert.StartsWith("00:09:", GameRun.Text("LittleGameEntrancePanel1(Clone)/littleGameEntrancepanel/countDownText"));
		}
	}
}
