// Stand-in for the game server's login commands: gate login 105, account login 100, random name 103,
// name check 104, commander registration 102, the player info load 200 and the e-mail bind notice 3301.
using System;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		static readonly string[][] randomNames = {
			new[] { "ZhaoYun", "MaChao", "ZhangFei", "GuanYu", "HuangGai", "XuChu" },
			new[] { "DiaoChan", "XiaoQiao", "DaQiao", "SunShang", "CaiWenji", "ZhenJi" },
		};
		int randomName;

		void LoginCommands() {
			On(105, (p, s) => {
				s.Lid = (string)p["seid"];
				return Obj("state", 1, "lid", s.Lid, "rdurl", State.Servers[0].Url, "svrid", State.Servers[0].Id.ToString());
			});
			On(100, (p, s) => {
				// A closed server (state 1, Protocol.SERVER_STATE.SERVER_ISCLOSED) refuses the login: the gate shows the message.
				if (s.Server.State == 1) {
					return Obj("state", -2, "aid", -1, "redeemenabled", 1, "svrtime", Now(), "msg", s.Server.Name + " is closed for maintenance.");
				}
				s.Lid = (string)p["lid"];
				Commander commander = State.CommanderOf(s.Lid, s.Server.Id);
				s.AccountId = commander == null ? -1 : commander.Aid;
				return Obj("state", commander == null ? -1 : 1, "aid", s.AccountId, "redeemenabled", 1, "svrtime", Now(), "msg", "");
			});
			On(103, (p, s) => {
				string[] names = randomNames[(int)p["gender"] == 2 ? 1 : 0];
				for (int i = 0; i < names.Length; i++) {
					string name = names[randomName++ % names.Length];
					if (!State.TakenNames.Contains(name)) {
						return Obj("state", 1, "name", name);
					}
				}
				return Obj("state", -1, "msg", "no free name");
			});
			On(104, (p, s) => State.TakenNames.Contains((string)p["cname"]) ? Obj("state", -1, "msg", "name already used") : Obj("state", 1));
			On(102, (p, s) => {
				string name = (string)p["name"];
				if (string.IsNullOrEmpty(name) || State.TakenNames.Contains(name)) {
					return Obj("state", -1, "msg", "name already used");
				}
				if (State.CommanderOf((string)p["lid"], s.Server.Id) != null) {
					return Obj("state", -1, "msg", "commander already registered");
				}
				Commander commander = State.AddCommander((string)p["lid"], s.Server.Id, name, (int)p["ava"]);
				s.AccountId = commander.Aid;
				return Obj("state", 1, "aid", commander.Aid);
			});
			On(3301, (p, s) => {
				s.Email = (string)p["email"];
				return Obj("state", 1);
			});
			On(200, (p, s) => {
				long aid = Convert.ToInt64(p["aid"].ToString());
				Commander c = State.CommanderByAid(aid >= 0 ? aid : s.AccountId);
				if (c == null) {
					return Obj("state", -1, "msg", "no commander");
				}
				JsonData data = Obj("level", c.Level, "honor", 0, "leahonor", c.League == null ? 0 : c.League.Honor, "lealevel", c.League == null ? 0 : c.League.Level,
					"leapost", c.Post, "leaid", c.League == null ? 0 : c.League.Id, "leaname", LeagueName(c),
					"ranking", Obj("mine", "-", "win", 0, "lose", 0));
				JsonData config = Obj("vip", 1, "switch1", 1, "switch2", 0, "switch3", 1, "leaguelevel", 3, "blacklist", "", "pvpsyncinterval", 1.0);
				return Obj("state", 1, "name", c.Name, "avatar", c.Avatar, "fame", c.Fame, "posid", c.Post, "posname", PostName(c), "cid", c.CityId,
					"pvplevel", 5, "hardmode_rlevel", 1, "data", data, "serverconfig", config, "updatecityname", RenameCash, "generalfigcap", 5);
			});
		}

		/// <summary>A commander's post as the lists name it: his league post, a commoner outside a league.</summary>
		static string PostName(Commander c) {
			return c.League == null ? "Commoner" : c.Post == 1 ? "Leader" : "Member";
		}

		/// <summary>The name of a commander's league, "" outside a league.</summary>
		static string LeagueName(Commander c) {
			return c.League == null ? "" : c.League.Name;
		}

		internal static long Now() {
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
