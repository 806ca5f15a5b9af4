// Stand-in for the game server's government commands: the server list 107 (the session's server as
// currserver, every server in data). The campaign map 900 is in PVE.cs.
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		void GovCommands() {
			On(107, (p, s) => {
				List<JsonData> list = new List<JsonData>();
				foreach (GameServer server in State.Servers) {
					list.Add(ServerData(server));
				}
				return Obj("state", 1, "currserver", ServerData(s.Server), "data", Arr(list));
			});
		}

		static JsonData ServerData(GameServer server) {
			return Obj("sid", server.Id, "appid", 1, "name", server.Name, "ipaddress", server.Url, "port", "", "desc", server.Name,
				"sort", server.Id, "serverid", server.Id, "serverstate", server.ServerState, "newflag", server.Id == 2 ? 1 : 0, "state", server.State);
		}
	}
}
