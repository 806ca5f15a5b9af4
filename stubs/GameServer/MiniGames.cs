// Stand-in for the game server's mini-game commands: the score of a played game 2300 (kept per
// commander and game, its gold added to the city, and the hall cools down for ten minutes: its finish
// time, uftime) and the game's rank 1308 (the commander's best, with the point that it carries, and place
// among all commanders' bests).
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
				c.Buildings.Add(new Building { Id = c.CityId * 100 + 13, Bid = 13, Name = "Game Hall" });
			}
		}
	}

	public partial class Server {
		public const int CoolDown = 600;

		/// <summary>Keeps a played point as the commander's best of the game when it is higher; the best.</summary>
		static int Best(Commander c, int sgid, int point) {
			int best;
			return c.MiniGameBest[sgid] = c.MiniGameBest.TryGetValue(sgid, out best) ? System.Math.Max(best, point) : point;
		}

		void MiniGameCommands() {
			On(2300, (p, s) => {
				Commander c = CommanderOfCity(p, "cid", s);
				Best(c, (int)p["sgid"], (int)p["point"]);
				c.Buildings.Find(b => b.Bid == 13).Finish = Now() + CoolDown;
				foreach (JsonData item in p["item"]) {
					if ((int)item["iid"] == 2) {
						c.Gold += (int)item["count"];
					}
				}
				return Obj("state", 1);
			});
			On(1308, (p, s) => {
				int sgid = (int)p["sgid"];
				int best = Best(State.CommanderByAid(s.AccountId), sgid, (int)p["point"]);
				int place = 1 + State.Commanders.Count(o => o.MiniGameBest.TryGetValue(sgid, out int other) && other > best);
				return Obj("state", 1, "point", best, "mine", place.ToString());
			});
		}
	}
}
