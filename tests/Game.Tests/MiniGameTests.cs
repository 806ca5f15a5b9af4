// The mini-games: the city's game hall opens the entrance, a picked game's scene loads and runs its
// clock down, the score that its own code counts goes to the server and the result panel shows it with
// the best and the rank; back in the city the hall counts down to the next play.
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("engine")]
public class MiniGameTests {
	readonly ITestOutputHelper output;
	public MiniGameTests(ITestOutputHelper output) { this.output = output; }

	[Theory]
	[InlineData("wood", 12)]
	[InlineData("stone", 14)]
	[InlineData("gold", 13)]
	public void Game(string game, int scene) {
		using (Server server = GameRun.City()) {
			string hall = "cb-13-" + server.State.Commanders[0].Buildings.Find(b => b.Bid == 13).Id;
			GameRun.Run("tap " + hall, "wait 1");
			foreach (string l in Program.Screen()) if (l.Contains("entrance")) output.WriteLine(l);
			GameRun.Run("tap game entrance(Clone)/littleGameEntrancepanel/" + game, "wait 4");
			output.WriteLine("level " + Application.loadedLevel);
			string explain = scene == 12 ? "WoodExplainPanelCtrl" : scene == 13 ? "GoldExplainPanelCtrl" : "StoneExplainPanelCtrl";
			GameRun.Run("tap " + explain + "/commandBtn", "wait 62");
			GameRun.Run("wait 3");
			foreach (string l in Program.Screen()) if (l.Contains("sGBattleReport")) output.WriteLine(l);
		}
	}
}
