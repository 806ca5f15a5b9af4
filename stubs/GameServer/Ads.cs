// Stand-in for the ad network's app-launch report (AdLatte, appexec_encrypt.php): no ad network can be
// reached here, so the report of a device is kept and answered done, with nothing shown.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GameServerStandIn {
	public partial class State {
		public readonly List<string> AdReports = new List<string>();
	}

	public partial class Server {
		string AdLatte(NameValueCollection query) {
			State.AdReports.Add(query["device_id"]);
			return "<RESULT><RESULT_CODE>0</RESULT_CODE><RESULT_MESSAGE>done</RESULT_MESSAGE></RESULT>";
		}
	}
}
