// Stand-in for the game server's campaign battle commands: the battle 802 (the player's armies as sent,
// the general's own unit and the guard he leads, the rebels (their archers sized by the gate's or explore
// stage's level) with their AI policy, a reinforcement army, the level actions, the opening dialog, the goals and an extra
// reward), the sync 829, the result 903 (survivors go home; a win keeps the gate's best stars and score and
// pays its loot, and the extra rewards that the level actions earned; the general gets the experience of
// the military medals picked up, extrexp) and the report 812 that the result names.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		const int BattleTime = 180;
		readonly Dictionary<long, JsonData> reports = new Dictionary<long, JsonData>();

		void PVEBattleCommands() {
			On(802, (p, s) => {
				PVEBattleState b;
				if (!State.Battles.TryGetValue(Long(p["bid"]), out b) || b.Done) {
					return Obj("state", -1, "msg", "no such battle");
				}
				Commander c = Campaigner(s);
				List<JsonData> own = new List<JsonData>();
				int x = -12;
				foreach (KeyValuePair<long, int> sent in b.Sent) {
					Troop t = c.Troops.Find(tr => tr.Caid == sent.Key);
					own.Add(Army(sent.Key, sent.Key, t.Proto, 1, sent.Value, t.Name, x, -6 * own.Count, 0, 0));
				}
				own.Add(Army(b.General.Id, b.General.Id, 13, 1, b.General.Hp, b.General.Name, x - 4, -3, 0, 0));
				// The unit that the general leads (prototype 10, his baid): it picks the military medals up.
				long guard = State.NextId();
				own.Add(Army(guard, 0, 10, 1, 20, b.General.Name + " Guard", x - 8, -3, 0, 0));
				JsonData gen = GeneralData(b.General);
				gen["baid"] = guard;
				// The rebels are 200 at every level: their strike (a fifth of their count against defence 5) leaves a unit of 100
				// standing, so a general's 150 soldiers win each gate, and their fall drops military medals. Their archers grow with the level.
				int n = b.Gate.Level * 5;
				// An explore battle (mode 6) hides the goal panel (PVEBattleManager.InitBattle): no goal changes for it.
				Func<string, JsonData> goal = id => b.Mode == 6 ? null : Act(12, id);
				JsonData[] rebels = {
					Rabble(Army(1, 1, 1, 2, 200, "Rebels", 12, 0, 1, 0)), Army(2, 2, 5, 2, 25 + n, "Rebel Archers", 16, -6, 1, 0),
					Army(3, 3, 1, 2, 30, "Reinforcements", 16, 6, 1, 1),
				};
				JsonData self = Obj("uid", c.CityId, "name", c.Name, "avatar", c.Avatar, "walllv", 0, "battype", 1, "type", 1, "level", c.Level,
					"gen", Obj("function", 1, "data", gen, "spell", Arr(new[] { SkillData(b.General) })), "army", Arr(own));
				JsonData npc = Obj("uid", b.Gate.Id, "name", b.Gate.Name, "avatar", 1, "walllv", 0, "battype", 2, "type", 2, "level", b.Gate.Id,
					"army", Arr(rebels));
				return Obj("state", 1, "bid", b.Bid, "bmode", b.Mode, "dbid", "", "sceid", 1, "dtime", BattleTime, "sections", b.Gate.Section,
					"chapter", b.Gate.Chapter, "svrtime", Now(), "svrmstime", Now() * 1000, "batarr", Arr(new[] { self, npc }),
					"lvacts", Arr(new[] {
						Group(1, Act(8, "0"), Act(13, "1")),
						// Whichever rebel unit falls last brings the Reinforcements (goal 2); the battle is won once they fall too.
						Group(2, Act(1), goal("1"), Act(14, "3", "1", "1"), goal("2"), Act(1), goal("2"), Act(11, "1")),
						Group(3, Act(2), Act(11, "0")),
						Group(4, Act(8, BattleTime.ToString()), Act(11, "0")),
						Group(6, Act(3, "Rebel Archers"), Act(19, "1")),
					}),
					"reward", Arr(new[] { Obj("id", 1, "exp", 20, "fame", 5, "items", Arr(new[] { Iron() })) }),
					"policy", Arr(new[] { Obj("id", 1, "walktype", 2, "camp", 2, "policerange", 10, "maxattrange", 20, "hategroup", 1, "escapelife", 0) }),
					"dialog", Arr(new[] { Obj("id", 1, "icon", 1, "name", "Scout", "align", 1, "text", "Rebels hold " + b.Gate.Name + ". Lead your troops onto them!",
						"yes", "Attack", "yesaid", "", "no", "", "noaid", "") }),
					"task", Arr(new[] { Obj("id", 1, "type", 1, "description", "Defeat every rebel", "state", 1),
						Obj("id", 2, "type", 1, "description", "Beat the reinforcements", "state", 0) }));
			});
			On(829, (p, s) => Obj("state", 1));
			On(903, (p, s) => {
				PVEBattleState b;
				if (!State.Battles.TryGetValue(Long(p["bid"]), out b) || b.Done) {
					return Obj("state", -1, "msg", "no such battle");
				}
				Commander c = Campaigner(s);
				b.Done = true;
				bool won = ((string)p["result"]).StartsWith(c.CityId + "-1");
				int sent = 0, left = 0;
				List<JsonData> losses = new List<JsonData>();
				foreach (JsonData a in p["sadata"]) {
					Troop t = c.Troops.Find(tr => tr.Caid == Long(a["caid"]));
					if (t == null) {
						continue;
					}
					int alive = Math.Max(0, Math.Min((int)a["count"], b.Sent[t.Caid]));
					t.Count += alive;
					sent += b.Sent[t.Caid];
					left += alive;
					losses.Add(Obj("name", t.Name, "armyid", t.Proto, "count", b.Sent[t.Caid], "loss", b.Sent[t.Caid] - alive));
				}
				int score = sent == 0 ? 0 : 100 * left / sent;
				List<JsonData> loot = new List<JsonData>();
				if (won) {
					GateProgress best = Progress(c, b.Hard, b.Gate.Id) ?? (c.Gates[b.Hard + "-" + b.Gate.Id] = new GateProgress());
					best.Score = Math.Max(best.Score, score);
					best.Stars = Math.Max(best.Stars, score >= 70 ? 3 : score >= 40 ? 2 : 1);
					c.Gold += 100 * b.Gate.Level;
					c.Food += 50 * b.Gate.Level;
					loot.Add(Obj("class", 1, "display", 10, "name", "Gold", "count", 100 * b.Gate.Level));
					loot.Add(Obj("class", 1, "display", 33, "name", "Food", "count", 50 * b.Gate.Level));
					if (((string)p["extrreward"]).Split(',').Contains("1")) {
						c.Fame += 5;
						c.Iron += 30;
						loot.Add(Iron());
					}
				}
				int exp = (int)p["extrexp"];
				if (exp > 0) {
					b.General.Exp += exp;
					loot.Add(Obj("class", 1, "display", 11, "name", "Experience", "count", exp));
				}
				long rid = State.NextId();
				reports[rid] = Obj("state", 1, "id", rid, "batmode", 2, "score", score, "subject", b.Gate.Name, "title", b.Gate.Name, "result", won ? 1 : 2,
					"army", Arr(new[] {
						Obj("id", c.CityId, "faction", 1, "name", c.Name, "gennam", b.General.Name, "avata", 1, "level", b.General.Level,
							"hplim", b.General.HpMax, "currhp", b.General.Hp, "army", Arr(losses)),
						Obj("id", b.Gate.Id, "faction", 2, "name", b.Gate.Name, "gennam", "", "army", Empty()) }),
					"lootarr", Arr(loot));
				return Obj("state", 1, "rid", rid);
			});
			On(812, (p, s) => {
				JsonData report;
				return reports.TryGetValue(Long(p["rid"]), out report) ? report : Obj("state", -1, "msg", "no such report");
			});
		}

		/// <summary>The extra reward that the rebel archers' fall earns (level action FireAddReward, reward 1).</summary>
		static JsonData Iron() {
			return Obj("class", 1, "display", 36, "name", "Iron", "count", 30);
		}

		/// <summary>A battle army: stats by prototype (1 spearmen, 5 archers), placed at x, z.</summary>
		static JsonData Army(long aid, long caid, int proto, int camp, int count, string name, float x, float z, int ai, int extra) {
			bool archer = proto == 5;
			return Obj("aid", aid, "caid", caid, "proid", proto, "type", 7, "camp", camp, "battype", camp, "count", count, "name", name,
				"control", camp == 1 ? 1 : 0, "extra", extra, "aiid", ai, "life", count, "defen", 5.0, "attack", archer ? 4.0 : 3.0,
				"maxAttack", 6.0, "citatt", 1.0, "attrange", archer ? 10.0 : 3.0, "attblind", 0.0, "attspeed", 2.0, "movspeed", 4.0,
				"polrange", 8.0, "force", 1, "corr", 1.0, "dambonus", "", "model", proto, "level", 1,
				"transform", Obj("px", x, "py", 0.0, "pz", z, "rx", 0.0, "ry", camp == 1 ? 90.0 : 270.0, "rz", 0.0));
		}

		/// <summary>A poorly armed army (defence 1, slow to strike): large enough for the military medals that its fall drops (Util.militaryMedal), yet beatable.</summary>
		static JsonData Rabble(JsonData army) {
			army["defen"] = 1.0;
			army["attspeed"] = 6.0;
			return army;
		}

		static JsonData Group(int id, params JsonData[] acts) {
			return Obj("id", id, "active", 1, "acts", Arr(acts.Where(a => a != null)));
		}

		static JsonData Act(int type, params string[] ps) {
			JsonData act = Obj("type", type);
			for (int i = 0; i < ps.Length; i++) {
				act["p" + (i + 1)] = ps[i];
			}
			return act;
		}
	}
}
