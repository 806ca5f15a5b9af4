// Stand-in for the game server's state: a small in-memory world seeded at start. Sessions are keyed by
// the jid the game sends back; a request without one opens a new session.
using System.Collections.Generic;

namespace GameServerStandIn {
	public class Session {
		public string Id;
		public string Lid;
		public long AccountId = -1;
	}

	public partial class State {
		public readonly string Url;
		readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
		int nextSession = 1;

		public State(string url) {
			Url = url;
		}

		public Session SessionOf(string jid) {
			Session session;
			if (string.IsNullOrEmpty(jid) || !sessions.TryGetValue(jid, out session)) {
				session = new Session { Id = "S" + nextSession++ };
				sessions[session.Id] = session;
			}
			return session;
		}
	}
}
