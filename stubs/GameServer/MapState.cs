// Stand-in for the game server's state, world-map part: which commander holds a city as its lord (a
// slave city), the garrison (a general and troops) standing in a city, and the troops and generals a
// commander can garrison with. Seeded by SeedMap: CaoCao holds SunQuan's city, with a garrison there.
using System.Collections.Generic;

namespace GameServerStandIn {
	public partial class Commander {
		/// <summary>The commander holding this city as a slave city, or null.</summary>
		public Commander Lord;
		/// <summary>The garrison standing in this city (the lord's in a slave city), or null.</summary>
		public Garrison Garrison;
		public readonly List<GarrisonArmy> GarrisonArmies = new List<GarrisonArmy>();
		public readonly List<GarrisonGeneral> GarrisonGenerals = new List<GarrisonGeneral>();
	}

	public class Garrison {
		public GarrisonGeneral General;
		public readonly Dictionary<GarrisonArmy, int> Troops = new Dictionary<GarrisonArmy, int>();
		public int Plan;
	}

	public class GarrisonArmy {
		public long Caid;
		public int Aid;
		public int Pid;
		public string Name;
		public int Count;
	}

	public class GarrisonGeneral {
		public long Id;
		public string Name;
		public int Uplimit;
	}

	public partial class State {
		void SeedMap() {
			Commander cao = Commanders.Find(c => c.Name == "CaoCao");
			Commander sun = Commanders.Find(c => c.Name == "SunQuan");
			foreach (Commander c in new[] { cao, sun }) {
				c.GarrisonArmies.Add(new GarrisonArmy { Caid = NextId(), Aid = 1, Pid = 1, Name = "Infantry", Count = 300 });
				c.GarrisonArmies.Add(new GarrisonArmy { Caid = NextId(), Aid = 3, Pid = 3, Name = "Archers", Count = 200 });
			}
			cao.GarrisonGenerals.Add(new GarrisonGeneral { Id = NextId(), Name = "XiahouDun", Uplimit = 250 });
			cao.GarrisonGenerals.Add(new GarrisonGeneral { Id = NextId(), Name = "ZhangLiao", Uplimit = 200 });
			sun.GarrisonGenerals.Add(new GarrisonGeneral { Id = NextId(), Name = "ZhouTai", Uplimit = 200 });
			sun.Lord = cao;
			sun.Garrison = new Garrison { General = cao.GarrisonGenerals[1] };
			sun.Garrison.Troops[cao.GarrisonArmies[1]] = 80;
		}
	}
}
