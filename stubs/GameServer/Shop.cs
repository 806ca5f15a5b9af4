// Stand-in for the game server's commands of the quick menu and the ranks: missions 2700-2702 and the
// count of missions to reward (310 type 4), daily
// sign-in 3501, the prize draw 3400-3403, the PVP battle's draw 2600/2601, the shop's goods 1005, VIP 2900/2901, redeem codes 1031,
// orders 1014/1015 with their recovery list 1008/1009, and the five rank lists 1303-1311. Rewards and
// costs change the commander's resources, so the city's resource load (301) shows them.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		static readonly string[] prizeNames = { "gold", "food", "wood", "cash" };
		readonly Random draw = new Random(15);

		void ShopCommands() {
			Func<JsonData, Session, JsonData> unread = commands[310];
			On(310, (p, s) => (int)p["type"] != 4 ? unread(p, s) : Obj("state", 1, "type", 4, "unread", MissionsOf(Me(s)).Count(m => m.Done)));
			On(2700, (p, s) => {
				Commander c = Me(s);
				int type = (int)p["type"];
				List<JsonData> list = MissionsOf(c).Where(m => m.Type == type)
					.Select(m => Obj("ctid", m.Ctid, "tid", m.Ctid, "tname", m.Name, "type", m.Type, "state", m.Done ? 2 : 1)).ToList();
				return Obj("state", 1, "type", type, "page", 0, "sum", list.Count > 0 ? 1 : 0, "data", Arr(list));
			});
			On(2701, (p, s) => {
				Mission m = MissionsOf(Me(s)).Find(x => x.Ctid == Convert.ToInt64(p["ctid"].ToString()));
				if (m == null) {
					return Obj("state", -1, "msg", "No such mission.");
				}
				JsonData reward = Obj("itemId", 1, "class", 1, "subcla", 0, "display", Array.IndexOf(prizeNames, m.Reward), "name", m.Reward, "count", m.Amount);
				return Obj("state", 1, "data", Obj("ctid", m.Ctid, "tid", m.Ctid, "cid", Me(s).CityId, "state", m.Done ? 2 : 1, "tname", m.Name,
					"type", m.Type, "desc", m.Target, "target", Arr(new[] { Obj("state", m.Done ? 1 : 0, "desc", m.Target) }), "reward", Arr(new[] { reward })));
			});
			On(2702, (p, s) => {
				Commander c = Me(s);
				Mission m = MissionsOf(c).Find(x => x.Ctid == Convert.ToInt64(p["ctid"].ToString()));
				if (m == null || !m.Done) {
					return Obj("state", -1, "msg", "The mission is not done yet.");
				}
				Credit(c, m.Reward, m.Amount);
				c.Missions.Remove(m);
				return Obj("state", 1, "type", m.Type);
			});
			On(3501, (p, s) => {
				Commander c = Me(s);
				long today = Now() / 86400;
				string msg = "";
				int state = 1;
				if ((int)p["sign"] == 1) {
					if (c.SignedOn == today) {
						state = -1;
						msg = "You have signed in today.";
					} else {
						c.SignedOn = today;
						c.SignedDays++;
						Credit(c, "gold", 100 * c.SignedDays);
						msg = "Signed in: day " + c.SignedDays + ", " + 100 * c.SignedDays + " gold.";
					}
				}
				DateTime now = DateTime.UtcNow;
				List<JsonData> rewards = new List<JsonData>();
				for (int i = 1; i <= 5; i++) {
					rewards.Add(Obj("itemid", i, "name", "Gold", "count", 100 * i, "display", 1));
				}
				return Obj("state", state, "msg", msg, "issign", c.SignedOn == today ? 1 : 0, "signnum", c.SignedDays,
					"month", DateTime.DaysInMonth(now.Year, now.Month), "data", Arr(rewards));
			});
			On(3400, (p, s) => Prizes(Me(s), 1));
			On(3403, (p, s) => {
				Commander c = Me(s);
				if (!Pay(c, RefreshCost(c))) {
					return Obj("state", -1, "msg", "Not enough cash to refresh the prizes.");
				}
				c.Refreshes++;
				c.Prizes.Clear();
				return Prizes(c, 1);
			});
			On(3401, (p, s) => {
				Commander c = Me(s);
				if (c.Drawing || !Pay(c, StartCost(c))) {
					return Obj("state", -1, "msg", "Not enough cash to draw.");
				}
				c.Drawing = true;
				return Obj("state", 1);
			});
			On(3402, (p, s) => {
				Commander c = Me(s);
				List<Prize> left = c.Prizes.Where(x => !x.Opened).ToList();
				if (!c.Drawing || left.Count == 0) {
					return Obj("state", -1, "msg", "Start a draw first.");
				}
				Prize won = left[draw.Next(left.Count)];
				won.Opened = true;
				c.Drawing = false;
				c.Draws++;
				Credit(c, won.Reward, won.Amount);
				return Obj("state", 1, "lerid", won.Lerid, "timeleft", left.Count - 1, "nexttimestartcost", StartCost(c), "nexttimerefreshcost", RefreshCost(c));
			});
			On(2600, (p, s) => {
				Commander c = Me(s);
				if (c.PvpDraws == 0) {
					return Obj("state", -1, "msg", "No draw left.");
				}
				if (c.PvpPrizes.Count == 0) {
					for (int i = 0; i < 5; i++) {
						int kind = draw.Next(prizeNames.Length), amount = prizeNames[kind] == "cash" ? 10 * (1 + draw.Next(5)) : 100 * (1 + draw.Next(10));
						c.PvpPrizes.Add(new Prize { Lerid = kind + 1, Reward = prizeNames[kind], Amount = amount });
					}
				}
				return Obj("state", 1, "data", Arr(c.PvpPrizes.Select(x => Obj("id", x.Lerid, "count", x.Amount, "icon", x.Lerid, "itelevel", 0, "class", 1)).ToList()));
			});
			On(2601, (p, s) => {
				Commander c = Me(s);
				Prize won = c.PvpPrizes.Find(x => x.Lerid == (int)p["reward"]["id"] && x.Amount == (int)p["reward"]["count"]);
				if (won == null) {
					return Obj("state", -1, "msg", "No such prize on offer.");
				}
				if (!Pay(c, (int)p["cost"])) {
					return Obj("state", -1, "msg", "Not enough cash to rule cards out.");
				}
				Credit(c, won.Reward, won.Amount);
				c.PvpDraws--;
				c.PvpPrizes.Clear();
				return Obj("state", 1);
			});
			On(1005, (p, s) => {
				List<JsonData> goods = new List<JsonData>();
				int[] amounts = { 60, 300, 980 };
				for (int i = 0; i < amounts.Length; i++) {
					goods.Add(Obj("gid", i + 1, "name", amounts[i] + " cash", "type", p["type"], "itemid", 0, "sprice", amounts[i] / 10.0, "bprice", amounts[i] / 10.0,
						"stime", 0, "etime", 0, "sortid", i, "desc", amounts[i] + " cash for " + amounts[i] / 10 + " CNY", "count", amounts[i],
						"productid", "1@cash" + amounts[i], "icon", i + 1, "hot", i == 2 ? 1 : 0));
				}
				return Obj("state", 1, "type", p["type"], "curcash", Me(s).Cash, "arrdata", Arr(goods));
			});
			On(2900, (p, s) => {
				Commander c = Me(s);
				bool vip = c.VipExpire > Now();
				return Obj("state", 1, "vipstate", vip ? 1 : 0, "date", Arr(new[] { VipData(c) }));
			});
			On(2901, (p, s) => {
				Commander c = Me(s);
				if (!Pay(c, 300)) {
					return Obj("state", -1, "msg", "Not enough cash.");
				}
				c.VipExpire = Now() + 30 * 86400;
				return Obj("state", 1);
			});
			On(1031, (p, s) => {
				string code = (string)p["rc"];
				KeyValuePair<string, int> reward;
				if (!State.Codes.TryGetValue(code ?? "", out reward)) {
					return Obj("state", -1, "msg", "Unknown code.");
				}
				if (!State.UsedCodes.Add(code)) {
					return Obj("state", -1, "msg", "This code has been used.");
				}
				Credit(Me(s), reward.Key, reward.Value);
				return Obj("state", 1, "msg", "Redeemed: " + reward.Value + " " + reward.Key + ".");
			});
			On(1014, (p, s) => {
				Commander c = Me(s);
				int gid = (int)p["gid"];
				Order order = new Order { Prid = State.NextId(), Gid = gid, Name = (string)p["productid"], Price = gid * 10, Time = Now() };
				c.Orders.Add(order);
				return Obj("state", 1, "orderid", "O" + order.Prid, "prid", order.Prid);
			});
			On(1015, (p, s) => {
				Commander c = Me(s);
				Order order = c.Orders.Find(o => o.Prid == Convert.ToInt64(p["prid"].ToString()));
				if (order == null || !order.Paid) {
					return Obj("state", -1, "msg", "The order is not paid.");
				}
				c.Orders.Remove(order);
				Credit(c, "cash", (int)order.Price * 10);
				return Obj("state", 1);
			});
			On(1008, (p, s) => {
				Commander c = Me(s);
				return Obj("state", 1, "data", Arr(c.Orders.Select(o => Obj("prid", o.Prid, "cid", c.CityId, "gid", o.Gid, "name", o.Name,
					"purtime", o.Time, "iapstate", o.Paid ? 1 : 0, "serstate", 0, "price", o.Price, "productId", o.Name))));
			});
			On(1009, (p, s) => {
				Me(s).Orders.RemoveAll(o => o.Prid == Convert.ToInt64(p["prid"].ToString()));
				return Obj("state", 1, "prid", p["prid"]);
			});
			On(1303, (p, s) => Rank(p, s, c => c.Fame, c => Obj("cid", c.CityId, "name", c.Name, "level", c.Level, "fame", c.Fame, "honour", 0,
				"pos", PostName(c), "lname", LeagueName(c))));
			On(1305, (p, s) => {
				int sgid = (int)p["sgid"];
				return Rank(p, s, c => c.MiniGameBest.GetValueOrDefault(sgid, -1),
					c => Obj("cid", c.CityId, "name", c.Name, "level", c.Level, "point", c.MiniGameBest[sgid], "cretim", Now()), c => c.MiniGameBest.ContainsKey(sgid));
			});
			// The week's (type 1), the month's (2) or all (3) wins and losses.
			On(1307, (p, s) => {
				int type = (int)p["type"];
				return Rank(p, s, c => c.PvpCount(type, true), c => Obj("cid", c.CityId, "name", c.Name, "level", c.Level, "cretim", Now(),
					"win", c.PvpCount(type, true), "lose", c.PvpCount(type, false), "lname", LeagueName(c)));
			});
			On(1311, (p, s) => Rank(p, s, Fighting, c => Obj("cid", c.CityId, "name", c.Name, "gfighting", 100 * c.Level, "fighting", Fighting(c),
				"honour", 0, "pos", PostName(c), "gname", LeagueName(c))));
		}

		/// <summary>The monthly card, with the commander's expiry.</summary>
		static JsonData VipData(Commander c) {
			return Obj("vid", 1, "vname", "Monthly card", "desc", "30 days of VIP", "costcash", 300, "durtime", 30 * 86400, "cvid", 1,
				"cid", c.CityId, "expire", c.VipExpire, "cretime", Now(), "privlege", "1@Faster building$Build 10% faster&2@Faster training$Train 10% faster");
		}

		Commander Me(Session s) {
			return State.CommanderByAid(s.AccountId);
		}

		/// <summary>
		/// The commanders of the session's server (those the list counts), best first by the list's measure (then by name), with
		/// the player's own place as "mine"; a searched name keeps only the rows that hold it, each at its place; ten rows a page.
		/// </summary>
		JsonData Rank(JsonData p, Session s, Func<Commander, int> measure, Func<Commander, JsonData> row, Func<Commander, bool> counted = null) {
			List<Commander> ranked = State.Commanders.Where(c => c.ServerId == s.Server.Id && (counted == null || counted(c)))
				.OrderByDescending(measure).ThenBy(c => c.Name).ToList();
			string name = p.ContainsKey("name") ? (string)p["name"] : "";
			List<JsonData> list = new List<JsonData>();
			foreach (Commander c in ranked.Where(c => c.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)) {
				JsonData item = row(c);
				int place = ranked.IndexOf(c) + 1;
				item["id"] = place;
				item["sort"] = place;
				list.Add(item);
			}
			int mine = ranked.IndexOf(Me(s)) + 1;
			JsonData page = Page(list, (int)p["page"], 10);
			page["type"] = p.ContainsKey("type") ? p["type"] : 0;
			page["sgid"] = p.ContainsKey("sgid") ? p["sgid"] : 0;
			page["mine"] = mine == 0 ? "-" : mine.ToString();
			return page;
		}

		/// <summary>A commander's fighting capacity: a thousand a level and one a gate won.</summary>
		static int Fighting(Commander c) {
			return 1000 * c.Level + c.Won;
		}

		List<Mission> MissionsOf(Commander c) {
			if (!c.MissionsSeeded) {
				c.MissionsSeeded = true;
				PVEGateInfo hulao = State.PVEGates.Find(g => g.Name == "Hulao Pass");
				c.Missions.Add(new Mission { Ctid = State.NextId(), Type = 1, Name = "Build the barracks", Target = "Have a barracks in the city",
					Met = () => c.Buildings.Exists(b => b.Bid == 7 && b.Level > 0), Reward = "gold", Amount = 500 });
				c.Missions.Add(new Mission { Ctid = State.NextId(), Type = 1, Name = "Take Hulao Pass", Target = "Win the gate of Hulao Pass",
					Met = () => Progress(c, 0, hulao.Id) != null, Reward = "cash", Amount = 50 });
				c.Missions.Add(new Mission { Ctid = State.NextId(), Type = 3, Name = "Daily harvest", Target = "Collect food once today",
					Met = () => c.HarvestedOn == Now() / 86400, Reward = "food", Amount = 300 });
				c.Missions.Add(new Mission { Ctid = State.NextId(), Type = 3, Name = "Daily drill", Target = "Train 100 soldiers today", Met = () => {
					State.Settle(c, Now());
					return c.DrilledOn == Now() / 86400 && c.DrilledToday >= 100;
				}, Reward = "wood", Amount = 300 });
			}
			return c.Missions;
		}

		/// <summary>The eight prizes of the draw, made anew after a refresh; a draw is open while some prize is left.</summary>
		JsonData Prizes(Commander c, int state) {
			if (c.Prizes.Count == 0) {
				for (int i = 0; i < 8; i++) {
					string reward = prizeNames[(i + c.Refreshes) % prizeNames.Length];
					int amount = reward == "cash" ? 10 * (i + 1) : 200 * (i + 1);
					c.Prizes.Add(new Prize { Lerid = State.NextId(), Title = amount + " " + reward, Reward = reward, Amount = amount });
				}
			}
			List<JsonData> items = c.Prizes.Select(x => Obj("lerid", x.Lerid, "state", x.Opened ? 0 : 1, "icon", x.Reward, "title", x.Title, "desc", x.Title)).ToList();
			return Obj("state", state, "items", Arr(items), "lotterystate", c.Drawing ? 1 : 0, "timeleft", c.Prizes.Count(x => !x.Opened),
				"refreshcost", RefreshCost(c), "nexttimestartcost", StartCost(c), "nexttimerefreshcost", RefreshCost(c));
		}

		static int StartCost(Commander c) {
			return 20 + 10 * c.Draws;
		}

		static int RefreshCost(Commander c) {
			return c.Refreshes == 0 ? 0 : 10;
		}

		/// <summary>Takes the cash if the commander has it.</summary>
		static bool Pay(Commander c, int cash) {
			if (c.Cash < cash) {
				return false;
			}
			c.Cash -= cash;
			return true;
		}

		static void Credit(Commander c, string resource, int amount) {
			switch (resource) {
			case "gold": c.Gold += amount; break;
			case "food": c.Food += amount; break;
			case "wood": c.Wood += amount; break;
			case "cash": c.Cash += amount; break;
			}
		}
	}
}
