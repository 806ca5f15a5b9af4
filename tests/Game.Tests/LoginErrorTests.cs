// The rules the login jobs rest on: the reply values a handler reads, and a failed gate request that
// offers a retry.
using System;
using GameServerStandIn;
using SelveLix.Data;
using Xunit;

[Collection("engine")]
public class LoginErrorTests {
	[Fact]
	public void ReplyValuesConvertBetweenNumberKindsAndMissingKeysGiveDefaults() {
		// The reply holds a number too large for int under svrtime, small ints, a float, a nested
		// array and a nested object, so each getter is tested on the kind it has to convert: state
		// is written as 1 but read as a long.
		UJObject reply = UJObject.NewFromJsonString("{\"svrtime\":1797199853123,\"state\":1,\"rate\":0.5,\"name\":\"Luoyang\",\"list\":[{\"sid\":2}],\"p\":{\"aid\":7}}");
		Assert.Equal(1797199853123L, reply.GetLong("svrtime"));
		Assert.Equal(1L, reply.GetLong("state"));
		Assert.Equal(0.5f, reply.GetFloat("rate"));
		Assert.Equal(2, reply.GetUJArray("list").GetUJObject(0).GetInt("sid"));
		Assert.Equal(7L, reply.GetUJObject("p").GetLong("aid"));
		// A missing key does not throw: GetInt gives 0, while GetUtfString and GetUJObject give
		// null.
		Assert.Equal(0, reply.GetInt("missing"));
		Assert.Null(reply.GetUtfString("missing"));
		Assert.Null(reply.GetUJObject("missing"));
		// Writing the reply back with ToJson and parsing it again must keep the string values.
		Assert.Equal("Luoyang", UJObject.NewFromJsonString(reply.ToJson()).GetUtfString("name"));
	}

	[Fact]
	public void GateThatCannotBeReachedShowsTheConnectTipAndOkRetries() {
		Frames.Fresh();
		// A new Guid folder gives each run its own PlayerPrefs file, so no values saved by an
		// earlier run are read.
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"), "prefs.txt"));
		using (Server server = Server.Start(ReplyServer.FreePort())) {
			Program.Boot();
			// Nothing listens on this port yet, so a request to the gate URL fails to connect.
			int gatePort = ReplyServer.FreePort();
			string closed = "http://127.0.0.1:" + gatePort + "/";
			// The gate URL key is built from the current store type, so only that store's gate
			// points at the closed port.
			ScopeHolder.globalAttr[ScopeHolder.globalAttr["current_stype"] + ".gateUrl"] = closed;
			ScopeHolder.globalAttr["sso_path"] = server.Url + "accountSSO/";
			// One second lets the boot's gate request fail and the tip box open.
			Program.Execute("wait 1");
			Assert.Equal(I18NManager.Instance.GetProp("net.syn.connectFailure"), EZTouch.TextOf(Program.FindPath("TipBoxCtrl/panel/message")));
			// http_svr_url already holds the gate URL, although the request to it failed.
			Assert.Equal(closed, ScopeHolder.attr["http_svr_url"]);

			// The gate is back: OK re-sends the gate login, and the account login follows.
			using (Server gate = Server.Start(gatePort)) {
				Program.Execute("tap TipBoxCtrl/panel/okBtn");
				Assert.True(Frames.Until(() => Program.FindPath("RegisterPanelCtrl/panel") != null));
			}
		}
	}
}
