// Stand-in for the game server's city seed and rules. CaoCao's government stands at level 5, so that
// his toolbar reaches the league (level 3) and PvP (level 5); SunQuan's stays at level 1. Every seeded
// city gets a farm with a ripe crop, a lumber mill, a storehouse and two closed fields (a farm that
// opens for 500 gold, a lumber mill for 20000). A building's next level costs 100 gold and 50 wood
// per level and takes a minute per level, below the government's level and up to level 10; one
// building upgrades at a time. The game's clock is the one `wait` runs, so the stand-in takes the
// game's word (308, 606) that a timer has ended.
using System;

namespace GameServerStandIn {
	public partial class Building {
		public int UState = 1;
		public long Finish;
		public int CropState;
		public long CropFinish;
		public int Cpid;
		public int OpenGold;
	}

	public partial class State {
		public const int MaxLevel = 10;

		void SeedCity() {
			Commanders[0].Buildings[0].Level = 5;
			foreach (Commander c in Commanders) {
				// Ids the city's own (its id and two digits of the building's), so that they don't move with other seeds.
				long id = c.CityId * 100;
				c.Buildings.Add(new Building { Id = id + 3, Bid = 3, Name = "Farm", Func = 2, CropState = 2, Cpid = 1 });
				c.Buildings.Add(new Building { Id = id + 6, Bid = 6, Name = "Lumber Mill", Func = 2 });
				c.Buildings.Add(new Building { Id = id + 9, Bid = 9, Name = "Storehouse" });
				c.Buildings.Add(new Building { Id = id + 17, Bid = 17, Name = "Farm", Func = 2, UState = -1, OpenGold = 500 });
				c.Buildings.Add(new Building { Id = id + 20, Bid = 20, Name = "Lumber Mill", Func = 2, UState = -1, OpenGold = 20000 });
			}
		}

		public static int UpgradeGold(Building b) {
			return 100 * b.Level;
		}

		public static int UpgradeWood(Building b) {
			return 50 * b.Level;
		}

		public static int UpgradeTime(Building b) {
			return 60 * b.Level;
		}

		/// <summary>The government's level bounds every other building's.</summary>
		public static bool GovAllows(Commander c, Building b) {
			return b.Bid == 1 ? b.Level < MaxLevel : b.Level < c.Buildings.Find(x => x.Bid == 1).Level;
		}

		/// <summary>Each resource's capacity: 5000 per level of the storehouse.</summary>
		public static int Capacity(Commander c) {
			Building store = c.Buildings.Find(b => b.Bid == 9);
			return 5000 * (store == null ? 1 : store.Level);
		}

		/// <summary>An upgrade's end: the building goes up a level.</summary>
		public static void Complete(Building b) {
			if (b.UState == 2) {
				b.UState = 1;
				b.Level++;
				b.Finish = 0;
			}
		}
	}
}
