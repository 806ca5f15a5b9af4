// Stand-in for the game server's arena: 32 places, 30 of them taken by seeded entrants; the arena's
// state 3601 (switch 1 while places are free: each place's state, 1 free or 3 taken, and the player's
// own place; switch 2 once all are taken: the round, a bracket of 63 nodes, the champion first, each
// pair won by the side with more troops, and four rewards), signing up 3602 (one place per commander,
// a taken place refused), and the rules 3603.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class State {
		/// <summary>The arena's entrants by place (0 to 31): a commander's name, or null while free.</summary>
		public readonly string[] ArenaPlaces = new string[32];
		public readonly Dictionary<string, int> ArenaStrength = new Dictionary<string, int>();

		void SeedArena() {
			string[] names = { "YuanShao", "DongZhuo", "LuBu", "ZhangJiao", "GongsunZan", "LiuBiao", "MaChao", "ZhangLu" };
			for (int i = 0; i < 30; i++) {
				ArenaPlaces[i] = names[i % 8] + (i / 8 + 1);
				ArenaStrength[ArenaPlaces[i]] = 40 + i * 13 % 200;
			}
		}
	}

	public partial class Server {
		void ArenaCommands() {
			On(3601, (p, s) => {
				Commander me = Me(s);
				string[] places = State.ArenaPlaces;
				if (Array.IndexOf(places, null) >= 0) {
					JsonData array = new JsonData();
					for (int i = 0; i < 32; i++) {
						array[(i + 1).ToString()] = places[i] == null ? 1 : 3;
					}
					return Obj("state", 1, "switch", 1, "array", array, "self", Array.IndexOf(places, me.Name) + 1);
				}
				string[] nodes = new string[63];
				Array.Copy(places, 0, nodes, 31, 32);
				for (int n = 30; n >= 0; n--) {
					nodes[n] = Strength(nodes[2 * n + 1]) >= Strength(nodes[2 * n + 2]) ? nodes[2 * n + 1] : nodes[2 * n + 2];
				}
				List<JsonData> bracket = new List<JsonData>();
				for (int n = 0; n < 63; n++) {
					Commander c = State.Commanders.Find(x => x.Name == nodes[n]);
					bracket.Add(Obj("name", nodes[n], "avatar", c == null ? 0 : c.Avatar, "ranking", n + 1));
				}
				List<JsonData> rewards = new List<JsonData>();
				foreach (object[] r in new[] { new object[] { "Gold", 10, 5000 }, new object[] { "Food", 33, 3000 }, new object[] { "Wood", 34, 3000 }, new object[] { "Cash", 11, 100 } }) {
					rewards.Add(Obj("name", r[0], "display", r[1], "count", r[2], "itemid", 0));
				}
				return Obj("state", 1, "switch", 2, "array", Arr(bracket), "data", Arr(rewards));
			});
			On(3602, (p, s) => {
				Commander me = Me(s);
				int id = (int)p["id"];
				if (Array.IndexOf(State.ArenaPlaces, me.Name) >= 0) {
					return Obj("state", -1, "msg", "You have signed up already.");
				}
				if (id < 1 || id > 32 || State.ArenaPlaces[id - 1] != null) {
					return Obj("state", -1, "msg", "This place is taken.");
				}
				State.ArenaPlaces[id - 1] = me.Name;
				return Obj("state", 1, "msg", "Signed up in place " + id + ".");
			});
			On(3603, (p, s) => Obj("state", 1, "msg", "Sign up in a free place. When all 32 places are taken the round is fought: each pair's stronger army goes on, until one champion is left."));
		}

		/// <summary>An entrant's strength: a commander's troops, else the seeded number.</summary>
		int Strength(string name) {
			Commander c = State.Commanders.Find(x => x.Name == name);
			int sum = 0;
			if (c != null) {
				c.Troops.ForEach(t => sum += t.Count);
				return sum;
			}
			return State.ArenaStrength[name];
		}
	}
}
