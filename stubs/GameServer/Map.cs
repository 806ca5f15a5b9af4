// Stand-in for the game server's world-map commands: the garrison page 1800 (the player's own city,
// then the cities the player holds as slave cities, five a page) and its content 1801 (type 1 own city
// without garrison, 2 own city with the player's garrison, 3 own city held by another lord, 4 a city
// the player holds; the city shown is the lord's in type 3, whom the player may scout or attack). A garrison id (gaid) is the id of the city it stands in. A slave city pays its
// lord a tenth of its gold, food and wood a day, up to three days' worth. The garrison panel: a city's
// garrison setup 1802 (the player's generals and free troops, with what stands in that city), a
// general's detail 503, setting a garrison 1803 (troops leave the free count; a general who garrisons
// another city, too few troops or none at all are refused) and recalling it 1804. Scouting: the options with
// the player's jade 1601, and scouting a city 1600 (paid in jade, refused when too little; the result, the
// city's resources and/or its garrison, is kept with the player).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		void MapCommands() {
			GarrisonCommands();
			ScoutCommands();
			On(1800, (p, s) => {
				Commander me = State.CommanderByAid(s.AccountId);
				List<Commander> cities = new List<Commander> { me };
				cities.AddRange(State.Commanders.FindAll(c => c.Lord == me));
				int sum = (cities.Count + 4) / 5;
				int page = Math.Clamp((int)p["page"], 1, sum);
				List<JsonData> list = new List<JsonData>();
				for (int i = (page - 1) * 5; i < Math.Min(cities.Count, page * 5); i++) {
					Commander c = cities[i];
					list.Add(Obj("citname", c.Name, "leaname", LeagueName(c), "gaid", c.CityId, "flag", c == me ? 1 : 2));
				}
				return Obj("state", 1, "page", page, "sum", sum, "data", Arr(list));
			});
			On(1801, (p, s) => {
				Commander me = State.CommanderByAid(s.AccountId);
				Commander c = CityOfGarrison(p);
				if (c == null || (c != me && c.Lord != me)) {
					return Obj("state", -1, "msg", "no such garrison");
				}
				int type = c != me ? 4 : c.Lord != null ? 3 : c.Garrison != null ? 2 : 1;
				Commander shown = type == 3 ? c.Lord : c;
				JsonData info = Obj("name", shown.Name, "level", shown.Level, "posname", PostName(shown), "leaname", LeagueName(shown), "cityid", shown.CityId,
					"avatar", shown.Avatar);
				JsonData reply = Obj("state", 1, "type", type, "gaid", c.CityId, "cityinfo", info);
				if (type == 2 || type == 4) {
					List<JsonData> army = new List<JsonData>();
					foreach (KeyValuePair<Troop, int> t in c.Garrison.Troops) {
						army.Add(Obj("disid", t.Key.Proto, "armyid", t.Key.Proto, "armytype", t.Key.Proto, "count", t.Value));
					}
					reply["gararmy"] = Obj("genname", c.Garrison.General.Name, "army", Arr(army));
				}
				if (type >= 3) {
					int[] amounts = { c.Gold, c.Food, c.Wood };
					List<JsonData> res = new List<JsonData>();
					for (int i = 0; i < amounts.Length; i++) {
						res.Add(Obj("disid", i + 1, "itemid", i + 1, "today", amounts[i] / 10, "total", amounts[i] * 3 / 10));
					}
					reply["garres"] = Arr(res);
				}
				return reply;
			});
		}

		void GarrisonCommands() {
			On(1802, (p, s) => {
				Commander me = State.CommanderByAid(s.AccountId);
				Commander c = CityOfGarrison(p);
				if (c == null || (c != me && c.Lord != me)) {
					return Obj("state", -1, "msg", "not your city");
				}
				List<JsonData> gens = new List<JsonData>();
				foreach (General g in me.Generals) {
					Commander at = GarrisonedAt(g);
					gens.Add(GarrisonGeneralData(g, at == null ? 0 : at == c ? 1 : 2, at == c ? c.Garrison.Plan : 0));
				}
				List<JsonData> armies = new List<JsonData>();
				foreach (Troop a in me.Troops) {
					int garrisoned = 0;
					if (c.Garrison != null) {
						c.Garrison.Troops.TryGetValue(a, out garrisoned);
					}
					armies.Add(Obj("name", a.Name, "pid", a.Proto, "aid", a.Proto, "caid", a.Caid, "count", a.Count, "garcount", garrisoned,
						"gaid", c.CityId, "caaistate", 1));
				}
				return Obj("state", 1, "aisetting", c.Garrison == null ? 0 : c.Garrison.Plan, "cgdata", Arr(gens), "ardata", Arr(armies));
			});
			On(1803, (p, s) => {
				Commander me = State.CommanderByAid(s.AccountId);
				Commander c = CityOfGarrison(p);
				General general = null;
				foreach (JsonData g in p["cgdata"]) {
					if ((int)g["cursta"] == 1) {
						general = me.Generals.Find(x => x.Id == long.Parse(g["id"].ToString()));
					}
				}
				if (general == null || (GarrisonedAt(general) != null && GarrisonedAt(general) != c)) {
					return Obj("state", -1, "msg", general == null ? "choose a general" : general.Name + " garrisons another city");
				}
				Garrison garrison = new Garrison { General = general, Plan = (int)p["aisetting"] };
				foreach (JsonData t in p["cadata"]) {
					Troop a = me.Troops.Find(x => x.Caid == long.Parse(t["caid"].ToString()));
					int old = 0;
					if (c.Garrison != null) {
						c.Garrison.Troops.TryGetValue(a, out old);
					}
					if ((int)t["garcount"] > a.Count + old) {
						return Obj("state", -1, "msg", "not enough " + a.Name);
					}
					if ((int)t["garcount"] > 0) {
						garrison.Troops[a] = (int)t["garcount"];
					}
				}
				if (garrison.Troops.Count == 0) {
					return Obj("state", -1, "msg", "no troops");
				}
				Recall(c);
				foreach (KeyValuePair<Troop, int> t in garrison.Troops) {
					t.Key.Count -= t.Value;
				}
				c.Garrison = garrison;
				return Obj("state", 1);
			});
			On(1804, (p, s) => {
				Commander c = CityOfGarrison(p);
				if (c == null || c.Garrison == null) {
					return Obj("state", -1, "msg", "no garrison");
				}
				Recall(c);
				return Obj("state", 1);
			});
		}

		void ScoutCommands() {
			On(1601, (p, s) => {
				List<JsonData> list = new List<JsonData>();
				foreach (ScoutOption o in State.ScoutOptions) {
					list.Add(Obj("id", o.Id, "cash", o.Cash, "type", 1, "name", o.Name));
				}
				return Obj("state", 1, "curcash", State.CommanderByAid(s.AccountId).Cash, "data", Arr(list));
			});
			On(1600, (p, s) => {
				Commander me = State.CommanderByAid(s.AccountId);
				ScoutOption o = Array.Find(State.ScoutOptions, x => x.Id == (int)p["sid"]);
				Commander target = State.Commanders.Find(c => c.CityId == long.Parse(p["tarcid"].ToString()));
				if (o == null || target == null) {
					return Obj("state", -1, "msg", "no such city");
				}
				if (me.Cash < o.Cash) {
					return Obj("state", -1, "msg", "not enough jade");
				}
				me.Cash -= o.Cash;
				me.Scouts.Add(new ScoutReport { Target = target, Option = o });
				List<JsonData> res = new List<JsonData>();
				if (o.Resources) {
					res.Add(Obj("name", "Gold", "disid", 1, "count", target.Gold));
					res.Add(Obj("name", "Food", "disid", 2, "count", target.Food));
					res.Add(Obj("name", "Wood", "disid", 3, "count", target.Wood));
				}
				JsonData army = Obj("army", Empty(), "def", Empty());
				if (o.Garrison && target.Garrison != null) {
					List<JsonData> troops = new List<JsonData>();
					foreach (KeyValuePair<Troop, int> t in target.Garrison.Troops) {
						troops.Add(Obj("id", t.Key.Proto, "aid", t.Key.Caid, "name", t.Key.Name, "type", t.Key.Proto, "count", t.Value, "icon", t.Key.Proto));
					}
					army["gen"] = GarrisonGeneralData(target.Garrison.General, 1, target.Garrison.Plan);
					army["army"] = Arr(troops);
				}
				return Obj("state", 1, "cname", target.Name, "resdata", Arr(res), "armydata", army);
			});
		}

		/// <summary>
		/// The battle warnings 826 list of the session's city: the attacks not yet over, each with the
		/// battle server's address; one not yet begun goes with battle id -1, as the game reads it.
		/// </summary>
		JsonData Warnings(Session s) {
			Commander me = State.CommanderByAid(s.AccountId);
			List<JsonData> list = new List<JsonData>();
			me.Attacks.RemoveAll(a => a.Start + a.Duration <= Now());
			foreach (Attack a in me.Attacks) {
				list.Add(Obj("bid", a.Start > Now() ? -1 : a.Bid, "batstate", 3, "time", a.Start, "durtime", a.Duration, "sceneid", a.SceneId,
					"faction", a.Faction, "locname", a.Faction == 1 ? a.Enemy : me.Name, "sname", me.Name, "ename", a.Enemy, "server", Url, "sleagueid", 0, "eleagueid", 0));
			}
			return Arr(list);
		}

		/// <summary>The garrison's troops go back to the free count.</summary>
		static void Recall(Commander c) {
			if (c.Garrison != null) {
				foreach (KeyValuePair<Troop, int> t in c.Garrison.Troops) {
					t.Key.Count += t.Value;
				}
			}
			c.Garrison = null;
		}

		/// <summary>The city that the general garrisons, or null.</summary>
		Commander GarrisonedAt(General g) {
			return State.Commanders.Find(c => c.Garrison != null && c.Garrison.General == g);
		}

		static JsonData GarrisonGeneralData(General g, int state, int plan) {
			return Obj("id", g.Id, "name", g.Name, "level", g.Level, "cursta", state, "cgaistate", plan, "uplimit", g.Uplimit, "avata", 1,
				"currhp", g.Hp, "hplim", g.HpMax);
		}

		/// <summary>The commander whose city the request's garrison id names.</summary>
		Commander CityOfGarrison(JsonData p) {
			long gaid = long.Parse(p["gaid"].ToString());
			return State.Commanders.Find(c => c.CityId == gaid);
		}
	}
}
