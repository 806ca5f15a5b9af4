// Stand-in for the game server's city improvements, which every building's improve tab shares: the
// improvement 2200 and improving it 2201, keyed by technology id (tid; the building list names each
// building's). A technology starts at level 0 and goes up to level 5; level n costs 200 gold times n,
// takes n seconds and needs the technology's building at level n. Improving answers the finish time;
// the level goes up once the time is up.
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public class Technology {
		public int Tid;
		public long Ctid;
		public int Level;
		public long Finish;
	}

	public partial class Commander {
		public readonly List<Technology> Technologies = new List<Technology>();
	}

	public partial class Server {
		const int TechnologyMaxLevel = 5;
		const int TechnologyGold = 200;

		void ImproveCommands() {
			On(2200, (p, s) => {
				Commander c = CommanderOfCity(p, "cid", s);
				Technology t = TechnologyOf(c, (int)p["tid"]);
				Building b = c.Buildings.Find(x => x.Tid == t.Tid) ?? new Building { Name = "" };
				JsonData reply = Obj("state", 1, "curdata", Obj("ctid", t.Ctid, "tid", t.Tid, "type", t.Tid, "name", b.Name + " improvement",
					"des", "Level " + t.Level + " of the " + b.Name + ".", "level", t.Level), "lfull", t.Level >= TechnologyMaxLevel ? 1 : 0,
					"ctstate", t.Finish > 0 ? 2 : 1, "uftime", t.Finish);
				if (t.Level < TechnologyMaxLevel) {
					int next = t.Level + 1;
					reply["nextobj"] = Obj("nlevel", next, "ndesc", "Level " + next + " of the " + b.Name + ".", "cash", 0, "gold", TechnologyGold * next,
						"food", 0, "wood", 0, "stone", 0, "iron", 0, "time", next, "addition", 0.0,
						"rbAry", Arr(new[] { Obj("rpid", b.Bid, "rpname", b.Name, "rpl", next) }));
				}
				return reply;
			});
			On(2201, (p, s) => {
				Commander c = CommanderOfCity(p, "cid", s);
				Technology t = c.Technologies.Find(x => x.Ctid == Convert.ToInt64(p["ctid"].ToString()));
				if (t == null) {
					return Obj("state", -1, "msg", "No such improvement.");
				}
				TechnologyOf(c, t.Tid);
				Building b = c.Buildings.Find(x => x.Tid == t.Tid);
				int next = t.Level + 1;
				if (t.Finish > 0 || next > TechnologyMaxLevel || b == null || b.Level < next) {
					return Obj("state", -1, "tid", t.Tid, "msg", "This improvement can't be made now.");
				}
				if (c.Gold < TechnologyGold * next) {
					return Obj("state", -1, "tid", t.Tid, "msg", "Not enough gold.");
				}
				c.Gold -= TechnologyGold * next;
				t.Finish = Now() + next;
				return Obj("state", 1, "tid", t.Tid, "ctid", t.Ctid, "finishTime", t.Finish);
			});
		}

		/// <summary>The commander's technology of that id (made at level 0 on first sight), its level raised once its time is up.</summary>
		Technology TechnologyOf(Commander c, int tid) {
			Technology t = c.Technologies.Find(x => x.Tid == tid);
			if (t == null) {
				c.Technologies.Add(t = new Technology { Tid = tid, Ctid = State.NextId() });
			}
			if (t.Finish > 0 && t.Finish <= Now()) {
				t.Level++;
				t.Finish = 0;
			}
			return t;
		}
	}
}
