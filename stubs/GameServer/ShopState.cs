// Stand-in for the game server's state of the quick menu's parts: each commander's missions, sign-in
// days, lottery prizes, VIP and shop orders (CaoCao's purchase of 300 cash of yesterday unfinished, unpaid); the
// redeem codes the server knows and which are used.
using System.Collections.Generic;

namespace GameServerStandIn {
	public class Mission {
		public long Ctid;
		public int Type;
		public string Name;
		public string Target;
		/// <summary>Whether the commander's state meets the target now.</summary>
		public System.Func<bool> Met;
		public bool Done { get { return Met(); } }
		public string Reward;
		public int Amount;
	}

	public class Prize {
		public long Lerid;
		public string Title;
		public string Reward;
		public int Amount;
		public bool Opened;
	}

	public class Order {
		public long Prid;
		public int Gid;
		public string Name;
		public float Price;
		public long Time;
		public bool Paid;
	}

	public partial class Commander {
		public readonly List<Mission> Missions = new List<Mission>();
		public bool MissionsSeeded;
		public int SignedDays;
		public long SignedOn = -1;
		public readonly List<Prize> Prizes = new List<Prize>();
		public bool Drawing;
		public int Draws;
		public int Refreshes;
		public long VipExpire;
		public readonly List<Order> Orders = new List<Order>();
		/// <summary>The day (days since 1970) of the last harvest, and of the last training with the soldiers trained that day.</summary>
		public long HarvestedOn = -1;
		public long DrilledOn = -1;
		public int DrilledToday;
		/// <summary>The PVP draws that won battles earned, and the five prizes of the draw on offer.</summary>
		public int PvpDraws;
		public readonly List<Prize> PvpPrizes = new List<Prize>();
	}

	public partial class State {
		/// <summary>Counts soldiers trained into the day's drill.</summary>
		public static void Drilled(Commander c, int count, long now) {
			c.DrilledToday = c.DrilledOn == now / 86400 ? c.DrilledToday + count : count;
			c.DrilledOn = now / 86400;
		}

		/// <summary>The redeem codes the server knows: code, resource and amount.</summary>
		public readonly Dictionary<string, KeyValuePair<string, int>> Codes = new Dictionary<string, KeyValuePair<string, int>>();
		public readonly HashSet<string> UsedCodes = new HashSet<string>();

		void ShopSeed() {
			Codes["WELCOME100"] = new KeyValuePair<string, int>("cash", 100);
			Codes["HARVEST"] = new KeyValuePair<string, int>("food", 2000);
			Commanders[0].Orders.Add(new Order { Prid = NextId(), Gid = 2, Name = "cash300", Price = 30, Time = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400 });
		}
	}
}
