// Stand-in for the game server's state, world-map part: which commander holds a city as its lord (a
// slave city) and the garrison standing in a city (one of the lord's generals with some of the lord's
// troops, which leave the free count while they garrison). Seeded by SeedMap: CaoCao holds SunQuan's
// city, with XuChu and 40 archers there.
using System.Collections.Generic;

namespace GameServerStandIn {
	public partial class Commander {
		/// <summary>The commander holding this city as a slave city, or null.</summary>
		public Commander Lord;
		/// <summary>The garrison standing in this city (the lord's in a slave city), or null.</summary>
		public Garrison Garrison;
	}

	public class Garrison {
		public General General;
		public readonly Dictionary<Troop, int> Troops = new Dictionary<Troop, int>();
		public int Plan;
	}

	public partial class State {
		void SeedMap() {
			Commander cao = Commanders.Find(c => c.Name == "CaoCao");
			Commander sun = Commanders.Find(c => c.Name == "SunQuan");
			sun.Lord = cao;
			sun.Garrison = new Garrison { General = cao.Generals[1] };
			sun.Garrison.Troops[cao.Troops[1]] = 40;
		}
	}
}
