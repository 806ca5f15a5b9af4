// Stand-in for the battle server (battleSvrAddr, the address that the battle warnings 826 give: this
// stand-in's own): a PVP battle is made on its first load 810 from the attack that the player's battle
// warnings list: the player's troops (those sent, or all the city's when defending) against the other
// side's (its city's troops, or a plain host for a commander not in the state). The other side is played
// here: at each sync 811 (half a second of battle) its units walk toward the player's nearest unit and,
// in range, attack it every two seconds (atk and dmg, damage = count * attack / 10); the player's unit
// transforms that 811 carries are kept. An attack 812 is echoed as atk, a hit 813 answers dmg with the
// troops left. Three pickups lie near the player's side, each taken once (815): a chest (500 gold), a defence
// boost and troops recovered (20, up to those sent). A side with no troops left loses: the battle ends (batstate 4) with a report (812 with rid,
// as BattleReportV2Ctrl asks: each side's faction, 1 the attacker, and losses as fought, and the draws that won battles earned), the player's survivors go home and both attacks leave the warnings.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public class PvpUnit {
		public long Aid;
		public long Uid;
		public Troop Troop;
		public int Proto;
		public string Name;
		public int Count;
		public int Sent;
		public float X, Z, Ry;
		public float NextHit;
		public float Attack { get { return Proto == 5 ? 4f : 3f; } }
		public float Range { get { return Proto == 5 ? 10f : 3f; } }
	}

	public class PvpFight {
		public long Bid;
		public Commander Me;
		public Attack Attack;
		public string Enemy;
		public float Clock;
		public long Rid;
		public readonly List<PvpUnit> Units = new List<PvpUnit>();
		/// <summary>The pickups not yet taken, by id: type (1 chest, 2 defence, 3 life) and place.</summary>
		public readonly Dictionary<int, float[]> Drops = new Dictionary<int, float[]> {
			{ 1, new[] { 1f, -12f, 0f } }, { 2, new[] { 2f, -12f, 8f } }, { 3, new[] { 3f, -12f, 16f } } };
	}

	public partial class Server {
		readonly Dictionary<long, PvpFight> fights = new Dictionary<long, PvpFight>();

		void PVPBattleCommands() {
			On(810, (p, s) => {
				Commander me = Me(s);
				Attack a = me.Attacks.Find(x => x.Bid == Long(p["bid"]) && x.Start <= Now());
				PvpFight f;
				if (!fights.TryGetValue(Long(p["bid"]), out f) && a == null) {
					return Obj("state", -1, "msg", "This battle is over.");
				}
				f = f ?? (fights[a.Bid] = NewFight(me, a));
				List<JsonData> sides = new List<JsonData>();
				foreach (long uid in new[] { me.CityId, -f.Bid }) {
					List<JsonData> armies = new List<JsonData>();
					foreach (PvpUnit u in f.Units.FindAll(x => x.Uid == uid)) {
						armies.Add(Army(u.Aid, u.Troop == null ? 0 : u.Troop.Caid, u.Proto, uid == me.CityId ? 1 : 2, u.Count, u.Name, u.X, u.Z, 0, 0));
					}
					int side = uid == me.CityId ? f.Attack.Faction : 3 - f.Attack.Faction;
					sides.Add(Obj("uid", uid, "bcid", uid, "name", uid == me.CityId ? me.Name : f.Enemy, "avatar", 1, "walllv", 0, "ubatstate", 1,
						"battype", side, "gen", Empty(), "army", Arr(armies)));
				}
				JsonData reply = Obj("state", 1, "bid", f.Bid, "batstate", f.Rid > 0 ? 4 : 3, "sceid", 1, "svrtime", Now(),
					"endtime", f.Attack.Start + f.Attack.Duration, "batarr", Arr(sides), "policy", Empty());
				return Events(f, reply, null, null);
			});
			On(811, (p, s) => {
				PvpFight f = fights[Long(p["bid"])];
				foreach (JsonData o in p["arr"]) {
					PvpUnit u = f.Units.Find(x => x.Aid == Long(o["aid"]) && x.Uid == f.Me.CityId);
					if (u != null) {
						u.X = Float(o["transform"]["px"]);
						u.Z = Float(o["transform"]["pz"]);
					}
				}
				List<JsonData> atk = new List<JsonData>(), dmg = new List<JsonData>();
				f.Clock += 0.5f;
				foreach (PvpUnit u in f.Units.FindAll(x => x.Uid != f.Me.CityId && x.Count > 0 && f.Rid == 0)) {
					PvpUnit target = Nearest(f, u);
					if (target == null) {
						break;
					}
					float dx = target.X - u.X, dz = target.Z - u.Z, dist = (float)Math.Sqrt(dx * dx + dz * dz);
					u.Ry = (float)(Math.Atan2(dx, dz) * 180 / Math.PI);
					if (dist > u.Range) {
						float step = Math.Min(2f, dist - u.Range * 0.9f);
						u.X += dx / dist * step;
						u.Z += dz / dist * step;
					} else if (f.Clock >= u.NextHit) {
						u.NextHit = f.Clock + 2f;
						atk.Add(Obj("aid", u.Aid, "tid", target.Aid));
						dmg.Add(Hit(u, target));
					}
				}
				return Events(f, Obj("state", 1), atk, dmg);
			});
			Func<JsonData, Session, JsonData> report = commands[812];
			On(812, (p, s) => {
				if (!p.ContainsKey("aid")) {
					return report(p, s);
				}
				PvpFight f = fights[Long(p["bid"])];
				PvpUnit u = f.Units.Find(x => x.Aid == Long(p["aid"])), t = f.Units.Find(x => x.Aid == Long(p["tid"]));
				if (u == null || t == null || u.Count <= 0 || t.Count <= 0 || u.Uid == t.Uid) {
					return Obj("state", -1, "msg", "no such target");
				}
				return Events(f, Obj("state", 1), new List<JsonData> { Obj("aid", u.Aid, "tid", t.Aid) }, null);
			});
			On(813, (p, s) => {
				PvpFight f = fights[Long(p["bid"])];
				PvpUnit u = f.Units.Find(x => x.Aid == Long(p["aid"]));
				List<JsonData> dmg = new List<JsonData>();
				foreach (JsonData o in p["arr"]) {
					PvpUnit t = f.Units.Find(x => x.Aid == Long(o["tid"]));
					if (u != null && u.Count > 0 && t != null && t.Count > 0 && t.Uid != u.Uid && f.Rid == 0) {
						dmg.Add(Hit(u, t));
					}
				}
				return Events(f, Obj("state", 1), null, dmg);
			});
			On(815, (p, s) => TakeDrop(p));
		}

		/// <summary>A pickup 815 taken by one of the player's units: once each; the chest gives 500 gold.</summary>
		JsonData TakeDrop(JsonData p) {
			PvpFight f = fights[Long(p["bid"])];
			int id = (int)p["id"];
			long aid = Long(p["aid"]);
			float[] drop;
			if (!f.Drops.TryGetValue(id, out drop) || f.Rid > 0) {
				return Obj("state", -1, "msg", "This has been taken.");
			}
			f.Drops.Remove(id);
			JsonData reply = Obj("state", 1);
			if (drop[0] == 1) {
				f.Me.Gold += 500;
				reply["chest"] = Obj("id", id, "aid", aid, "arr", Arr(new[] { Obj("type", 1, "count", 500) }));
			} else if (drop[0] == 2) {
				reply["powdef"] = Obj("id", id, "aid", aid, "defbon", 0.2, "durtim", Now() + 60);
			} else {
				PvpUnit u = f.Units.Find(x => x.Aid == aid);
				int count = Math.Min(20, u.Sent - u.Count);
				u.Count += count;
				reply["reclife"] = Obj("id", id, "aid", aid, "count", count, "reshea", 0.1);
			}
			return Events(f, reply, null, null);
		}

		PvpFight NewFight(Commander me, Attack a) {
			PvpFight f = new PvpFight { Bid = a.Bid, Me = me, Attack = a, Enemy = a.Enemy };
			Commander enemy = State.Commanders.Find(c => c.Name == a.Enemy);
			Attack theirs = enemy == null ? null : enemy.Attacks.Find(x => x.Bid == a.Bid);
			AddUnits(f, me.CityId, me, a.Faction == 1 ? a.Sent : null, -20f);
			if (enemy != null) {
				AddUnits(f, -a.Bid, enemy, theirs != null && theirs.Faction == 1 ? theirs.Sent : null, 20f);
			} else {
				f.Units.Add(new PvpUnit { Aid = State.NextId(), Uid = -a.Bid, Proto = 1, Name = a.Enemy + " Spearmen", Count = 60, Sent = 60, X = 20f, Z = 0f });
				f.Units.Add(new PvpUnit { Aid = State.NextId(), Uid = -a.Bid, Proto = 5, Name = a.Enemy + " Archers", Count = 40, Sent = 40, X = 20f, Z = 8f });
			}
			return f;
		}

		/// <summary>A side's units: the troops sent, else every troop the city holds, in a column at x.</summary>
		void AddUnits(PvpFight f, long uid, Commander c, Dictionary<long, int> sent, float x) {
			foreach (Troop t in c.Troops) {
				int count = sent == null ? t.Count : sent.ContainsKey(t.Caid) ? sent[t.Caid] : 0;
				if (count > 0) {
					if (sent == null && uid == f.Me.CityId) {
						t.Count -= count;
					}
					f.Units.Add(new PvpUnit { Aid = State.NextId(), Uid = uid, Troop = uid == f.Me.CityId ? t : null, Proto = t.Proto, Name = t.Name,
						Count = count, Sent = count, X = x, Z = 8f * f.Units.FindAll(u => u.Uid == uid).Count });
				}
			}
		}

		static PvpUnit Nearest(PvpFight f, PvpUnit from) {
			PvpUnit best = null;
			double bestDist = 0;
			foreach (PvpUnit u in f.Units.FindAll(x => x.Uid != from.Uid && x.Count > 0)) {
				double d = (u.X - from.X) * (u.X - from.X) + (u.Z - from.Z) * (u.Z - from.Z);
				if (best == null || d < bestDist) {
					best = u;
					bestDist = d;
				}
			}
			return best;
		}

		static JsonData Hit(PvpUnit u, PvpUnit t) {
			int damage = Math.Min(t.Count, Math.Max(1, (int)(u.Count * u.Attack / 10)));
			t.Count -= damage;
			return Obj("aid", u.Aid, "tid", t.Aid, "damage", damage, "remain", t.Count, "baid", 0);
		}

		/// <summary>Adds the other side's transforms, the attacks and hits, and the end once a side has no troops left.</summary>
		JsonData Events(PvpFight f, JsonData reply, List<JsonData> atk, List<JsonData> dmg) {
			List<JsonData> arr = new List<JsonData>();
			foreach (PvpUnit u in f.Units.FindAll(x => x.Uid != f.Me.CityId && x.Count > 0)) {
				arr.Add(Obj("aid", u.Aid, "transform", Obj("px", u.X, "py", 0.0, "pz", u.Z, "rx", 0.0, "ry", u.Ry, "rz", 0.0)));
			}
			reply["arr"] = Arr(arr);
			List<JsonData> drops = new List<JsonData>();
			foreach (KeyValuePair<int, float[]> d in f.Drops) {
				drops.Add(Obj("id", d.Key, "tempid", (int)d.Value[0], "objsta", 1, "disatim", 0, "px", d.Value[1], "py", 0.0, "pz", d.Value[2], "rx", 0.0, "ry", 0.0, "rz", 0.0));
			}
			reply["drops"] = Arr(drops);
			reply["atk"] = Arr(atk ?? new List<JsonData>());
			reply["dmg"] = Arr(dmg ?? new List<JsonData>());
			bool mineLeft = f.Units.Exists(u => u.Uid == f.Me.CityId && u.Count > 0), theirsLeft = f.Units.Exists(u => u.Uid != f.Me.CityId && u.Count > 0);
			if (f.Rid == 0 && (!mineLeft || !theirsLeft)) {
				EndFight(f, mineLeft);
			}
			if (f.Rid > 0) {
				reply["batstate"] = 4;
				reply["rid"] = f.Rid;
			}
			return reply;
		}

		void EndFight(PvpFight f, bool won) {
			List<JsonData> losses = new List<JsonData>(), theirs = new List<JsonData>();
			foreach (PvpUnit u in f.Units) {
				if (u.Uid == f.Me.CityId) {
					u.Troop.Count += u.Count;
				}
				(u.Uid == f.Me.CityId ? losses : theirs).Add(Obj("name", u.Name, "armyid", u.Proto, "count", u.Sent, "loss", u.Sent - u.Count));
			}
			f.Me.PvpFought.Add(new KeyValuePair<long, bool>(Now(), won));
			if (won) {
				f.Me.PvpWon++;
				f.Me.PvpDraws++;
			} else {
				f.Me.PvpLost++;
			}
			foreach (Commander c in State.Commanders) {
				c.Attacks.RemoveAll(x => x.Bid == f.Bid);
			}
			f.Rid = State.NextId();
			reports[f.Rid] = Obj("state", 1, "id", f.Rid, "batmode", 1, "score", 0, "subject", f.Enemy, "title", f.Enemy, "result", won ? 1 : 2,
				"army", Arr(new[] { Obj("id", f.Me.CityId, "faction", f.Attack.Faction, "name", f.Me.Name, "gennam", "", "army", Arr(losses)),
					Obj("id", -f.Bid, "faction", 3 - f.Attack.Faction, "name", f.Enemy, "gennam", "", "army", Arr(theirs)) }), "lootarr", Empty(),
				"lotter", Obj("state", f.Me.PvpDraws > 0 ? 1 : 2, "time", f.Me.PvpDraws));
		}

		static float Float(JsonData v) {
			return (float)Convert.ToDouble(v.ToString(), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
