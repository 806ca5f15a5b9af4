/*
 * Tests NetClient's HTTP round trip against ReplyServer. A queued reply's command and payload
 * reach the response listeners, and its jid and rdurl, when not empty, replace session_id and
 * http_svr_url in ScopeHolder.attr. The next request carries the stored session id as its jid. A
 * refused connection goes to the error and close listeners and never to the response listeners.
 * The file also defines the engine collection, which runs every test class that shares the game's
 * static state one at a time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using SelveLix;
using SelveLix.Data;
using Xunit;

[Collection("engine")]
public class NetClientTests {
	[Fact]
	public void ReplyReachesListenerThroughCommandHandlerAndKeepsSessionAndServerUrl() {
		Frames.Fresh();
		using (ReplyServer server = new ReplyServer()) {
			string next = server.Url + "next";
			// Replies are served in the order they were queued: first the one that moves the
			// session and URL, then one that leaves them alone.
			server.Replies.Enqueue("{\"c\":105,\"p\":{\"state\":1,\"lid\":\"L7\"},\"jid\":\"J1\",\"rdurl\":\"" + next + "\"}");
			server.Replies.Enqueue("{\"c\":100,\"p\":{\"state\":1},\"jid\":\"\",\"rdurl\":\"\"}");
			NetClient client = SelveLixManager.Instance.Client;
			List<string> heard = new List<string>();
			client.AddResponseListener((cmd, p) => heard.Add(cmd + ":" + p.GetInt("state") + ":" + p.GetUtfString("lid")));
			ScopeHolder.attr["http_svr_url"] = server.Url;
			// A session of "-1" goes out as the first request's jid.
			ScopeHolder.attr["session_id"] = "-1";

			UJObject param = UJObject.NewInstance();
			param.PutUtfString("seid", "abc");
			client.SendRequest(105, param);
			Assert.True(Frames.Until(() => heard.Count == 1));
			Assert.Equal("105:1:L7", heard[0]);
			Assert.Equal("J1", ScopeHolder.attr["session_id"]);
			Assert.Equal(next, ScopeHolder.attr["http_svr_url"]);
			server.Requests.TryDequeue(out string sent);
			UJObject request = UJObject.NewFromJsonString(sent);
			Assert.Equal(105, request.GetInt("c"));
			Assert.Equal("-1", request.GetUtfString("jid"));
			Assert.Equal("abc", request.GetUJObject("p").GetUtfString("seid"));

			// A reply with empty jid and rdurl keeps the stored session and server URL; the next
			// request carries the kept session id.
			client.SendRequest(null, 100, UJObject.NewInstance(), false, 100);
			Assert.True(Frames.Until(() => heard.Count == 2));
			Assert.Equal("J1", ScopeHolder.attr["session_id"]);
			Assert.Equal(next, ScopeHolder.attr["http_svr_url"]);
			server.Requests.TryDequeue(out sent);
			Assert.Equal("J1", UJObject.NewFromJsonString(sent).GetUtfString("jid"));
		}
	}

	[Fact]
	public void HttpFailureReachesErrorAndCloseListenersNotResponseListeners() {
		Frames.Fresh();
		NetClient client = SelveLixManager.Instance.Client;
		List<Exception> errors = new List<Exception>();
		List<int> closed = new List<int>();
		int responses = 0;
		client.AddHttpErrorListener((e, lk) => errors.Add(e));
		client.AddHttpCloseListener(lk => closed.Add(lk));
		client.AddResponseListener((cmd, p) => responses++);

		// Nothing listens on a new free port, so the request fails with ConnectFailure.
		client.SendRequest("http://127.0.0.1:" + ReplyServer.FreePort() + "/", 105, UJObject.NewInstance(), false, 42);
		Assert.True(Frames.Until(() => closed.Count == 1));
		WebException web = Assert.IsType<WebException>(Assert.Single(errors));
		Assert.Equal(WebExceptionStatus.ConnectFailure, web.Status);
		// The last value passed to SendRequest, 42, comes back to the close listener.
		Assert.Equal(42, closed[0]);
		Assert.Equal(0, responses);
	}
}

/// <summary>
/// DisableParallelization keeps this collection from running beside any other test, since the
/// engine's singletons and scope maps are shared.
/// </summary>
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection {
}
