// Stand-in for the game server: HttpListener on 127.0.0.1. A game request is a POST of the JSON
// {c: command, p: payload, jid: session id}; the reply is {c, p, jid, rdurl}. The account SSO calls are
// GETs under accountSSO/ with query parameters, answered with JSON. A game server is a path under the
// root (s1/, s2/...); the reply's rdurl is the URL the request reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServerStandIn {
	public partial class Server : IDisposable {
		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		public readonly string Url;
		public readonly State State;

		Server(int port) {
			Url = "http://127.0.0.1:" + port + "/";
			State = new State(Url);
			listener.Prefixes.Add(Url);
			LoginCommands();
			CityCommands();
			BuildingCommands();
			GovCommands();
			MailCommands();
			GovInfoCommands();
			MarketCommands();
			PVECommands();
			ArmyCommands();
			WallCommands();
			ShopCommands();
			MapCommands();
			GeneralCommands();
			LeagueCommands();
			PlayerCommands();
			MiniGameCommands();
			EquipmentCommands();
			ImproveCommands();
			PVPCommands();
			PVPBattleCommands();
			ArenaCommands();
		}

		public static Server Start(int port) {
			Server server = new Server(port);
			server.listener.Start();
			new Thread(server.Serve) { IsBackground = true }.Start();
			return server;
		}

		void Serve() {
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (HttpListenerException) {
					return;
				} catch (ObjectDisposedException) {
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Answer(context));
			}
		}

		void Answer(HttpListenerContext context) {
			string reply;
			int status = 200;
			try {
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) {
					body = reader.ReadToEnd();
				}
				lock (gate) {
					reply = Dispatch(context.Request.Url.AbsolutePath, context.Request.QueryString, body);
				}
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				status = 500;
				reply = Obj("error", e.Message).ToJson();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			try {
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			} catch (Exception) {
				// the server stopped, or the caller left, while it answered
			}
		}

		/// <summary>Answers one request: the ad report or an SSO call by its path, else a game command.</summary>
		public string Dispatch(string path, System.Collections.Specialized.NameValueCollection query, string body) {
			if (path.EndsWith("appexec_encrypt.php", StringComparison.Ordinal)) {
				return AdLatte(query);
			}
			int sso = path.IndexOf("accountSSO/", StringComparison.Ordinal);
			if (sso >= 0) {
				string call = path.Substring(sso + "accountSSO/".Length);
				int semi = call.IndexOf(';');
				return Sso(semi >= 0 ? call.Substring(0, semi) : call, query).ToJson();
			}
			JsonData request = JsonMapper.ToObject(body);
			int cmd = (int)request["c"];
			JsonData p = request.ContainsKey("p") && request["p"] != null ? request["p"] : new JsonData();
			string jid = request.ContainsKey("jid") && request["jid"] != null ? request["jid"].ToString() : "";
			Session session = State.SessionOf(jid);
			session.Server = State.ServerOf(path);
			JsonData payload = Command(cmd, p, session);
			JsonData reply = new JsonData();
			reply["c"] = cmd;
			reply["p"] = payload;
			reply["jid"] = session.Id;
			reply["rdurl"] = Url + path.TrimStart('/');
			return reply.ToJson();
		}

		JsonData Command(int cmd, JsonData p, Session session) {
			Func<JsonData, Session, JsonData> handler;
			if (!commands.TryGetValue(cmd, out handler)) {
				Console.Error.WriteLine("no handler for command " + cmd);
				return Obj("state", -2, "msg", "unknown command " + cmd);
			}
			return handler(p, session);
		}

		readonly Dictionary<int, Func<JsonData, Session, JsonData>> commands = new Dictionary<int, Func<JsonData, Session, JsonData>>();

		void On(int cmd, Func<JsonData, Session, JsonData> handler) {
			commands[cmd] = handler;
		}

		/// <summary>A JSON object of name/value pairs.</summary>
		public static JsonData Obj(params object[] pairs) {
			JsonData o = new JsonData();
			o.SetJsonType(JsonType.Object);
			for (int i = 0; i + 1 < pairs.Length; i += 2) {
				o[(string)pairs[i]] = Value(pairs[i + 1]);
			}
			return o;
		}

		public static JsonData Arr(IEnumerable<JsonData> items) {
			JsonData a = new JsonData();
			a.SetJsonType(JsonType.Array);
			foreach (JsonData item in items) {
				a.Add(item);
			}
			return a;
		}

		static JsonData Value(object v) {
			if (v is JsonData) {
				return (JsonData)v;
			}
			if (v is int) {
				return new JsonData((int)v);
			}
			if (v is long) {
				return new JsonData((long)v);
			}
			if (v is bool) {
				return new JsonData((bool)v);
			}
			if (v is double || v is float) {
				return new JsonData(Convert.ToDouble(v));
			}
			return new JsonData(v == null ? "" : v.ToString());
		}

		public void Dispose() {
			listener.Close();
		}
	}
}
