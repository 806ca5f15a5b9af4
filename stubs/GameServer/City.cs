// Stand-in for the game server's city commands that the city scene sends on entry: city info 300 (as the world map seats it),
// city resources 301, building list 304, device token 108, the chat login 1903 and the battle warnings
// 826 (the upgrading list 2400 is in Buildings.cs; the attacks that 826 lists are in Map.cs). The chat queue 1905 and the unread count 310 are in Mail.cs.
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class Commander {
		/// <summary>The device that the commander's notices go to (108).</summary>
		public string DeviceToken;
		public int Device;
	}

	public partial class Server {
		void CityCommands() {
			On(300, (p, s) => {
				Commander c = CommanderOfCity(p, "id", s);
				JsonData city = CityData(c);
				city["state"] = 1;
				return city;
			});
			On(301, (p, s) => {
				Commander c = CommanderOfCity(p, "cid", s);
				return Obj("state", 1, "cityid", c.CityId, "gold", c.Gold, "food", c.Food, "wood", c.Wood, "stone", 0, "iron", c.Iron, "cash", c.Cash,
					"skpoint", c.SkillPoints, "actpoint", c.ActPoint, "maxactpoint", 20, "pocap", 100, "focap", State.Capacity(c), "wocap", State.Capacity(c), "ircap", 5000, "stcap", 5000,
					"defcap", 100, "gencap", 5, "genseekcap", 3, "deacap", 1000, "fame", c.Fame, "truce", Obj("state", 1, "finish", 0));
			});
			On(304, (p, s) => {
				Commander c = CommanderOfCity(p, "cid", s);
				List<JsonData> list = new List<JsonData>();
				foreach (Building b in c.Buildings) {
					list.Add(BuildingData(b));
				}
				return Obj("state", 1, "svrtime", Now(), "data", Arr(list));
			});
			On(108, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				if (c != null) {
					c.DeviceToken = (string)p["token"];
					c.Device = (int)p["device"];
				}
				return Obj("state", 1);
			});
			On(1903, (p, s) => Obj("state", 1, "jid", s.Id));
			On(826, (p, s) => Obj("state", 1, "sid", p["sid"], "systime", Now(), "data", Warnings(s)));
		}

		static JsonData Empty() {
			return Arr(new JsonData[0]);
		}

		/// <summary>The commander of the city named in the request, else the session's.</summary>
		Commander CommanderOfCity(JsonData p, string key, Session s) {
			long cid = p.ContainsKey(key) ? long.Parse(p[key].ToString()) : -1;
			return State.Commanders.Find(c => c.CityId == cid) ?? State.CommanderByAid(s.AccountId);
		}
	}
}
