// Stand-in for the game server's campaign (PVE) commands: the map 900 (a chapter's gates, won ones
// occupied with their score, the next open, the rest locked; chapters active, open or locked), the
// expedition's armies 404, free generals 511 and a general's detail 503, the expedition 801 (costs
// action points, takes the troops sent), and the campaign task: its unread count 310 (type 0, beside the
// other types' counts) and its detail 905 (the next open gate).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		const int ApCost = 6;

		void PVECommands() {
			On(900, (p, s) => {
				Commander c = Campaigner(s);
				int hard = (int)p["hardlevel"];
				int chapter = (int)p["chapt"];
				if (chapter < 0) {
					PVEGateInfo next = State.PVEGates.Find(g => g.Chapter > 0 && GateState(c, hard, g) == 2) ?? State.PVEGates.FindLast(g => g.Chapter > 0);
					chapter = next.Chapter;
				}
				List<JsonData> chapters = new List<JsonData>();
				List<JsonData> list = new List<JsonData>();
				foreach (PVEGateInfo g in State.PVEGates) {
					if (g.Section == 1) {
						int state = g.Chapter == chapter ? 3 : GateState(c, hard, g) == 3 ? 1 : 2;
						chapters.Add(Obj("chaid", g.Chapter, "chanum", "Chapter " + g.Chapter, "chaname", g.Chapter == 1 ? "Yellow Turbans" : "Dong Zhuo", "state", state));
					}
					if (g.Chapter == chapter) {
						GateProgress won = Progress(c, hard, g.Id);
						list.Add(Obj("id", g.Id, "name", g.Name, "level", g.Id, "mstate", GateState(c, hard, g), "story", g.Story,
							"chapt", g.Chapter, "secti", g.Section, "hscore", won == null ? 0 : won.Score));
					}
				}
				return Obj("state", 1, "chapter", Arr(chapters), "data", Arr(list));
			});
			On(404, (p, s) => {
				Commander c = Campaigner(s);
				List<JsonData> list = new List<JsonData>();
				foreach (Troop t in c.Troops) {
					list.Add(Obj("caid", t.Caid, "prototype", t.Proto, "aid", t.Proto, "name", t.Name, "type", 7, "count", t.Count, "descr", t.Name,
						"burden", 1.0, "ration", 0.1, "cospop", 1));
				}
				return Obj("state", 1, "data", Arr(list), "maxactpoint", 20, "actpoint", c.ActPoint, "costap", ApCost, "food", c.Food, "figcap", 400);
			});
			On(511, (p, s) => {
				List<JsonData> list = new List<JsonData>();
				Commander c = Campaigner(s);
				// sid 3 (GeneralFreeState.Normal) asks for the generals free to take a post: none who holds one.
				foreach (General g in c.Generals.Where(g => (int)p["sid"] != 3 || GeneralState(c, g.Id) == 0)) {
					list.Add(GeneralData(g));
				}
				return Obj("state", 1, "sid", p["sid"], "data", Arr(list));
			});
			On(503, (p, s) => {
				General g = Campaigner(s).Generals.Find(x => x.Id == Long(p["cgid"]));
				return g == null ? Obj("state", -1, "sid", p["sid"], "msg", "no such general")
					: Obj("state", 1, "sid", p["sid"], "function", 1, "data", GeneralData(g), "spell", Arr(new[] { SkillData(g) }), "equip", Empty());
			});
			On(801, (p, s) => {
				Commander c = Campaigner(s);
				JsonData sobj = p["sobj"];
				PVEGateInfo gate = State.PVEGates.Find(g => g.Id == Long(p["eobj"]["ecid"]));
				int hard = (int)p["hardlevel"];
				if (gate == null || GateState(c, hard, gate) == 3) {
					return Obj("state", -1, "msg", "gate is locked");
				}
				if (c.ActPoint < ApCost) {
					return Obj("state", -1, "msg", "not enough action points");
				}
				PVEBattleState battle = new PVEBattleState { Bid = State.NextId(), Gate = gate, Hard = hard, Mode = (int)p["mode"],
					General = c.Generals.Find(g => g.Id == Long(sobj["scgid"])) };
				foreach (JsonData sent in sobj["sdata"]) {
					Troop t = c.Troops.Find(x => x.Caid == Long(sent["caid"]));
					int count = Math.Min((int)sent["count"], t.Count);
					t.Count -= count;
					battle.Sent[t.Caid] = count;
				}
				c.ActPoint -= ApCost;
				State.Battles[battle.Bid] = battle;
				return Obj("state", 1, "bid", battle.Bid, "sceid", battle.Mode == 1 || battle.Mode == 6 ? 1 : 8);
			});
			On(906, (p, s) => {
				Commander c = Campaigner(s);
				List<JsonData> list = new List<JsonData>();
				foreach (PVEGateInfo g in State.PVEGates.FindAll(x => x.Chapter == 0)) {
					list.Add(Obj("did", g.Id.ToString(), "dname", g.Name, "icon", g.Id - 100, "actionpoint", ApCost, "desc", "Lv " + (g.Id - 100),
						"condition", Arr(new[] { Obj("state", GateState(c, 0, g) == 2 ? 1 : 2, "desc", "Win chapter 1") })));
				}
				return Obj("state", 1, "data", Arr(list));
			});
			Func<JsonData, Session, JsonData> unread = commands[310];
			On(310, (p, s) => (int)p["type"] != 0 ? unread(p, s) : Obj("state", 1, "type", 0, "unread", NextGate(Campaigner(s)) == null ? 0 : 1));
			On(905, (p, s) => {
				PVEGateInfo g = NextGate(Campaigner(s));
				return g == null ? Obj("state", -1, "msg", "no campaign task") : Obj("state", 1, "id", g.Id, "name", g.Name, "pro", "Take " + g.Name + "!",
					"level", g.Id, "tar", g.Name, "ena", 2);
			});
			PVEBattleCommands();
		}

		/// <summary>The first open gate in normal mode, the campaign task's target.</summary>
		PVEGateInfo NextGate(Commander c) {
			return State.PVEGates.Find(g => g.Chapter > 0 && GateState(c, 0, g) == 2);
		}

		/// <summary>The session's commander, given troops and generals on first sight.</summary>
		Commander Campaigner(Session s) {
			Commander c = State.CommanderByAid(s.AccountId);
			State.PVESeed(c);
			return c;
		}

		static long Long(JsonData v) {
			return long.Parse(v.ToString());
		}

		static GateProgress Progress(Commander c, int hard, int gate) {
			GateProgress won;
			return c.Gates.TryGetValue(hard + "-" + gate, out won) ? won : null;
		}

		/// <summary>
		/// 1 occupied (won), 2 open (the first gate, or the one after a won gate), 3 locked. Explore stages
		/// (chapter 0) open once chapter 1 is won in normal mode.
		/// </summary>
		int GateState(Commander c, int hard, PVEGateInfo g) {
			if (g.Chapter == 0) {
				return Progress(c, 0, 3) != null ? 2 : 3;
			}
			return Progress(c, hard, g.Id) != null ? 1 : g.Id == 1 || Progress(c, hard, g.Id - 1) != null ? 2 : 3;
		}

		/// <summary>A general with what his commander's state gives him: his post's state and the attack and defence of the items he wears.</summary>
		JsonData GeneralData(General g) {
			Commander c = State.Commanders.Find(x => x.Generals.Contains(g));
			List<Item> worn = c == null ? new List<Item>() : c.Bag.FindAll(i => i.Wearer == g.Id);
			return Obj("id", g.Id, "name", g.Name, "level", g.Level, "curexp", g.Exp, "explim", 100, "avata", 1, "currhp", g.Hp, "hplim", g.HpMax,
				"cursta", c == null ? 0 : GeneralState(c, g.Id), "movspe", 4.0, "type", "Warrior", "typeid", 1, "uplimit", g.Uplimit,
				"attack", 20 + worn.Sum(i => i.Attack), "defence", 10 + worn.Sum(i => i.Defence));
		}

		/// <summary>The general's one battle skill (state 0, learnt): a charge that boosts the armies' attack (subclass 2).</summary>
		static JsonData SkillData(General g) {
			return Obj("id", 1, "disid", 1, "level", 1, "name", "Charge", "type", 1, "subclass", 2, "cooldown", 20.0, "duration", 10.0,
				"attbon", 0.5, "genid", g.Id, "state", 0, "descr", "Attack +50%");
		}
	}
}
