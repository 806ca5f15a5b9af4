// Stand-in for the game server's government info command: the city rename 302, which costs the rename
// cash that the player info (200) names and is refused for a used name or too little cash. The city
// shows its lord's name, so the commander takes the new name. The player info lists the player's VIP
// (vipdate) while it lasts, which the player panel's VIP icon shows. The seed adds a guest: the device
// account W100003 with no e-mail, whose commander MaTeng is on server 1 with 400 cash (enough for VIP).
using System;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		public const int RenameCash = 50;

		void GovInfoCommands() {
			On(302, (p, s) => {
				Commander c = CommanderOfCity(p, "cid", s);
				string name = (string)p["name"];
				if (string.IsNullOrEmpty(name) || State.TakenNames.Contains(name)) {
					return Obj("state", -1, "msg", "name already used");
				}
				if (c.Cash < RenameCash) {
					return Obj("state", -1, "msg", "not enough cash");
				}
				c.Cash -= RenameCash;
				State.TakenNames.Remove(c.Name);
				State.TakenNames.Add(name);
				c.Name = name;
				return Obj("state", 1, "name", name);
			});
			Func<JsonData, Session, JsonData> player = commands[200];
			On(200, (p, s) => {
				JsonData reply = player(p, s);
				Commander c = reply.ContainsKey("cid") ? State.Commanders.Find(x => x.CityId == Convert.ToInt64(reply["cid"].ToString())) : null;
				if (c != null && c.VipExpire > Now()) {
					reply["vipdate"] = Arr(new[] { VipData(c) });
				}
				return reply;
			});
		}
	}

	public partial class State {
		void SeedGov() {
			Accounts.Add(new Account { Id = "W100003", Username = "guest100003" });
			AddCommander("ACC-WS-W100003", 1, "MaTeng", 3).Cash = 400;
			SeedMarket();
			SeedWall();
		}
	}
}
