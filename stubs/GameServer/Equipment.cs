// Stand-in for the game server's bag and equipment commands: the bag 2000 (the items no general wears),
// a general's equipment in his full info 503, putting an item on a general and taking it off 509, the
// bag's slots 2002, and upgrading an item 2100 (what it becomes and costs) / 2101 (paid in gold).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServerStandIn {
	public class Item {
		public long Id;
		public string Name;
		public int Type;
		public int Level = 1;
		public int Attack;
		public int Defence;
		public int Slot;
		public long Wearer;
	}

	public partial class Commander {
		public readonly List<Item> Bag = new List<Item>();
	}

	public partial class State {
		void SeedEquipment() {
			foreach (Commander c in Commanders) {
				c.Bag.Add(new Item { Id = NextId(), Name = "Iron Sword", Type = 1, Attack = 10, Slot = 1 });
				c.Bag.Add(new Item { Id = NextId(), Name = "Leather Armour", Type = 2, Defence = 8, Slot = 2 });
				c.Bag.Add(new Item { Id = NextId(), Name = "Bronze Helm", Type = 3, Defence = 4, Slot = 3 });
			}
		}
	}

	public partial class Server {
		void EquipmentCommands() {
			Func<JsonData, Session, JsonData> info = commands[503];
			On(503, (p, s) => {
				JsonData reply = info(p, s);
				reply["equip"] = Arr(Campaigner(s).Bag.Where(i => i.Wearer == Long(p["cgid"])).Select(ItemData));
				return reply;
			});
			On(2000, (p, s) => Obj("state", 1, "item", Arr(Campaigner(s).Bag.Where(i => i.Wearer == 0).Select(ItemData))));
			On(509, (p, s) => {
				Commander c = Campaigner(s);
				Item item = c.Bag.Find(i => i.Id == Long(p["iiid"]));
				long general = Long(p["cgid"]);
				if (item == null || c.Generals.All(g => g.Id != general)) {
					return Obj("state", -1, "msg", "No such item or general.");
				}
				if ((int)p["operate"] == 1) {
					foreach (Item worn in c.Bag.Where(i => i.Wearer == general && i.Type == item.Type)) {
						worn.Wearer = 0;
						worn.Slot = item.Slot;
					}
					item.Wearer = general;
				} else {
					item.Wearer = 0;
					item.Slot = (int)p["slot"];
				}
				return Obj("state", 1);
			});
			On(2002, (p, s) => {
				foreach (JsonData moved in p["data"]) {
					Item item = Campaigner(s).Bag.Find(i => i.Id == Long(moved["iiid"]));
					if (item != null) {
						item.Slot = (int)moved["slot"];
					}
				}
				return Obj("state", 1);
			});
			On(2100, (p, s) => {
				Item item = Campaigner(s).Bag.Find(i => i.Id == Long(p["iiid"]));
				if (item == null) {
					return Obj("state", -1, "msg", "No such item.");
				}
				Item next = new Item { Id = item.Id, Name = item.Name, Type = item.Type, Level = item.Level + 1, Attack = item.Attack + Bonus(item.Attack),
					Defence = item.Defence + Bonus(item.Defence), Slot = item.Slot };
				return Obj("state", 1, "curitem", ItemData(item), "aftitem", ItemData(next), "rate", 100.0, "needitem", Arr(new[] { ItemData(new Item { Id = 1, Name = "Whetstone" }) }),
					"resdata", Arr(new[] { Obj("display", 10, "count", UpgradeGold(item)) }));
			});
			On(2101, (p, s) => {
				Commander c = Campaigner(s);
				Item item = c.Bag.Find(i => i.Id == Long(p["iiid"]));
				if (item == null) {
					return Obj("state", -1, "msg", "No such item.");
				}
				if (c.Gold < UpgradeGold(item)) {
					return Obj("state", -1, "msg", "Not enough gold to upgrade " + item.Name + ".");
				}
				c.Gold -= UpgradeGold(item);
				item.Attack += Bonus(item.Attack);
				item.Defence += Bonus(item.Defence);
				item.Level++;
				JsonData reply = ItemData(item);
				reply["state"] = 1;
				reply["title"] = "Upgraded";
				reply["msg"] = item.Name + " is now level " + item.Level + ".";
				return reply;
			});
		}

		static int Bonus(int value) {
			return value > 0 ? 5 : 0;
		}

		static int UpgradeGold(Item item) {
			return 200 * item.Level;
		}

		static JsonData ItemData(Item i) {
			return Obj("id", i.Id, "cid", 0, "count", 1, "curdurabi", 100, "oridurabi", 100, "slot", i.Slot, "itemid", i.Type, "name", i.Name,
				"icon", i.Type, "class", 2, "subclass", i.Type, "itelevel", i.Level, "quali", 1, "reqlevel", 1, "sellprice", 50 * i.Level,
				"invtype", i.Type, "attack", i.Attack, "defence", i.Defence, "hitpoint", 0, "attract", 0, "repgold", 10, "repcash", 0);
		}
	}
}
