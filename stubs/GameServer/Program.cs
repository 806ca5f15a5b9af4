// Stand-in for the game server and the account SSO server: a console program serving the game's protocol
// on 127.0.0.1 at the port given with --port (default 8090).
using System;
using System.Threading;

namespace GameServerStandIn {
	public static class Program {
		public static int Main(string[] args) {
			int port = 8090;
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args[i] == "--port") {
					port = int.Parse(args[i + 1]);
				}
			}
			using (Server server = Server.Start(port)) {
				Console.WriteLine("game server stand-in listening on " + server.Url);
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
