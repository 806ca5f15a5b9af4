// Stand-in for the game server's PVP commands: the war-merit rank 701 (the session's server's commanders
// by PVP wins, with the player's own place), the cities near the player 702 (the others of his district on
// the world map) and the enemies on offer 703 (the other commanders of the server), a city's detail 704 (its
// rank, wins and the action points an attack costs), and the attack on a city,
// the expedition 801 of mode 2: it costs action points, takes the troops sent and starts a battle that
// both cities' battle warnings (826, Map.cs) list, the attacker's as faction 1, from now for an hour.
// The world map (scene 17) sends 701 to 704 too: 701 with a district (disid) gets that page of the map
// (WorldMap.cs), 703 with a name the lords whose name holds it; 702's rows and 704 carry both forms, the
// map's and the PVP panel's (the league map's 704 reads the PVP form), from the same state.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class Commander {
		public int PvpWon;
		public int PvpLost;
		/// <summary>When each PVP battle fought here ended (seconds) and whether it was won.</summary>
		public List<KeyValuePair<long, bool>> PvpFought = new List<KeyValuePair<long, bool>>();

		/// <summary>The wins (or losses) that the PVP rank's type counts: 1 the last week's, 2 the last month's, 3 all.</summary>
		public int PvpCount(int type, bool won) {
			if (type != 1 && type != 2) {
				return won ? PvpWon : PvpLost;
			}
			long since = Server.Now() - (type == 1 ? 7 : 30) * 86400L;
			return PvpFought.FindAll(f => f.Key >= since && f.Value == won).Count;
		}
	}

	public partial class Attack {
		/// <summary>1: this city attacks, 2: it is attacked.</summary>
		public int Faction = 2;
		/// <summary>The troops the attacker sent, by troop id.</summary>
		public Dictionary<long, int> Sent = new Dictionary<long, int>();
	}

	public partial class Server {
		void PVPCommands() {
			On(701, (p, s) => {
				if (p.ContainsKey("disid")) {
					return MapPage(p, s);
				}
				Commander me = Me(s);
				List<Commander> ranked = Ranked(s);
				List<JsonData> list = new List<JsonData>();
				foreach (Commander c in ranked) {
					list.Add(PvpData(c, list.Count + 1));
				}
				return Obj("state", 1, "data", Arr(list), "self", Obj("mine", (ranked.IndexOf(me) + 1).ToString(), "win", me.PvpWon, "lose", me.PvpLost));
			});
			On(702, (p, s) => {
				Commander me = CommanderOfCity(p, "cid", s);
				List<Commander> near = State.MapCities(s.Server.Id).FindAll(c => c.District == me.District && c != me);
				return Obj("state", 1, "data", Arr(near.ConvertAll(c => PvpData(c, 0))));
			});
			On(703, (p, s) => {
				string name = p.ContainsKey("name") ? (string)p["name"] : null;
				List<Commander> found = name == null ? Rivals(s, Me(s))
					: Rivals(s, null).FindAll(c => name.Length > 0 && c.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
				return Obj("state", 1, "data", Arr(found.ConvertAll(c => PvpData(c, 0))));
			});
			On(704, (p, s) => {
				Commander c = State.Commanders.Find(x => x.CityId == Long(p["cid"]));
				JsonData d = Obj("state", -1, "msg", "No such city.");
				if (c != null) {
					d = CityData(c);
					d["state"] = 1;
					d["data"] = PvpData(c, Ranked(s).IndexOf(c) + 1);
				}
				if (p.ContainsKey("sid")) {
					d["sid"] = p["sid"];
				}
				return d;
			});
			Func<JsonData, Session, JsonData> expedition = commands[801];
			On(801, (p, s) => (int)p["mode"] == 2 ? AttackCity(p, s) : expedition(p, s));
		}

		/// <summary>The commanders of the session's server by PVP wins, the war-merit rank.</summary>
		List<Commander> Ranked(Session s) {
			List<Commander> ranked = Rivals(s, null);
			ranked.Sort((a, b) => b.PvpWon - a.PvpWon);
			return ranked;
		}

		/// <summary>The commanders of the session's server, but one.</summary>
		List<Commander> Rivals(Session s, Commander but) {
			return State.Commanders.FindAll(c => c.ServerId == s.Server.Id && c != but && c.CityId > 0);
		}

		JsonData PvpData(Commander c, int rank) {
			JsonData d = MemberData(c, 0);
			d["ranking"] = Obj("mine", rank.ToString(), "win", c.PvpWon, "lose", c.PvpLost);
			d["win"] = c.PvpWon;
			d["lose"] = c.PvpLost;
			d["rank"] = rank.ToString();
			d["actpoint"] = ApCost;
			d["avata"] = c.Avatar;
			return d;
		}

		JsonData AttackCity(JsonData p, Session s) {
			Commander me = Me(s);
			Commander target = State.Commanders.Find(c => c.CityId == Long(p["eobj"]["ecid"]));
			if (target == null || target == me) {
				return Obj("state", -1, "msg", "No such city.");
			}
			if (me.ActPoint < ApCost) {
				return Obj("state", -1, "msg", "not enough action points");
			}
			Attack attack = new Attack { Bid = State.NextId(), Enemy = target.Name, Start = Now(), Duration = 3600, SceneId = 1, Faction = 1 };
			foreach (JsonData sent in p["sobj"]["sdata"]) {
				Troop t = me.Troops.Find(x => x.Caid == Long(sent["caid"]));
				int count = Math.Min((int)sent["count"], t.Count);
				t.Count -= count;
				attack.Sent[t.Caid] = count;
			}
			me.ActPoint -= ApCost;
			me.Attacks.Add(attack);
			target.Attacks.Add(new Attack { Bid = attack.Bid, Enemy = me.Name, Start = attack.Start, Duration = attack.Duration, SceneId = 1 });
			return Obj("state", 1, "bid", attack.Bid, "sceid", 1);
		}
	}
}
