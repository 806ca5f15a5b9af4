// Stand-in for the game server's wall commands. They share the barracks' command ids and are told apart
// by the wall building the request names (cbid) or, for a cancel, by sid 2: the wall's defences with
// their costs and counts 400, the production queue 401 (an order whose time is up is counted), producing
// 402 (paid in gold and wood, taking wall space; refused for a count of zero, too few resources, a busy
// queue (-1) or too little wall space (-2)) and cancelling an order 1401 (refunded). The seed gives each
// seeded city a wall (12) of level 1, whose improvement is technology 4.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public partial class Commander {
		public readonly Dictionary<int, int> Defences = new Dictionary<int, int>();
		public readonly List<TrainingOrder> WallQueue = new List<TrainingOrder>();
	}

	public partial class State {
		public const int WallSpacePerLevel = 50;

		public static readonly TroopKind[] DefenceKinds = {
			new TroopKind { Aid = 101, Name = "Arrow Tower", Wood = 30, Gold = 20, Pop = 1, Level = 1, Attack = 12, Defence = 10, Range = 6 },
			new TroopKind { Aid = 102, Name = "Rolling Logs", Wood = 60, Gold = 10, Pop = 2, Level = 1, Attack = 20, Defence = 4, Range = 2 },
			new TroopKind { Aid = 103, Name = "Stone Thrower", Wood = 80, Gold = 60, Pop = 3, Level = 2, Attack = 30, Defence = 6, Range = 8 },
		};

		void SeedWall() {
			foreach (Commander c in Commanders) {
				c.Buildings.Add(new Building { Id = NextId(), Bid = 12, Name = "Wall" });
			}
		}

		/// <summary>Counts the wall's orders whose time is up into its defences.</summary>
		public static void SettleWall(Commander c, long now) {
			foreach (TrainingOrder order in c.WallQueue.Where(o => o.Finish <= now).ToList()) {
				c.Defences[order.Kind.Aid] = c.Defences.GetValueOrDefault(order.Kind.Aid) + order.Count;
				c.WallQueue.Remove(order);
			}
		}

		/// <summary>The wall's space (50 a level) less what its defences and its queue take.</summary>
		public static int FreeWallSpace(Commander c, Building wall) {
			return wall.Level * WallSpacePerLevel - DefenceKinds.Sum(k => k.Pop * c.Defences.GetValueOrDefault(k.Aid))
				- c.WallQueue.Sum(o => o.Kind.Pop * o.Count);
		}
	}

	public partial class Server {
		void WallCommands() {
			ForWall(400, (p, s, c, wall) => {
				State.SettleWall(c, Now());
				int free = State.FreeWallSpace(c, wall);
				List<JsonData> list = new List<JsonData>();
				foreach (TroopKind k in State.DefenceKinds) {
					list.Add(Obj("pid", k.Aid, "aid", k.Aid, "name", k.Name, "descr", k.Name + " on the city wall.", "type", 2, "level", k.Level,
						"cosfood", 0, "coswood", k.Wood, "cosgold", k.Gold, "cospop", k.Pop, "distime", State.TrainMs, "minAttack", k.Attack,
						"maxAttack", k.Attack, "defence", k.Defence, "attrange", k.Range, "count", c.Defences.GetValueOrDefault(k.Aid),
						"surcount", free, "addition", 0.0, "reqbui", Arr(new[] { Obj("rpid", 12, "rpname", "Wall", "rpl", k.Level) })));
				}
				return Obj("state", 1, "buildid", wall.Id, "surcount", free, "slacity", Arr(list));
			});
			ForWall(401, (p, s, c, wall) => {
				State.SettleWall(c, Now());
				List<JsonData> list = new List<JsonData>();
				foreach (TrainingOrder o in c.WallQueue) {
					list.Add(Obj("id", o.Id, "cbid", wall.Id, "pid", o.Kind.Aid, "aid", o.Kind.Aid, "name", o.Kind.Name, "count", o.Count,
						"tftime", o.Finish, "acceffect", 0));
				}
				return Obj("state", 1, "portid", wall.Id, "data", Arr(list));
			});
			ForWall(402, (p, s, c, wall) => {
				TroopKind k = State.DefenceKinds.FirstOrDefault(t => t.Aid == (int)p["aid"]);
				int count = (int)p["count"];
				State.SettleWall(c, Now());
				if (k == null || count <= 0) {
					return Obj("state", -1, "msg", "Choose how many defences to produce.");
				}
				if (c.WallQueue.Count > 0) {
					return Obj("state", -1, "msg", "The wall is still producing its last order.");
				}
				if (c.Wood < k.Wood * count || c.Gold < k.Gold * count) {
					return Obj("state", -1, "msg", "Not enough resources to produce " + count + " " + k.Name + ".");
				}
				if (State.FreeWallSpace(c, wall) < k.Pop * count) {
					return Obj("state", -2, "msg", "Not enough space on the wall.");
				}
				c.Wood -= k.Wood * count;
				c.Gold -= k.Gold * count;
				c.WallQueue.Add(new TrainingOrder { Id = State.NextId(), Kind = k, Count = count, Finish = Now() + (State.TrainMs * count + 999) / 1000 });
				return Obj("state", 1, "portid", p["portid"], "msg", "Producing " + count + " " + k.Name + ".");
			});
			ForWall(1401, (p, s, c, wall) => {
				TrainingOrder order = c.WallQueue.Find(o => o.Id == Convert.ToInt64(p["id"].ToString()));
				if (order == null) {
					return Obj("state", -1, "sid", p["sid"], "msg", "No such order.");
				}
				c.WallQueue.Remove(order);
				c.Wood += order.Kind.Wood * order.Count;
				c.Gold += order.Kind.Gold * order.Count;
				return Obj("state", 1, "sid", p["sid"]);
			});
		}

		/// <summary>
		/// Answers a request for the wall (its cbid names the wall; a cancel with sid 2) with the wall's
		/// handler, and hands any other to the handler registered before for the same command.
		/// </summary>
		void ForWall(int cmd, Func<JsonData, Session, Commander, Building, JsonData> handler) {
			Func<JsonData, Session, JsonData> other;
			commands.TryGetValue(cmd, out other);
			On(cmd, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				Building wall = c.Buildings.Find(b => b.Bid == 12);
				bool forWall = wall != null && (p.ContainsKey("cbid") ? Convert.ToInt64(p["cbid"].ToString()) == wall.Id : p.ContainsKey("sid") && (int)p["sid"] == 2);
				return forWall || other == null ? handler(p, s, c, wall) : other(p, s);
			});
		}
	}
}
