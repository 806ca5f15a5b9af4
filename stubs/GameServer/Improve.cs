// Stand-in for the game server's improvements (the "improve" tabs): the building list 304 names each
// building's improvement ("tid": 3 the barracks' troops, 2 the generals' hall, 4 the wall), the improvement's level
// and next level 2200, and improving it 2201 (paid in gold; it takes its time, then the level is up).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServerStandIn {
	public class Improvement {
		public int Level = 1;
		public long Finish;
	}

	public partial class Commander {
		public readonly Dictionary<int, Improvement> Improvements = new Dictionary<int, Improvement>();
	}

	public partial class Server {
		static readonly Dictionary<int, int> techOfBuilding = new Dictionary<int, int> { { 7, 3 }, { 8, 2 }, { 12, 4 } };
		static readonly Dictionary<int, string> techNames = new Dictionary<int, string> { { 3, "Drill" }, { 2, "Leadership" }, { 4, "Wall defence" } };
		const int ImproveMaxLevel = 5;
		const int ImproveSeconds = 2;

		void ImproveCommands() {
			Func<JsonData, Session, JsonData> buildings = commands[304];
			On(304, (p, s) => {
				JsonData reply = buildings(p, s);
				foreach (JsonData b in reply["data"]) {
					int bid = (int)b["bid"];
					b["tid"] = techOfBuilding.ContainsKey(bid) ? techOfBuilding[bid] : 0;
				}
				return reply;
			});
			On(2200, (p, s) => {
				int tid = (int)p["tid"];
				if (!techNames.ContainsKey(tid)) {
					return Obj("state", -1, "msg", "Nothing to improve here.");
				}
				Commander c = Campaigner(s);
				Improvement imp = Improving(c, tid);
				Building building = c.Buildings.Find(b => techOfBuilding.GetValueOrDefault(b.Bid) == tid);
				JsonData cur = Obj("ctid", tid, "tid", tid, "type", 1, "name", techNames[tid], "des", techNames[tid] + " +" + 5 * imp.Level + "%", "level", imp.Level);
				JsonData reply = Obj("state", 1, "curdata", cur, "lfull", imp.Level >= ImproveMaxLevel ? 1 : 0, "ctstate", imp.Finish > 0 ? 2 : 1, "uftime", imp.Finish);
				if (imp.Level < ImproveMaxLevel) {
					reply["nextobj"] = Obj("nlevel", imp.Level + 1, "ndesc", techNames[tid] + " +" + 5 * (imp.Level + 1) + "%", "cash", 0,
						"gold", ImproveGold(imp), "food", 0, "wood", 0, "stone", 0, "iron", 0, "time", ImproveSeconds, "addition", 0.0,
						"rbAry", Arr(new[] { Obj("rpid", building.Bid, "rpname", building.Name, "rpl", 1) }));
				}
				return reply;
			});
			On(2201, (p, s) => {
				Commander c = Campaigner(s);
				int tid = (int)Long(p["ctid"]);
				if (!techNames.ContainsKey(tid)) {
					return Obj("state", -1, "msg", "Nothing to improve here.");
				}
				Improvement imp = Improving(c, tid);
				if (imp.Finish > 0 || imp.Level >= ImproveMaxLevel || c.Gold < ImproveGold(imp)) {
					return Obj("state", -1, "msg", "Not enough gold to improve " + techNames[tid] + ".");
				}
				c.Gold -= ImproveGold(imp);
				imp.Finish = Now() + ImproveSeconds;
				return Obj("state", 1, "tid", tid, "ctid", tid, "finishTime", imp.Finish);
			});
		}

		/// <summary>The commander's improvement of that kind; one whose time is up has its new level.</summary>
		static Improvement Improving(Commander c, int tid) {
			Improvement imp;
			if (!c.Improvements.TryGetValue(tid, out imp)) {
				c.Improvements[tid] = imp = new Improvement();
			}
			if (imp.Finish > 0 && imp.Finish <= Now()) {
				imp.Level++;
				imp.Finish = 0;
			}
			return imp;
		}

		static int ImproveGold(Improvement imp) {
			return 300 * imp.Level;
		}
	}
}
