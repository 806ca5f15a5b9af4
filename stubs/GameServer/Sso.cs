// Stand-in for the account SSO server's calls (login, check ticket, register, modify password, bind).
using System.Collections.Specialized;
using LitJson;

namespace GameServerStandIn {
	public partial class Server {
		JsonData Sso(string call, NameValueCollection query) {
			return Obj("resultType", "-1", "code", "404", "message", "unknown SSO call " + call);
		}
	}
}
