// Stand-in for the game server's government and campaign commands: the server list 107 (the session's
// server as currserver, every server in data) and the campaign map 900 (one chapter of three gates:
// those the commander has won are occupied, the next is open, the rest locked).
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		static readonly string[] gates = { "Zhuo County", "Guangzong", "Xingyang" };

		void GovCommands() {
			On(107, (p, s) => {
				List<JsonData> list = new List<JsonData>();
				foreach (GameServer server in State.Servers) {
					list.Add(ServerData(server));
				}
				return Obj("state", 1, "currserver", ServerData(s.Server), "data", Arr(list));
			});
			On(900, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				List<JsonData> list = new List<JsonData>();
				for (int i = 0; i < gates.Length; i++) {
					int state = i < c.Won ? 1 : i == c.Won ? 2 : 3;
					list.Add(Obj("id", i + 1, "name", gates[i], "level", i + 1, "mstate", state, "story", "The road to " + gates[i] + ".",
						"chapt", 1, "secti", i + 1, "hscore", i < c.Won ? 30 : 0));
				}
				return Obj("state", 1, "chapter", Arr(new[] { Obj("chaid", 1, "chanum", "Chapter 1", "chaname", "Yellow Turbans", "state", 1) }),
					"data", Arr(list));
			});
		}

		static JsonData ServerData(GameServer server) {
			return Obj("sid", server.Id, "appid", 1, "name", server.Name, "ipaddress", server.Url, "port", "", "desc", server.Name,
				"sort", server.Id, "serverid", server.Id, "serverstate", server.ServerState, "newflag", server.Id == 2 ? 1 : 0, "state", server.State);
		}
	}
}
