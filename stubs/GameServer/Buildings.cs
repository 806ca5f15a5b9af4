// Stand-in for the game server's city building commands: upgrade info 305, upgrade 307, upgrade end
// 308, open a closed field 313, the upgrading list 2400 (the upgrades still under way), speed-up options 2510 and speed-up 2511 of every timer, crop
// list 600, plant 601, harvest 602, crop end 606 and the storehouse 309. The rules are in CitySeed.cs.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		/// <summary>Crops by the resource they give: id, name, required building level, gold cost, yield, seconds.</summary>
		static readonly object[][] crops = {
			new object[] { 1, "Millet", 1, 50, "food", 300, 30 }, new object[] { 2, "Wheat", 3, 120, "food", 800, 60 },
			new object[] { 3, "Pine", 1, 50, "wood", 300, 30 }, new object[] { 4, "Oak", 3, 120, "wood", 800, 60 },
			new object[] { 5, "Market day", 1, 30, "gold", 200, 30 },
		};
		/// <summary>Speed-up items: id, name, cash, seconds saved (-1 ends the timer).</summary>
		static readonly object[][] speedUps = { new object[] { 1, "Speed up 30 seconds", 2, 30 }, new object[] { 2, "Finish now", 150, -1 } };

		void BuildingCommands() {
			On(305, (p, s) => {
				Building b = BuildingOf(p, s);
				Commander c = State.CommanderByAid(s.AccountId);
				JsonData cur = Obj("cbid", b.Id, "bid", b.Bid, "name", b.Name, "des", b.Name + " of level " + b.Level + ".", "level", b.Level, "func", b.Func);
				JsonData next = b.Level >= State.MaxLevel ? Obj("lfull", 1, "info", "The highest level.") : Obj("lfull", 0, "addition", 0.0,
					"nlevel", b.Level + 1, "ndes", b.Name + " of level " + (b.Level + 1) + ".", "cgold", State.UpgradeGold(b), "cwood", State.UpgradeWood(b),
					"ctime", State.UpgradeTime(b), "rbps", Arr(new[] { Obj("state", State.GovAllows(c, b) ? 1 : 2, "desc", "Government Lv" + (b.Level + 1) + " needed") }));
				return Obj("state", 1, "curdata", cur, "nexdata", next);
			});
			On(307, (p, s) => {
				Building b = BuildingOf(p, s);
				Commander c = State.CommanderByAid(s.AccountId);
				if (c.Buildings.Exists(x => x.UState == 2)) {
					return Obj("state", -1, "msg", "The upgrade queue is full.");
				}
				if (!State.GovAllows(c, b)) {
					return Obj("state", -1, "msg", "Government Lv" + (b.Level + 1) + " needed");
				}
				if (c.Gold < State.UpgradeGold(b) || c.Wood < State.UpgradeWood(b)) {
					return Obj("state", -3, "msg", "not enough gold");
				}
				c.Gold -= State.UpgradeGold(b);
				c.Wood -= State.UpgradeWood(b);
				b.UState = 2;
				b.Finish = Now() + State.UpgradeTime(b);
				return Obj("state", 1, "data", BuildingData(b));
			});
			On(308, (p, s) => {
				Building b = BuildingOf(p, s);
				State.Complete(b);
				return Obj("state", 1, "data", BuildingData(b));
			});
			On(313, (p, s) => {
				Building b = BuildingOf(p, s);
				Commander c = State.CommanderByAid(s.AccountId);
				if (b.UState != -1 || c.Gold < b.OpenGold) {
					return Obj("state", -1, "msg", "not enough gold");
				}
				c.Gold -= b.OpenGold;
				b.UState = 2;
				b.Level = 0;
				b.Finish = Now() + 10;
				return Obj("state", 1, "data", BuildingData(b));
			});
			On(2400, (p, s) => {
				List<JsonData> list = new List<JsonData>();
				foreach (Building b in State.CommanderByAid(s.AccountId).Buildings.FindAll(x => x.UState == 2 && x.Finish > Now())) {
					list.Add(BuildingData(b));
				}
				return Obj("state", 1, "data", Arr(list));
			});
			On(2510, (p, s) => SpeedUp(p, s, null));
			On(2511, (p, s) => SpeedUp(p, s, speedUps[(int)p["item"] - 1]));
			On(600, (p, s) => {
				Building b = BuildingOf(p, s);
				List<JsonData> list = new List<JsonData>();
				foreach (object[] crop in crops) {
					if ((string)crop[4] == Yield(b)) {
						list.Add(Obj("id", crop[0], "name", crop[1], "level", crop[2], "reqlev", crop[2], "type", Kind(b), "cgold", crop[3],
							"p" + crop[4], crop[5], "ctime", crop[6], "rbps", Arr(new[] { Obj("state", b.Level >= (int)crop[2] ? 1 : 2, "desc", b.Name + " Lv" + crop[2] + " needed") })));
					}
				}
				return Obj("state", 1, "cbid", b.Id, "data", Arr(list));
			});
			On(601, (p, s) => {
				Building b = BuildingOf(p, s);
				Commander c = State.CommanderByAid(s.AccountId);
				object[] crop = crops[(int)p["cpid"] - 1];
				if (b.CropState != 0 || b.Level < (int)crop[2] || c.Gold < (int)crop[3]) {
					return Obj("state", -1, "msg", "This crop can't be planted now.");
				}
				c.Gold -= (int)crop[3];
				b.Cpid = (int)crop[0];
				b.CropState = 1;
				b.CropFinish = Now() + (int)crop[6];
				return Obj("state", 1, "data", CropData(b));
			});
			On(606, (p, s) => {
				Building b = BuildingOf(p, s);
				if (b.CropState == 1) {
					b.CropState = 2;
				}
				return Obj("state", 1, "data", CropData(b));
			});
			On(602, (p, s) => {
				Building b = BuildingOf(p, s);
				Commander c = State.CommanderByAid(s.AccountId);
				if (b.CropState != 2) {
					return Obj("state", -1, "msg", "Nothing to harvest yet.");
				}
				object[] crop = crops[b.Cpid - 1];
				int amount = (int)crop[5];
				switch ((string)crop[4]) {
				case "food": c.Food = System.Math.Min(c.Food + amount, State.Capacity(c)); c.HarvestedOn = Now() / 86400; break;
				case "wood": c.Wood = System.Math.Min(c.Wood + amount, State.Capacity(c)); break;
				default: c.Gold += amount; break;
				}
				b.CropState = 0;
				JsonData reply = CropData(b);
				reply["state"] = 1;
				reply["cropped"] = Obj(crop[4], amount);
				return reply;
			});
			On(309, (p, s) => {
				Commander c = State.CommanderByAid(s.AccountId);
				int cap = State.Capacity(c);
				return Obj("state", 1, "fooamo", c.Food, "wooamo", c.Wood, "golamo", c.Gold, "foocap", cap, "woocap", cap, "golcap", cap,
					"descri", "The storehouse keeps " + cap + " of each resource; a fifth of it is safe from raids.", "prote", 0.2);
			});
		}

		/// <summary>
		/// The speed-up options of a running timer, after spending the item given: a building's upgrade (type 1, its id), a
		/// crop (2, its building's id), a training or wall order (3, the order's id), a general's healing (4) or an improvement
		/// (8, its ctid). A timer the commander hasn't running has nothing to speed up.
		/// </summary>
		JsonData SpeedUp(JsonData p, Session s, object[] item) {
			Commander c = State.CommanderByAid(s.AccountId);
			int type = (int)p["type"];
			if (type == 4) {
				return HealSpeedUp(c, p, item);
			}
			long id = long.Parse(p["id"].ToString());
			Building b = c.Buildings.Find(x => x.Id == id);
			TrainingOrder order = c.Training.Concat(c.WallQueue).FirstOrDefault(o => o.Id == id);
			Improvement imp = type == 8 && c.Improvements.ContainsKey((int)id) ? Improving(c, (int)id) : null;
			long end = type == 1 && b != null && b.UState == 2 ? b.Finish : type == 2 && b != null && b.CropState == 1 ? b.CropFinish
				: type == 3 && order != null ? order.Finish : imp != null && imp.Finish > 0 ? imp.Finish : -1;
			if (end < 0) {
				return Obj("state", -1, "msg", "Nothing to speed up.");
			}
			if (item != null) {
				if (c.Cash < (int)item[2]) {
					return Obj("state", -1, "msg", "Not enough cash.");
				}
				c.Cash -= (int)item[2];
				end = (int)item[3] < 0 ? Now() : end - (int)item[3];
				switch (type) {
				case 1: b.Finish = end; break;
				case 2: b.CropFinish = end; break;
				case 3: order.Finish = end; break;
				default: imp.Finish = end; break;
				}
			}
			return SpeedUpReply(p, c, end);
		}

		/// <summary>A timer's speed-up options with the time it has left.</summary>
		JsonData SpeedUpReply(JsonData p, Commander c, long end) {
			List<JsonData> list = new List<JsonData>();
			foreach (object[] s2 in speedUps) {
				list.Add(Obj("id", s2[0], "name", s2[1], "type", 1, "cash", s2[2], "stae", 1, "acctime", s2[3]));
			}
			return Obj("state", 1, "id", p["id"], "curcash", c.Cash, "remtim", end - Now(), "finish", end, "type", p["type"], "data", Arr(list));
		}

		Building BuildingOf(JsonData p, Session s) {
			long id = long.Parse(p["cbid"].ToString());
			return State.CommanderByAid(s.AccountId).Buildings.Find(b => b.Id == id);
		}

		/// <summary>The kind of a resource building (its first variant's id: 2 house, 3 farm, 6 lumber mill), as its crops' type.</summary>
		static int Kind(Building b) {
			return b.Bid == 2 || (b.Bid >= 14 && b.Bid <= 16) ? 2 : b.Bid == 3 || (b.Bid >= 17 && b.Bid <= 19) ? 3 : 6;
		}

		/// <summary>The resource a resource building's crops give.</summary>
		static string Yield(Building b) {
			return Kind(b) == 2 ? "gold" : Kind(b) == 3 ? "food" : "wood";
		}

		/// <summary>A building's crop, which takes the building's id as its own.</summary>
		static JsonData CropData(Building b) {
			return Obj("cbcid", b.Id, "cbid", b.Id, "cpid", b.Cpid, "clevel", 1, "cstate", b.CropState, "cftime", b.CropFinish);
		}

		/// <summary>A building as the game's CityBuilding reads it.</summary>
		static JsonData BuildingData(Building b) {
			return Obj("cbid", b.Id, "bid", b.Bid, "name", b.Name, "level", b.Level, "func", b.Func, "ustate", b.UState, "uftime", b.Finish,
				"desc", b.Name, "cpdata", CropData(b), "openobj", Obj("cgold", b.OpenGold, "ccash", 0, "rbps", Arr(new JsonData[0])));
		}
	}
}
