// Stand-in for the game server's generals' hall commands, on the campaign's generals (Commander.Generals):
// the search places 510 and a search 514 (the general found waits in the recruit list), the recruit
// list 515, a recruit's details 500 and recruiting 501 (paid in gold; refused at the hall's cap), the
// commander's generals 502 and dismissing one 504, the wounded 507 (healing until their end time), and the functions 516 with
// appointing 517 and dismissing 518 a general; a general's skill level in the full info 503 and raising it
// with skill points 508.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public class Recruit {
		public long Cgrid;
		public string Name;
		public int Level;
		public int Gold;
	}

	public partial class Commander {
		public readonly List<Recruit> Recruits = new List<Recruit>();
		/// <summary>The general appointed to each function ("fun").</summary>
		public readonly Dictionary<int, long> Functions = new Dictionary<int, long>();
		public readonly Dictionary<long, long> HealEnd = new Dictionary<long, long>();
		/// <summary>The level of each general's skill; raising it costs as many skill points as its level.</summary>
		public readonly Dictionary<long, int> SkillLevel = new Dictionary<long, int>();
		public int GeneralCap = 4;
	}

	public partial class State {
		void SeedGenerals() {
			foreach (Commander c in Commanders) {
				c.Recruits.Add(new Recruit { Cgrid = NextId(), Name = "ZhangLiao", Level = 4, Gold = 800 });
				c.Recruits.Add(new Recruit { Cgrid = NextId(), Name = "DianWei", Level = 3, Gold = 600 });
			}
		}
	}

	public partial class Server {
		static readonly string[] searchPlaces = { "Xuchang Market", "Mount Song" };
		static readonly string[] foundNames = { "GuoJia", "XunYu", "YueJin", "LiDian" };
		static readonly string[][] functions = { new[] { "1", "Chancellor" }, new[] { "2", "Grand Marshal" }, new[] { "71", "Censor" }, new[] { "61", "Quartermaster" } };

		void GeneralCommands() {
			Func<JsonData, Session, JsonData> info = commands[503];
			On(503, (p, s) => {
				JsonData reply = info(p, s);
				long id = Long(p["cgid"]);
				int level = Campaigner(s).SkillLevel.GetValueOrDefault(id, 1);
				if (reply.ContainsKey("data")) {
					reply["data"]["cursta"] = GeneralState(Campaigner(s), id);
				}
				if (reply.ContainsKey("spell")) {
					foreach (JsonData spell in reply["spell"]) {
						spell["level"] = level;
						spell["point"] = level;
						spell["lfull"] = level < 5 ? 1 : 0;
					}
				}
				return reply;
			});
			On(508, (p, s) => {
				Commander c = Campaigner(s);
				long id = Long(p["cgid"]);
				int level = c.SkillLevel.GetValueOrDefault(id, 1);
				if (c.SkillPoints < level) {
					return Obj("state", -1, "msg", "Not enough skill points.");
				}
				c.SkillPoints -= level;
				c.SkillLevel[id] = level + 1;
				return Obj("state", 1, "point", c.SkillPoints);
			});
			On(510, (p, s) => {
				List<JsonData> list = new List<JsonData>();
				for (int i = 0; i < searchPlaces.Length; i++) {
					list.Add(Obj("id", i + 1, "icon", i + 1, "name", searchPlaces[i], "state", 1, "gold", 100 * (i + 1), "cash", 0, "time", 0,
						"desc", Arr(new[] { Obj("state", 1, "desc", "Generals' hall level 1") })));
				}
				return Obj("state", 1, "data", Arr(list));
			});
			On(514, (p, s) => {
				Commander c = Campaigner(s);
				int place = (int)p["seekid"];
				if (c.Gold < 100 * place) {
					return Obj("state", -1, "msg", "Not enough gold to search.");
				}
				c.Gold -= 100 * place;
				Recruit found = new Recruit { Cgrid = State.NextId(), Name = foundNames[c.Recruits.Count % foundNames.Length], Level = 2, Gold = 500 };
				c.Recruits.Add(found);
				return Obj("state", 1, "data", RecruitData(found));
			});
			On(515, (p, s) => {
				List<JsonData> list = Campaigner(s).Recruits.Select(RecruitData).ToList();
				return Obj("state", 1, "data", Arr(list));
			});
			On(500, (p, s) => {
				Recruit r = Campaigner(s).Recruits.Find(x => x.Cgrid == Long(p["cgrid"]));
				return r == null ? Obj("state", -1, "msg", "No such general to recruit.")
					: Obj("state", 1, "function", 0, "data", RecruitData(r), "spell", Empty(), "equip", Empty());
			});
			On(501, (p, s) => {
				Commander c = Campaigner(s);
				Recruit r = c.Recruits.Find(x => x.Cgrid == Long(p["cgrid"]));
				if (r == null) {
					return Obj("state", -1, "msg", "No such general to recruit.");
				}
				if (c.Generals.Count >= c.GeneralCap) {
					return Obj("state", -1, "msg", "The generals' hall holds " + c.GeneralCap + " generals; dismiss one first.");
				}
				if (c.Gold < r.Gold) {
					return Obj("state", -1, "msg", "Not enough gold to recruit " + r.Name + ".");
				}
				c.Gold -= r.Gold;
				c.Recruits.Remove(r);
				c.Generals.Add(new General { Id = State.NextId(), Name = r.Name, Level = r.Level, Hp = 100, Uplimit = 50 * r.Level });
				return Obj("state", 1, "msg", r.Name + " joins your generals.");
			});
			On(502, (p, s) => Obj("state", 1, "sid", p["sid"], "data", Arr(Campaigner(s).Generals.Select(g => {
				JsonData data = GeneralData(g);
				data["cursta"] = GeneralState(Campaigner(s), g.Id);
				return data;
			}))));
			On(507, (p, s) => {
				Commander c = Campaigner(s);
				List<JsonData> list = new List<JsonData>();
				foreach (General g in c.Generals.Where(g => g.Hp < g.HpMax && !Healed(c, g)).ToList()) {
					if (!c.HealEnd.ContainsKey(g.Id)) {
						c.HealEnd[g.Id] = Now() + 3600;
					}
					list.Add(Obj("id", g.Id, "endtime", c.HealEnd[g.Id], "name", g.Name, "level", g.Level, "currhp", g.Hp, "hplim", g.HpMax));
				}
				return list.Count == 0 ? Obj("state", 1, "msg", "No general is wounded.") : Obj("state", 1, "gen", Arr(list));
			});
			On(516, (p, s) => {
				Commander c = Campaigner(s);
				List<JsonData> list = new List<JsonData>();
				foreach (string[] f in functions) {
					int fun = int.Parse(f[0]);
					General g = c.Functions.ContainsKey(fun) ? c.Generals.Find(x => x.Id == c.Functions[fun]) : null;
					JsonData gen = g == null ? Obj("id", 0) : GeneralData(g);
					gen["affect"] = 0.1;
					gen["desc"] = f[1];
					list.Add(Obj("fun", fun, "ciaid", fun, "cid", c.CityId, "exp", 10, "name", f[1], "cgdata", gen));
				}
				return Obj("state", 1, "affectma", 0.1, "affectmd", 0.1, "affectmh", 0.1, "data", Arr(list));
			});
			On(517, (p, s) => {
				Commander c = Campaigner(s);
				General g = c.Generals.Find(x => x.Id == Long(p["cgid"]));
				int fun = (int)Long(p["ciaid"]);
				if (g == null || c.Functions.ContainsValue(g.Id)) {
					return Obj("state", -1, "msg", "That general already holds a function.");
				}
				if (c.Functions.ContainsKey(fun)) {
					return Obj("state", -1, "msg", "That post is held already; dismiss its general first.");
				}
				c.Functions[fun] = g.Id;
				return Obj("state", 1, "function", fun, "data", GeneralData(g));
			});
			On(504, (p, s) => {
				Commander c = Campaigner(s);
				General g = c.Generals.Find(x => x.Id == Long(p["cgid"]));
				if (g == null || c.Functions.ContainsValue(g.Id)) {
					return Obj("state", -1, "msg", "Dismiss the general from his post first.");
				}
				c.Generals.Remove(g);
				return Obj("state", 1);
			});
			On(518, (p, s) => {
				Campaigner(s).Functions.Remove((int)Long(p["ciaid"]));
				return Obj("state", 1);
			});
		}

		/// <summary>A general's state: 1 while he holds a function, else 0 (GeneralAttributes.ST.NORMAL, free).</summary>
		static int GeneralState(Commander c, long general) {
			return c.Functions.ContainsValue(general) ? 1 : 0;
		}

		static JsonData RecruitData(Recruit r) {
			return Obj("id", r.Cgrid, "cgrid", r.Cgrid, "name", r.Name, "level", r.Level, "avata", 2, "currhp", 100, "hplim", 100, "cursta", 0,
				"movspe", 4.0, "type", "Warrior", "typeid", 1, "uplimit", 50 * r.Level, "attack", 10 + 4 * r.Level, "defence", 6 + 3 * r.Level,
				"cosgold", r.Gold, "coscash", 0, "expirtime", Now() + 3600);
		}

		/// <summary>A wounded general is healed once his healing time is over; true then.</summary>
		static bool Healed(Commander c, General g) {
			long end;
			if (!c.HealEnd.TryGetValue(g.Id, out end) || end > Now()) {
				return false;
			}
			g.Hp = g.HpMax;
			c.HealEnd.Remove(g.Id);
			return true;
		}

		/// <summary>The speed-up options of a wounded general's healing (type 4), after spending the item given.</summary>
		JsonData HealSpeedUp(Commander c, JsonData p, object[] item) {
			General g = c.Generals.Find(x => x.Id == long.Parse(p["id"].ToString()));
			if (g == null || !c.HealEnd.ContainsKey(g.Id)) {
				return Obj("state", -1, "msg", "Nothing to speed up.");
			}
			if (item != null) {
				if (c.Cash < (int)item[2]) {
					return Obj("state", -1, "msg", "Not enough cash.");
				}
				c.Cash -= (int)item[2];
				c.HealEnd[g.Id] = (int)item[3] < 0 ? Now() : c.HealEnd[g.Id] - (int)item[3];
			}
			long end = c.HealEnd[g.Id];
			Healed(c, g);
			return SpeedUpReply(p, c, end);
		}
	}
}
