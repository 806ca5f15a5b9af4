// Stand-in for the game server's barracks commands: the troop kinds with their costs and counts 400,
// the training queue 401 (orders whose time is up are counted into the troops), training 402 (paid
// from the city's resources; a count of zero, too few resources or a full queue is refused), the
// wounded 408 and their treatment 409 (paid in gold), and cancelling an order 1401 (refunded).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public class TroopKind {
		public int Aid;
		public string Name;
		public int Food;
		public int Wood;
		public int Gold;
		public int Pop;
		public int Level;
		public int Attack;
		public int Defence;
		public int Range;
		public int Speed;
		public int Heal;
	}

	public class TrainingOrder {
		public long Id;
		public TroopKind Kind;
		public int Count;
		public long Finish;
	}

	public partial class Commander {
		public readonly Dictionary<int, int> Wounded = new Dictionary<int, int>();
		public readonly List<TrainingOrder> Training = new List<TrainingOrder>();
		public int PopulationCap = 1000;
	}

	public partial class State {
		/// <summary>Milliseconds a troop takes to train.</summary>
		public const int TrainMs = 200;
		public const int QueueCap = 2;

		public static readonly TroopKind[] TroopKinds = {
			new TroopKind { Aid = 1, Name = "Spearmen", Food = 20, Wood = 10, Gold = 5, Pop = 1, Level = 1, Attack = 8, Defence = 6, Range = 1, Speed = 3, Heal = 4 },
			new TroopKind { Aid = 5, Name = "Archers", Food = 15, Wood = 25, Gold = 10, Pop = 1, Level = 1, Attack = 10, Defence = 3, Range = 5, Speed = 3, Heal = 6 },
			new TroopKind { Aid = 3, Name = "Cavalry", Food = 40, Wood = 20, Gold = 30, Pop = 2, Level = 3, Attack = 14, Defence = 8, Range = 1, Speed = 6, Heal = 10 },
		};

		void SeedArmy() {
			foreach (Commander c in Commanders) {
				c.Buildings.Add(new Building { Id = NextId(), Bid = 8, Name = "Generals' Hall" });
				c.Wounded[1] = 5;
				c.Wounded[5] = 2;
			}
		}

		/// <summary>Counts the orders whose time is up into the troops.</summary>
		public void Settle(Commander c, long now) {
			foreach (TrainingOrder order in c.Training.Where(o => o.Finish <= now).ToList()) {
				AddTroops(c, order.Kind, order.Count);
				Drilled(c, order.Count, now);
				c.Training.Remove(order);
			}
		}

		public void AddTroops(Commander c, TroopKind kind, int count) {
			Troop troop = c.Troops.Find(t => t.Proto == kind.Aid);
			if (troop == null) {
				c.Troops.Add(troop = new Troop { Caid = NextId(), Proto = kind.Aid, Name = kind.Name });
			}
			troop.Count += count;
		}

		public static int TroopCount(Commander c, int proto) {
			return c.Troops.Where(t => t.Proto == proto).Sum(t => t.Count);
		}

		public static int FreePopulation(Commander c) {
			int used = 0;
			foreach (TroopKind kind in TroopKinds) {
				used += kind.Pop * (TroopCount(c, kind.Aid) + c.Wounded.GetValueOrDefault(kind.Aid));
			}
			return c.PopulationCap - used - c.Training.Sum(o => o.Kind.Pop * o.Count);
		}
	}

	public partial class Server {
		void ArmyCommands() {
			On(400, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				State.Settle(c, Now());
				int free = State.FreePopulation(c);
				List<JsonData> list = new List<JsonData>();
				foreach (TroopKind k in State.TroopKinds) {
					list.Add(Obj("pid", k.Aid, "aid", k.Aid, "name", k.Name, "descr", k.Name + " of the city's barracks.", "type", 1, "level", k.Level,
						"cosfood", k.Food, "coswood", k.Wood, "cosgold", k.Gold, "cospop", k.Pop, "distime", State.TrainMs, "minAttack", k.Attack,
						"maxAttack", k.Attack, "defence", k.Defence, "attrange", k.Range, "movspeed", k.Speed, "count", State.TroopCount(c, k.Aid),
						"surcount", free, "addition", 0.0, "burden", k.Pop, "reqbui", Arr(new[] { Obj("rpid", 7, "rpname", "Barracks", "rpl", k.Level) })));
				}
				return Obj("state", 1, "buildid", p["cbid"], "surcount", free, "slacity", Arr(list));
			});
			On(401, (p, s) => PricList(p, s));
			On(402, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				TroopKind k = State.TroopKinds.FirstOrDefault(t => t.Aid == (int)p["aid"]);
				int count = (int)p["count"];
				if (k == null || count <= 0) {
					return Obj("state", -1, "msg", "Choose how many troops to train.");
				}
				if (c.Training.Count >= State.QueueCap) {
					return Obj("state", 2, "msg", "The training queue is full.");
				}
				if (c.Food < k.Food * count || c.Wood < k.Wood * count || c.Gold < k.Gold * count || State.FreePopulation(c) < k.Pop * count) {
					return Obj("state", -1, "msg", "Not enough resources to train " + count + " " + k.Name + ".");
				}
				c.Food -= k.Food * count;
				c.Wood -= k.Wood * count;
				c.Gold -= k.Gold * count;
				c.Training.Add(new TrainingOrder { Id = State.NextId(), Kind = k, Count = count, Finish = Now() + (State.TrainMs * count + 999) / 1000 });
				return Obj("state", 1, "portid", p["portid"], "msg", "Training " + count + " " + k.Name + ".");
			});
			On(1401, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				TrainingOrder order = c.Training.Find(o => o.Id == Convert.ToInt64(p["id"].ToString()));
				if (order == null) {
					return Obj("state", -1, "sid", p["sid"], "msg", "No such order.");
				}
				c.Training.Remove(order);
				c.Food += order.Kind.Food * order.Count;
				c.Wood += order.Kind.Wood * order.Count;
				c.Gold += order.Kind.Gold * order.Count;
				return Obj("state", 1, "sid", p["sid"]);
			});
			On(408, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				List<JsonData> list = new List<JsonData>();
				int total = 0;
				foreach (TroopKind k in State.TroopKinds.Where(t => c.Wounded.GetValueOrDefault(t.Aid) > 0)) {
					int cost = k.Heal * c.Wounded[k.Aid];
					total += cost;
					list.Add(Obj("aid", k.Aid, "proid", k.Aid, "name", k.Name, "type", 1, "wounded", c.Wounded[k.Aid], "cost", cost));
				}
				return Obj("state", 1, "total", total, "data", Arr(list));
			});
			On(409, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				List<int> aids = new List<int>();
				for (int i = 0; i < p["data"].Count; i++) {
					aids.Add(Convert.ToInt32(p["data"][i].ToString()));
				}
				int cost = State.TroopKinds.Where(k => aids.Contains(k.Aid)).Sum(k => k.Heal * c.Wounded.GetValueOrDefault(k.Aid));
				if (cost > c.Gold) {
					return Obj("state", -1, "msg", "Not enough gold to treat the wounded.");
				}
				c.Gold -= cost;
				foreach (TroopKind k in State.TroopKinds.Where(k => aids.Contains(k.Aid) && c.Wounded.ContainsKey(k.Aid))) {
					State.AddTroops(c, k, c.Wounded[k.Aid]);
					c.Wounded.Remove(k.Aid);
				}
				return Obj("state", 1);
			});
		}

		JsonData PricList(JsonData p, Session s) {
			Commander c = State.CommanderByAid(s.AccountId);
			State.Settle(c, Now());
			List<JsonData> list = new List<JsonData>();
			foreach (TrainingOrder o in c.Training) {
				list.Add(Obj("id", o.Id, "cbid", p["cbid"], "pid", o.Kind.Aid, "aid", o.Kind.Aid, "name", o.Kind.Name, "count", o.Count,
					"tftime", o.Finish, "acceffect", 0));
			}
			return Obj("state", 1, "portid", p["portid"], "data", Arr(list));
		}
	}
}
