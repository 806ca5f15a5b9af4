// Stand-in for the game server's state: a small in-memory world seeded at start. Sessions are keyed by
// the jid the game sends back; a request without one opens a new session. Accounts are the SSO's; a
// player belongs to an account key ("ACC-WS-" + account id, the game's login id) on one game server.
using System.Collections.Generic;

namespace GameServerStandIn {
	public partial class Session {
		public string Id;
		public string Lid;
		public long AccountId = -1;
		public string Email;
		public GameServer Server;
	}

	public partial class Account {
		public string Id;
		public string Email;
		public string Password;
		public string Username;
		public string SpType;
		public string SpUserId;
		public string SpUsername;
	}

	public class GameServer {
		public int Id;
		public string Name;
		public int ServerState;
		public int State;
		public string Url;
	}

	public partial class Commander {
		public long Aid;
		public string Lid;
		public int ServerId;
		public string Name;
		public int Avatar;
		public long CityId;
		public int Fame;
		public int Level = 1;
		public int Won;
		public int Gold = 5000;
		public int Food = 3000;
		public int Wood = 3000;
		public int Cash = 100;
		public readonly List<Building> Buildings = new List<Building>();
	}

	public partial class Building {
		public long Id;
		public int Bid;
		public string Name;
		public int Level = 1;
		public int Won;
		public int Func = 1;
	}

	public partial class State {
		public readonly string Url;
		readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
		int nextSession = 1;
		public readonly List<Account> Accounts = new List<Account>();
		public readonly List<GameServer> Servers = new List<GameServer>();
		public readonly List<Commander> Commanders = new List<Commander>();
		public readonly HashSet<string> TakenNames = new HashSet<string>();
		int nextId = 100002;

		public State(string url) {
			Url = url;
			Accounts.Add(new Account { Id = "W100001", Email = "player@example.com", Password = "secret1", Username = "player" });
			Accounts.Add(new Account { Id = "W100002", Email = "second@example.com", Password = "secret2", Username = "second" });
			Servers.Add(new GameServer { Id = 1, Name = "Luoyang", ServerState = 1, Url = url + "s1/" });
			Servers.Add(new GameServer { Id = 2, Name = "Chang'an", ServerState = 2, Url = url + "s2/" });
			Servers.Add(new GameServer { Id = 3, Name = "Xuchang", ServerState = 3, State = 1, Url = url + "s3/" });
			AddCommander("ACC-WS-W100001", 1, "CaoCao", 2).Won = 3;
			AddCommander("ACC-WS-W100002", 1, "SunQuan", 1);
			TakenNames.Add("LiuBei");
			SeedMail();
			SeedGov();
			PVESeed();
			SeedArmy();
			SeedCity();
			ShopSeed();
			SeedMap();
			SeedGenerals();
			SeedEquipment();
			SeedLeagues();
			SeedMiniGames();
			SeedArena();
			SeedWorldMap();
		}

		public Session SessionOf(string jid) {
			Session session;
			if (string.IsNullOrEmpty(jid) || !sessions.TryGetValue(jid, out session)) {
				session = new Session { Id = "S" + nextSession++ };
				sessions[session.Id] = session;
			}
			return session;
		}

		/// <summary>A new id, unique among accounts, players and cities.</summary>
		public long NextId() {
			return nextId++;
		}

		public Account AccountById(string id) {
			return Accounts.Find(a => a.Id == id);
		}

		public Account AccountByEmail(string email) {
			return Accounts.Find(a => a.Email != null && a.Email.Equals(email, System.StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The game server a request reached, by the first segment of its path (s1, s2...); the gate otherwise.</summary>
		public GameServer ServerOf(string path) {
			return Servers.Find(s => s.Url == Url + path.TrimStart('/')) ?? Servers[0];
		}

		public Commander CommanderOf(string lid, int serverId) {
			return Commanders.Find(p => p.Lid == lid && p.ServerId == serverId);
		}

		public Commander CommanderByAid(long aid) {
			return Commanders.Find(p => p.Aid == aid);
		}

		public Commander AddCommander(string lid, int serverId, string name, int avatar) {
			Commander player = new Commander { Aid = NextId(), Lid = lid, ServerId = serverId, Name = name, Avatar = avatar, CityId = NextId() };
			player.Buildings.Add(new Building { Id = NextId(), Bid = 1, Name = "Government" });
			player.Buildings.Add(new Building { Id = NextId(), Bid = 2, Name = "House", Func = 2 });
			player.Buildings.Add(new Building { Id = NextId(), Bid = 7, Name = "Barracks" });
			Commanders.Add(player);
			TakenNames.Add(name);
			return player;
		}
	}
}
