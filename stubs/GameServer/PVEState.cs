// Stand-in for the game server's campaign state: the chapters and gates it serves, each commander's
// progress per gate and mode (stars, score), action points, troops and generals, and the battles
// under way (a battle holds the armies sent to it until the result comes back).
using System.Collections.Generic;

namespace GameServerStandIn {
	public class PVEGateInfo {
		public int Id;
		public int Chapter;
		public int Section;
		public string Name;
		public string Story;
		/// <summary>A gate's level is its id; an explore stage's (chapter 0, ids from 101) counts from 1, as 906 lists it.</summary>
		public int Level { get { return Chapter == 0 ? Id - 100 : Id; } }
	}

	public class GateProgress {
		public int Stars;
		public int Score;
	}

	public class Troop {
		public long Caid;
		public int Proto;
		public string Name;
		public int Count;
	}

	public class General {
		public long Id;
		public string Name;
		public int Level;
		public int Hp;
		public int HpMax = 100;
		public int Uplimit;
		/// <summary>The experience that the military medals picked up in battles brought (903).</summary>
		public int Exp;
	}

	public class PVEBattleState {
		public long Bid;
		public PVEGateInfo Gate;
		public int Hard;
		public int Mode;
		public General General;
		public readonly Dictionary<long, int> Sent = new Dictionary<long, int>();
		public bool Done;
	}

	public partial class Commander {
		/// <summary>Progress per "mode-gate" ("0-1" is gate 1 in normal mode).</summary>
		public readonly Dictionary<string, GateProgress> Gates = new Dictionary<string, GateProgress>();
		public int ActPoint = 20;
		public int Iron;
		public readonly List<Troop> Troops = new List<Troop>();
		public readonly List<General> Generals = new List<General>();
	}

	public partial class State {
		public readonly List<PVEGateInfo> PVEGates = new List<PVEGateInfo>();
		public readonly Dictionary<long, PVEBattleState> Battles = new Dictionary<long, PVEBattleState>();

		/// <summary>Two chapters of three gates and two explore stages (chapter 0); every commander gets troops and two generals (one hurt); CaoCao has won chapter 1.</summary>
		void PVESeed() {
			string[] names = { "Zhuo County", "Guangzong", "Xingyang", "Sishui Pass", "Hulao Pass", "Luoyang" };
			for (int i = 0; i < names.Length; i++) {
				PVEGates.Add(new PVEGateInfo { Id = i + 1, Chapter = i / 3 + 1, Section = i % 3 + 1, Name = names[i],
					Story = "The road to " + names[i] + ".$Take " + names[i] + "!" });
			}
			PVEGates.Add(new PVEGateInfo { Id = 101, Name = "Bandit Camp", Story = "Bandits camp in the hills." });
			PVEGates.Add(new PVEGateInfo { Id = 102, Name = "Pirate Cove", Story = "Pirates hide in the cove." });
			foreach (Commander c in Commanders) {
				PVESeed(c);
				for (int i = 0; i < c.Won; i++) {
					c.Gates["0-" + (i + 1)] = new GateProgress { Stars = 3, Score = 30 + 20 * i };
				}
			}
		}

		public void PVESeed(Commander c) {
			if (c.Troops.Count > 0) {
				return;
			}
			c.Troops.Add(new Troop { Caid = NextId(), Proto = 1, Name = "Spearmen", Count = 200 });
			c.Troops.Add(new Troop { Caid = NextId(), Proto = 5, Name = "Archers", Count = 100 });
			c.Generals.Add(new General { Id = NextId(), Name = "XiahouDun", Level = 3, Hp = 100, Uplimit = 150 });
			c.Generals.Add(new General { Id = NextId(), Name = "XuChu", Level = 2, Hp = 50, Uplimit = 100 });
		}
	}
}
