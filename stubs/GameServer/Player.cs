// Stand-in for the game server's answers about the player's own state: the city resources 301 carry the
// commander's action points, skill points and truce (state 2 while it runs), and the goods 1005 of type
// 10 (truce) and 11 (action points) with buying them 1006 for cash; other goods types stay the shop's.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class Commander {
		public int SkillPoints = 2;
		public long TruceEnd;
	}

	public partial class Server {
		/// <summary>Goods of type 10 (hours of truce) and 11 (action points): amount and cash price.</summary>
		static readonly Dictionary<int, int[][]> goods = new Dictionary<int, int[][]> {
			{ 10, new[] { new[] { 8, 50 }, new[] { 24, 120 } } },
			{ 11, new[] { new[] { 5, 10 }, new[] { 20, 30 } } },
		};

		void PlayerCommands() {
			Func<JsonData, Session, JsonData> resources = commands[301];
			On(301, (p, s) => {
				JsonData reply = resources(p, s);
				Commander c = CommanderOfCity(p, "cid", s);
				reply["actpoint"] = c.ActPoint;
				reply["skpoint"] = c.SkillPoints;
				reply["truce"] = Obj("state", c.TruceEnd > Now() ? 2 : 1, "finish", c.TruceEnd);
				return reply;
			});
			Func<JsonData, Session, JsonData> shopGoods;
			commands.TryGetValue(1005, out shopGoods);
			On(1005, (p, s) => {
				int type = (int)p["type"];
				if (!goods.ContainsKey(type)) {
					return shopGoods(p, s);
				}
				Commander c = State.CommanderByAid(s.AccountId);
				List<JsonData> list = new List<JsonData>();
				for (int i = 0; i < goods[type].Length; i++) {
					int amount = goods[type][i][0];
					string name = type == 10 ? amount + " hours of truce" : amount + " action points";
					list.Add(Obj("gid", i + 1, "name", name, "type", type, "itemid", 0, "sprice", goods[type][i][1], "bprice", goods[type][i][1],
						"stime", 0, "etime", 0, "sortid", i, "desc", name, "count", amount, "productid", ""));
				}
				return Obj("state", 1, "type", type, "curcash", c.Cash, "arrdata", Arr(list),
					"objdata", Obj("state", c.TruceEnd > Now() ? 2 : 1, "finish", c.TruceEnd));
			});
			On(1006, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				int type = (int)p["type"], id = (int)p["id"];
				if (!goods.ContainsKey(type) || id < 1 || id > goods[type].Length) {
					return Obj("state", -1, "msg", "No such goods.");
				}
				int[] item = goods[type][id - 1];
				if (c.Cash < item[1]) {
					return Obj("state", -1, "msg", "Not enough cash.");
				}
				c.Cash -= item[1];
				if (type == 10) {
					c.TruceEnd = Math.Max(c.TruceEnd, Now()) + item[0] * 3600;
				} else {
					c.ActPoint += item[0];
				}
				return Obj("state", 1);
			});
		}
	}
}
