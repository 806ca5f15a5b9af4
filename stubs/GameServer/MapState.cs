// Stand-in for the game server's state, world-map part: which commander holds a city as its lord (a
// slave city) and the garrison standing in a city (one of the lord's generals with some of the lord's
// troops, which leave the free count while they garrison). Seeded by SeedMap: CaoCao holds SunQuan's
// city, with XuChu and 40 archers there. Scouting options and the results each commander has bought.
// Two attacks on CaoCao's city: YuanShao's under way, DongZhuo's in an hour.
using System.Collections.Generic;

namespace GameServerStandIn {
	public partial class Commander {
		/// <summary>The commander holding this city as a slave city, or null.</summary>
		public Commander Lord;
		/// <summary>The garrison standing in this city (the lord's in a slave city), or null.</summary>
		public Garrison Garrison;
		/// <summary>The scouting results this commander has paid for, the latest last.</summary>
		public readonly List<ScoutReport> Scouts = new List<ScoutReport>();
		/// <summary>The attacks on this city that the battle warnings announce.</summary>
		public readonly List<Attack> Attacks = new List<Attack>();
	}

	/// <summary>An attack on a city: it starts at Start (unix seconds) and lasts Duration seconds in PVP scene SceneId.</summary>
	public partial class Attack {
		public long Bid;
		public string Enemy;
		public long Start;
		public long Duration;
		public int SceneId;
	}

	/// <summary>A scouting option: its jade price and what it reveals.</summary>
	public class ScoutOption {
		public int Id;
		public string Name;
		public int Cash;
		public bool Resources;
		public bool Garrison;
	}

	public class ScoutReport {
		public Commander Target;
		public ScoutOption Option;
	}

	public class Garrison {
		public General General;
		public readonly Dictionary<Troop, int> Troops = new Dictionary<Troop, int>();
		public int Plan;
	}

	public partial class State {
		public static readonly ScoutOption[] ScoutOptions = {
			new ScoutOption { Id = 1, Name = "Count the granaries", Cash = 10, Resources = true },
			new ScoutOption { Id = 2, Name = "Watch the garrison", Cash = 20, Garrison = true },
			new ScoutOption { Id = 3, Name = "Buy a spy in the palace", Cash = 500, Resources = true, Garrison = true },
		};

		void SeedMap() {
			Commander cao = Commanders.Find(c => c.Name == "CaoCao");
			Commander sun = Commanders.Find(c => c.Name == "SunQuan");
			sun.Lord = cao;
			sun.Garrison = new Garrison { General = cao.Generals[1] };
			sun.Garrison.Troops[cao.Troops[1]] = 40;
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			cao.Attacks.Add(new Attack { Bid = NextId(), Enemy = "YuanShao", Start = now - 30, Duration = 3600, SceneId = 1 });
			cao.Attacks.Add(new Attack { Bid = NextId(), Enemy = "DongZhuo", Start = now + 3600, Duration = 3600, SceneId = 2 });
		}
	}
}
