// Stand-in for the game server's mini-game commands: the score of a played game 2300 (kept per
// commander and game, its gold added to the city, and the hall cools down for ten minutes: its finish
// time, uftime) and the game's rank 1308 (the commander's best and place among all commanders' bests).
// Each seeded city has the mini-game hall (building 13).
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public partial class Commander {
		/// <summary>The best point of each mini-game (sgid) that the commander played.</summary>
		public readonly Dictionary<int, int> MiniGameBest = new Dictionary<int, int>();
	}

	public partial class State {
		void SeedMiniGames() {
			foreach (Commander c in Commanders) {
				c.Buildings.Add(new Building { Id = NextId(), Bid = 13, Name = "Game Hall" });
			}
		}
	}

	public partial class Server {
		public const int CoolDown = 600;

		void MiniGameCommands() {
			On(2300, (p, s) => {
				Commander c = CommanderOfCity(p, "cid", s);
				int sgid = (int)p["sgid"];
				int point = (int)p["point"];
				int best;
				c.MiniGameBest[sgid] = c.MiniGameBest.TryGetValue(sgid, out best) ? System.Math.Max(best, point) : point;
				c.Buildings.Find(b => b.Bid == 13).Finish = Now() + CoolDown;
				foreach (JsonData item in p["item"]) {
					if ((int)item["iid"] == 2) {
						c.Gold += (int)item["count"];
					}
				}
				return Obj("state", 1);
			});
			On(1308, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				int sgid = (int)p["sgid"];
				int best;
				if (!c.MiniGameBest.TryGetValue(sgid, out best)) {
					return Obj("state", 1, "point", 0, "mine", "--");
				}
				int place = 1 + State.Commanders.Count(o => o.MiniGameBest.TryGetValue(sgid, out int other) && other > best);
				return Obj("state", 1, "point", best, "mine", place.ToString());
			});
		}
	}
}
