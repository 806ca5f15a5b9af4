// Stand-in for the game server's PVP commands: the war-merit rank 701 (the session's server's commanders
// by PVP wins, with the player's own place), the cities near the player 702 and the enemies on offer 703
// (the other commanders of the server; 704, a city's detail, is League.cs's), and the attack on a city,
// the expedition 801 of mode 2: it costs action points, takes the troops sent and starts a battle that
// both cities' battle warnings (826, Map.cs) list, the attacker's as faction 1, from now for an hour.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public partial class Commander {
		public int PvpWon;
		public int PvpLost;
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
				Commander me = Me(s);
				List<Commander> ranked = Rivals(s, null);
				ranked.Sort((a, b) => b.PvpWon - a.PvpWon);
				List<JsonData> list = new List<JsonData>();
				foreach (Commander c in ranked) {
					list.Add(PvpData(c, list.Count + 1));
				}
				return Obj("state", 1, "data", Arr(list), "self", Obj("mine", (ranked.IndexOf(me) + 1).ToString(), "win", me.PvpWon, "lose", me.PvpLost));
			});
			On(702, (p, s) => Obj("state", 1, "data", Arr(Rivals(s, Me(s)).ConvertAll(c => PvpData(c, 0)))));
			On(703, (p, s) => Obj("state", 1, "data", Arr(Rivals(s, Me(s)).ConvertAll(c => PvpData(c, 0)))));
			Func<JsonData, Session, JsonData> expedition = commands[801];
			On(801, (p, s) => (int)p["mode"] == 2 ? AttackCity(p, s) : expedition(p, s));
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
