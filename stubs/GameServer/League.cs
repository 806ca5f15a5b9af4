// Stand-in for the game server's league commands: list 1701, details 1702, create 1722/1703, join 1705,
// map 1706 (a member's details, 704, are PVP.cs's), the manage panel's lists and acts (1715 to 1728), an invitation's mail
// (accepted by 1729), the league ranking 1309, presents 1731/1732, opposition 1718 and conquest 1730.
// Leagues keep members with posts, applicants, invitations, events and presents; each answer changes
// them so a second look shows it.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public class League {
		public long Id;
		public string Name;
		public string Desc = "";
		public int Level = 1;
		public int Honor;
		public readonly List<Commander> Members = new List<Commander>();
		public readonly List<Commander> Applicants = new List<Commander>();
		public readonly List<Commander> Invited = new List<Commander>();
		/// <summary>Newest first: the time (seconds) and what happened.</summary>
		public readonly List<KeyValuePair<long, string>> Events = new List<KeyValuePair<long, string>>();
		public readonly List<League> Opposed = new List<League>();
		public int Win;
		public int Lose;
		public int ConquerPoint;

		public void Log(string text) {
			Events.Insert(0, new KeyValuePair<long, string>(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), text));
		}
	}

	public partial class Commander {
		public League League;
		public int Post;
		public int Location;
	}

	public partial class State {
		public const int MemberMax = 10;
		public readonly List<League> Leagues = new List<League>();

		/// <summary>
		/// SunQuan leads Wu; LiuBei, a commander without an account, leads Shu, which Wu opposes. SunQuan's
		/// government stays at level 1, below the player panel's league level; he reaches his league by
		/// the campaign map's league button, which checks the commander level (3 here) and shows once
		/// the first gate is won.
		/// </summary>
		void SeedLeagues() {
			Commander sunQuan = Commanders.Find(c => c.Name == "SunQuan");
			Commander liuBei = AddCommander("NPC-LiuBei", 1, "LiuBei", 3);
			sunQuan.Level = 3;
			sunQuan.Won = 1;
			sunQuan.Gates["0-1"] = new GateProgress { Stars = 3, Score = 30 };
			liuBei.Level = 3;
			League wu = AddLeague("Wu", "Jiangdong stands.", sunQuan);
			League shu = AddLeague("Shu", "Restore the Han.", liuBei);
			wu.Opposed.Add(shu);
			shu.Opposed.Add(wu);
			wu.Honor = 120;
			shu.Honor = 80;
			wu.Win = 2;
			wu.ConquerPoint = 40;
			shu.ConquerPoint = 15;
		}

		public League AddLeague(string name, string desc, Commander leader) {
			League league = new League { Id = NextId(), Name = name, Desc = desc };
			Leagues.Add(league);
			Join(league, leader, 1);
			return league;
		}

		/// <summary>Adds a commander to a league at the first free slot of its map.</summary>
		public void Join(League league, Commander c, int post) {
			int location = 1;
			while (league.Members.Exists(m => m.Location == location)) {
				location++;
			}
			c.League = league;
			c.Post = post;
			c.Location = location;
			league.Members.Add(c);
			league.Applicants.Remove(c);
			league.Invited.Remove(c);
			Leagues.ForEach(l => l.Applicants.Remove(c));
			league.Log(c.Name + " joined the league.");
		}

		public void Leave(Commander c, string why) {
			League league = c.League;
			league.Members.Remove(c);
			league.Log(c.Name + " " + why + ".");
			c.League = null;
			c.Post = 0;
			c.Location = 0;
		}
	}

	public partial class Server {
		static readonly string[] requirements = { "Fame 0-22", "Gold 1000-10", "Food 500-6" };

		void LeagueCommands() {
			On(1701, (p, s) => {
				int type = (int)p["type"];
				string key = type == 3 ? (string)p["skey"] : null;
				List<JsonData> list = new List<JsonData>();
				foreach (League l in State.Leagues) {
					if ((type != 2 || l.Members.Count < State.MemberMax) && (key == null || l.Name.Contains(key))) {
						list.Add(LeagueData(l));
					}
				}
				JsonData page = Page(list, (int)p["page"], 5);
				page["type"] = type;
				return page;
			});
			On(1702, (p, s) => {
				League l = LeagueById(p["id"]);
				return l == null ? Obj("state", -1, "sid", p["sid"], "msg", "no such league") : Obj("state", 1, "sid", p["sid"], "data", LeagueData(l));
			});
			On(1705, (p, s) => {
				Commander c = Me(s);
				League l = LeagueById(p["id"]);
				if (l == null || c.League != null || l.Applicants.Contains(c)) {
					return Obj("state", -1, "msg", c.League != null ? "already in a league" : "already applied");
				}
				l.Applicants.Add(c);
				l.Log(c.Name + " applied to join.");
				return Obj("state", 1, "msg", "Applied to join " + l.Name + ".");
			});
			On(1722, (p, s) => {
				Commander c = Me(s);
				List<JsonData> list = new List<JsonData>();
				foreach (string r in requirements) {
					list.Add(Obj("state", Has(c, r) ? 1 : 2, "desc", r));
				}
				return Obj("state", 1, "data", Arr(list));
			});
			On(1703, (p, s) => {
				Commander c = Me(s);
				string name = (string)p["name"];
				if (State.Leagues.Exists(l => l.Name == name)) {
					return Obj("state", -1, "msg", "league name already used");
				}
				if (c.League != null || !Array.TrueForAll(requirements, r => Has(c, r))) {
					return Obj("state", -1, "msg", c.League != null ? "already in a league" : "not enough resources");
				}
				c.Gold -= 1000;
				c.Food -= 500;
				League league = State.AddLeague(name, (string)p["desc"], c);
				return Obj("state", 1, "msg", "", "leaid", league.Id);
			});
			On(1706, (p, s) => {
				Commander me = Me(s);
				League l = LeagueById(p["id"]);
				if (l == null) {
					return Obj("state", -1, "msg", "no such league");
				}
				List<JsonData> list = new List<JsonData>();
				foreach (Commander c in l.Members) {
					list.Add(Obj("cid", c.CityId, "lid", l.Id, "level", c.Level, "name", c.Name, "post", c.Post, "lmstate", 1, "lockend", 0,
						"location", c.Location, "createtime", 0, "lmself", c == me ? 1 : 0));
				}
				return Obj("state", 1, "selfleague", me.League == l ? 1 : 0, "cityary", Arr(list));
			});
			On(1716, (p, s) => Me(s).League == null ? Obj("state", -2, "msg", "You are no longer in a league.") : Members(Me(s).League.Members, p));
			On(1715, (p, s) => Members(Me(s).League.Applicants, p));
			On(1725, (p, s) => Members(State.Commanders.FindAll(c => c.League == null && c.ServerId == s.Server.Id && !Me(s).League.Invited.Contains(c)), p));
			On(1708, (p, s) => Admit(s, p, true));
			On(1709, (p, s) => Admit(s, p, false));
			On(1717, (p, s) => {
				Commander c = Me(s);
				if (c.Post != 1) {
					return Obj("state", -1, "msg", "only the leader may edit");
				}
				c.League.Desc = (string)p["desc"];
				c.League.Log(c.Name + " changed the notice.");
				return Obj("state", 1, "msg", "Notice saved.");
			});
			On(1719, (p, s) => {
				League l = LeagueById(p["leaid"]);
				List<JsonData> list = new List<JsonData>();
				for (int i = 0; i < l.Events.Count; i++) {
					list.Add(Obj("id", l.Events.Count - i, "type", 1, "detail", l.Events[i].Value, "time", l.Events[i].Key));
				}
				JsonData page = Page(list, (int)p["page"], 5);
				page["type"] = p["type"];
				return page;
			});
			On(1724, (p, s) => {
				Commander me = Me(s);
				Commander c = me.League.Members.Find(x => x.CityId == Convert.ToInt64(p["cid"].ToString()));
				if (me.Post != 1 || c == null || c == me) {
					return Obj("state", -1, "msg", "cannot expel this member");
				}
				State.Leave(c, "was expelled");
				return Obj("state", 1, "msg", c.Name + " was expelled.");
			});
			On(1728, (p, s) => {
				Commander c = Me(s);
				if (c.League == null || c.Post == 1) {
					return Obj("state", -1, "msg", "the leader cannot leave; dismiss the league");
				}
				State.Leave(c, "left the league");
				return Obj("state", 1, "msg", "You left the league.");
			});
			On(1723, (p, s) => {
				Commander c = Me(s);
				if (c.Post != 1) {
					return Obj("state", -1, "msg", "only the leader may dismiss");
				}
				League l = c.League;
				foreach (Commander m in l.Members.ToArray()) {
					State.Leave(m, "left as the league was dismissed");
				}
				State.Leagues.Remove(l);
				State.Leagues.ForEach(x => x.Opposed.Remove(l));
				return Obj("state", 1, "msg", "The league is dismissed.");
			});
			On(1726, (p, s) => {
				Commander me = Me(s);
				Commander c = State.Commanders.Find(x => x.CityId == Convert.ToInt64(p["icid"].ToString()));
				if (c == null || c.League != null || me.League.Invited.Contains(c)) {
					return Obj("state", -1, "msg", c == null ? "no such commander" : c.League != null ? c.Name + " is in a league" : c.Name + " is invited already");
				}
				me.League.Invited.Add(c);
				me.League.Log(me.Name + " invited " + c.Name + ".");
				Mail mail = State.AddMail(c, 1, me.Name, me.CityId, "Invitation", me.Name + " invites you to join " + me.League.Name + ".", Now());
				mail.SubClass = 1;
				mail.Params = me.League.Id + "@1";
				return Obj("state", 1, "msg", c.Name + " is invited.");
			});
			On(1729, (p, s) => {
				Commander me = Me(s);
				Mail mail = me.Mails.Find(m => m.Id == Convert.ToInt64(p["eid"].ToString()) && m.SubClass == 1);
				League l = mail == null ? null : State.Leagues.Find(x => mail.Params == x.Id + "@1");
				if (l == null || me.League != null || !l.Invited.Contains(me)) {
					return Obj("state", -1, "msg", me.League != null ? "already in a league" : "the invitation is no longer valid");
				}
				State.Join(l, me, 3);
				mail.Params = l.Id + "@0";
				return Obj("state", 2, "msg", "You joined " + l.Name + ".");
			});
			On(1309, (p, s) => {
				List<League> ranked = State.Leagues.OrderByDescending(l => l.Honor).ThenBy(l => l.Name).ToList();
				List<JsonData> list = new List<JsonData>();
				foreach (League l in ranked.Where(l => string.IsNullOrEmpty((string)p["skey"]) || l.Name.Contains((string)p["skey"]))) {
					int rank = ranked.IndexOf(l) + 1;
					list.Add(Obj("id", rank, "sort", rank, "lid", l.Id, "lname", l.Name, "admname", l.Members.Find(m => m.Post == 1).Name, "fame", l.Honor, "leahonor", l.Honor));
				}
				League mine = Me(s).League;
				JsonData page = Page(list, (int)p["page"], 10);
				page["mine"] = mine == null ? "-" : (ranked.IndexOf(mine) + 1).ToString();
				return page;
			});
			LeagueFightCommands();
		}

		/// <summary>Presents (resources given from one member's city to another's), opposition and conquest.</summary>
		void LeagueFightCommands() {
			On(1731, (p, s) => {
				Commander me = Me(s);
				Commander c = MemberOfCity(me, p["tcid"]);
				if (c == null) {
					return Obj("state", -1, "msg", "not a city of your league");
				}
				return Obj("state", 1, "trarescap", 1000, "desc", "Present resources to " + c.Name + ".", "tcid", c.CityId,
					"data", Arr(new[] { Obj("id", 10, "name", "Gold", "icon", 10, "cap", me.Gold), Obj("id", 6, "name", "Food", "icon", 6, "cap", me.Food),
						Obj("id", 7, "name", "Wood", "icon", 7, "cap", me.Wood) }));
			});
			On(1732, (p, s) => {
				Commander me = Me(s);
				Commander c = MemberOfCity(me, p["tcid"]);
				int[] counts = new int[3];
				foreach (JsonData item in p["data"]) {
					int index = Array.IndexOf(new[] { 10, 6, 7 }, (int)item["id"]);
					counts[index] += (int)item["count"];
				}
				if (c == null || c == me || counts[0] + counts[1] + counts[2] > 1000 || counts[0] > me.Gold || counts[1] > me.Food || counts[2] > me.Wood) {
					return Obj("state", -1, "msg", c == me ? "you cannot present to yourself" : "the present is refused");
				}
				me.Gold -= counts[0];
				me.Food -= counts[1];
				me.Wood -= counts[2];
				c.Gold += counts[0];
				c.Food += counts[1];
				c.Wood += counts[2];
				me.League.Log(me.Name + " presented " + c.Name + " with resources.");
				return Obj("state", 1, "msg", "The present is sent to " + c.Name + ".");
			});
			On(1718, (p, s) => {
				League l = LeagueById(p["leagueid"]);
				List<JsonData> list = new List<JsonData>();
				foreach (League o in l == null ? new List<League>() : l.Opposed) {
					if (string.IsNullOrEmpty((string)p["skey"]) || o.Name.Contains((string)p["skey"])) {
						list.Add(Obj("id", o.Id, "name", o.Name, "battlecount", o.Win + o.Lose, "win", o.Win, "lose", o.Lose, "exploits", o.Win * 10));
					}
				}
				JsonData page = Page(list, (int)p["page"], 5);
				page["desc"] = "Leagues at war with yours.";
				return page;
			});
			On(1730, (p, s) => {
				Commander me = Me(s);
				List<JsonData> list = new List<JsonData>();
				foreach (League o in State.Leagues) {
					if (o != me.League && (string.IsNullOrEmpty((string)p["skey"]) || o.Name.Contains((string)p["skey"]))) {
						list.Add(Obj("conlid", o.Id, "conname", o.Name, "conpoint", o.ConquerPoint, "honor", o.Honor));
					}
				}
				JsonData page = Page(list, (int)p["page"], 5);
				page["totalconpoint"] = (me.League == null ? 0 : me.League.ConquerPoint).ToString();
				page["desc"] = "Leagues your league may conquer.";
				return page;
			});
		}

		Commander MemberOfCity(Commander me, JsonData cid) {
			long id = Convert.ToInt64(cid.ToString());
			return me.League == null ? null : me.League.Members.Find(m => m.CityId == id);
		}

		League LeagueById(JsonData id) {
			long lid = Convert.ToInt64(id.ToString());
			return State.Leagues.Find(l => l.Id == lid);
		}

		/// <summary>Whether the commander holds what a requirement ("name amount-displayId") asks.</summary>
		static bool Has(Commander c, string requirement) {
			string[] parts = requirement.Split(' ', '-');
			int amount = int.Parse(parts[1]);
			return (parts[0] == "Gold" ? c.Gold : parts[0] == "Food" ? c.Food : c.Fame) >= amount;
		}

		JsonData Admit(Session s, JsonData p, bool pass) {
			Commander me = Me(s);
			Commander c = me.League.Applicants.Find(x => x.Aid == Convert.ToInt64(p["id"].ToString()));
			if (me.Post != 1 || c == null || (pass && c.League != null)) {
				return Obj("state", -1, "msg", c == null ? "no such applicant" : "cannot admit this applicant");
			}
			if (pass) {
				State.Join(me.League, c, 3);
			} else {
				me.League.Applicants.Remove(c);
				me.League.Log(c.Name + " was refused.");
			}
			return Obj("state", 1, "msg", c.Name + (pass ? " joined the league." : " was refused."));
		}

		JsonData Members(List<Commander> members, JsonData p) {
			List<JsonData> list = new List<JsonData>();
			for (int i = 0; i < members.Count; i++) {
				list.Add(MemberData(members[i], i + 1));
			}
			return Page(list, p.ContainsKey("page") ? (int)p["page"] : 1, 5);
		}

		JsonData LeagueData(League l) {
			Commander leader = l.Members.Find(m => m.Post == 1);
			int rank = State.Leagues.FindAll(x => x.Honor > l.Honor).Count + 1;
			return Obj("id", l.Id, "name", l.Name, "flag", "", "desc", l.Desc, "level", l.Level, "honor", l.Honor, "rank", rank.ToString(),
				"memnum", l.Members.Count, "menmax", State.MemberMax, "admid", leader == null ? 0 : leader.Aid, "admname", leader == null ? "" : leader.Name,
				"leahonor", l.Honor, "lealevel", l.Level, "state", 1, "warst", 0, "cropaddit", 0.05, "expaddit", 0.05, "trares", 1000);
		}

		JsonData MemberData(Commander c, int sort) {
			League l = c.League;
			return Obj("id", c.Aid, "cid", c.CityId, "avatar", c.Avatar, "name", c.Name, "level", c.Level, "batsta", 1, "online", 1, "honor", 0,
				"leaid", l == null ? 0 : l.Id, "leaname", l == null ? "" : l.Name, "leahonor", l == null ? 0 : l.Honor, "lealevel", l == null ? 0 : l.Level,
				"leapost", c.Post, "ranking", Obj("mine", "-", "win", 0, "lose", 0), "win", 0, "lose", 0, "rank", "-", "fame", c.Fame, "protime", 0,
				"nowartime", 0, "actpoint", 1, "result", 0, "levellimit", "", "sortid", sort, "posname", c.Post == 1 ? "Leader" : c.Post == 3 ? "Member" : "");
		}

		/// <summary>A page (from 1; 0 or less asks for the first) of psize items, with the page count as sum.</summary>
		static JsonData Page(List<JsonData> items, int page, int psize) {
			int pages = Math.Max(1, (items.Count + psize - 1) / psize);
			page = Math.Min(Math.Max(page, 1), pages);
			int from = (page - 1) * psize;
			return Obj("state", 1, "page", page, "psize", psize, "sum", pages, "data", Arr(items.GetRange(from, Math.Min(psize, items.Count - from))));
		}
	}
}
