using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using SelveLix.Data;
using UnityEngine;

namespace SelveLix {
	/// <summary>
	/// The game's HTTP client. SendRequest posts the JSON {c: command, p: payload, jid: session id}
	/// to the URL given, or else to ScopeHolder.attr["http_svr_url"]; every reply goes to the
	/// CommandHandler, whose "OnResponse" event reaches the response listeners. HttpGet fetches a
	/// plain URL and hands the text to the HTTP response listeners.
	/// Each request goes out at once with UnityEngine.WWW; Update, on the frame loop, delivers the
	/// ends in the order the requests were sent: the reply, or the failure as a WebException to the
	/// error listeners, then the close listeners with the request's locker id.
	/// </summary>
	public class NetClient {
		public delegate void OnResponseDelegate(int cmd, UJObject param);

		public delegate void OnHttpResponseDelegate(int cmd, string resp);

		public delegate void OnHttpErrorDelegate(Exception e, int lk);

		public delegate void OnHttpCloseDelegate(int lk);

		public OnHttpErrorDelegate OnHttpError;

		private OnResponseDelegate onResponse;
		private OnHttpResponseDelegate onHttpResponse;
		private OnHttpCloseDelegate onHttpClose;

		private class Job {
			public int cmd;
			public bool get;
			public bool sync;
			public int lk;
			public WWW www;
			public Exception error;
		}

		private CommandHandler handler;
		// Requests in the order sent, until their end is delivered.
		private List<Job> jobs = new List<Job>();

		public NetClient(){
			handler = new CommandHandler(this);
		}

		/// <summary>
		/// True once a server reply has arrived, false again after a request to the server fails.
		/// </summary>
		public bool Connected { get; private set; }

		/// <summary>
		/// Requests sent whose end has not been delivered yet.
		/// </summary>
		public int PendingCount {
			get { return jobs.Count; }
		}

		/// <summary>
		/// A listener already added is not added twice (a gate entry adds its own on every Init).
		/// </summary>
		public void AddResponseListener(OnResponseDelegate listener){
			onResponse -= listener;
			onResponse += listener;
		}

		public void RemoveResponseListener(OnResponseDelegate listener){
			onResponse -= listener;
		}

		public void AddHttpResponseListener(OnHttpResponseDelegate listener){
			onHttpResponse += listener;
		}

		public void AddHttpErrorListener(OnHttpErrorDelegate listener){
			OnHttpError += listener;
		}

		public void AddHttpCloseListener(OnHttpCloseDelegate listener){
			onHttpClose += listener;
		}

		public void RemoveHttpCloseListener(OnHttpCloseDelegate listener){
			onHttpClose -= listener;
		}

		public void SendRequest(int cmd, UJObject param){
			SendRequest(null, cmd, param, false, cmd);
		}

		public void SendRequest(int cmd, UJObject param, bool sync){
			SendRequest(null, cmd, param, sync, cmd);
		}

		/// <summary>
		/// url null means the current server (ScopeHolder.attr["http_svr_url"]). A sync request
		/// holds a RequestSyncLocker lock until it ends. lk comes back to the error and close
		/// listeners.
		/// </summary>
		public void SendRequest(string url, int cmd, UJObject param, bool sync, int lk){
			if (url == null) {
				url = ScopeHolder.attr["http_svr_url"] as string;
			}
			UJObject req = UJObject.NewInstance();
			req.PutInt("c", cmd);
			req.PutUJObject("p", param);
			req.PutUtfString("jid", Convert.ToString(ScopeHolder.attr["session_id"]));
			string body = req.ToJson();
			Debug.Log("request:==cmd = " + cmd + " url = " + url + " data = " + body);
			Job job = new Job { cmd = cmd, sync = sync, lk = lk };
			if (string.IsNullOrEmpty(url)) {
				job.error = new InvalidOperationException("No server URL to send command " + cmd + " to");
			} else {
				Dictionary<string, string> headers = new Dictionary<string, string>();
				headers["Content-Type"] = "application/json; charset=utf-8";
				job.www = new WWW(url, Encoding.UTF8.GetBytes(body), headers);
			}
			Add(job);
		}

		/// <summary>
		/// No socket server is configured anywhere, so the message goes over HTTP to the current
		/// server; its reply reaches this client's listeners only, so a battle that sends through
		/// its socket keeps a NetClient of its own (BattleManager) and updates it each frame.
		/// </summary>
		public void SendViaSocket(int cmd, UJObject param){
			SendRequest(null, cmd, param, false, cmd);
		}

		/// <summary>
		/// GETs url with props as query parameters; cmd comes back with the reply text to the HTTP
		/// response listeners, and serves as the locker id.
		/// </summary>
		public void HttpGet(string url, Dictionary<string, object> props, int cmd, bool sync){
			StringBuilder sb = new StringBuilder(url);
			char sep = url != null && url.Contains("?") ? '&' : '?';
			if (props != null) {
				foreach (KeyValuePair<string, object> e in props) {
					sb.Append(sep).Append(Uri.EscapeDataString(e.Key)).Append('=');
					sb.Append(Uri.EscapeDataString(Convert.ToString(e.Value, System.Globalization.CultureInfo.InvariantCulture) ?? ""));
					sep = '&';
				}
			}
			Debug.Log("request:==get url = " + sb);
			Add(new Job { cmd = cmd, get = true, sync = sync, lk = cmd, www = new WWW(sb.ToString()) });
		}

		public void DispatchEvent(SelveLixEvent evt){
			if (evt.Type == "OnResponse") {
				int cmd = (int)evt.Params["cmd"];
				UJObject p = (UJObject)evt.Params["dataObj"];
				Call(onResponse, l => l(cmd, p));
			}
		}

		/// <summary>
		/// Delivers the ends of the requests that are done, in the order they were sent; a request
		/// still waiting holds back those sent after it. Called each frame by SelveLixManager.
		/// </summary>
		public void Update(){
			// Requests that listeners send meanwhile wait for the next frame.
			int n = jobs.Count;
			while (n-- > 0 && jobs.Count > 0 && (jobs[0].www == null || jobs[0].www.isDone)) {
				Job job = jobs[0];
				jobs.RemoveAt(0);
				Finish(job);
			}
		}

		private void Add(Job job){
			RequestSyncLocker.Instance.FireSync(job.lk, job.sync);
			jobs.Add(job);
		}

		private void Finish(Job job){
			Exception error = job.error;
			if (error == null && !string.IsNullOrEmpty(job.www.error)) {
				error = ToException(job.www.error);
			}
			if (error == null && job.get) {
				string text = job.www.text;
				Call(onHttpResponse, l => l(job.cmd, text));
			} else if (error == null) {
				UJObject reply = null;
				try {
					reply = UJObject.NewFromJsonString(job.www.text);
				} catch (Exception e) {
					error = e;
				}
				if (reply != null) {
					Connected = true;
					try {
						handler.Handle(reply);
					} catch (Exception e) {
						Debug.LogError(e.ToString());
					}
				}
			}
			if (error != null) {
				if (!job.get) {
					Connected = false;
				}
				Debug.LogWarning("http error:==cmd = " + job.cmd + " lk = " + job.lk + " " + error.Message);
				Call(OnHttpError, l => l(error, job.lk));
			}
			Call(onHttpClose, l => l(job.lk));
			if (job.sync) {
				RequestSyncLocker.Instance.OnHttpEnd(job.lk);
			}
		}

		/// <summary>
		/// The WWW error text as the WebException that the gate entries' error handlers sort by
		/// status: a timeout, an HTTP error status, or else a failed connection.
		/// </summary>
		private static WebException ToException(string error){
			WebExceptionStatus status = WebExceptionStatus.ConnectFailure;
			if (error.IndexOf("timeout", StringComparison.OrdinalIgnoreCase) >= 0 || error.IndexOf("timed out", StringComparison.OrdinalIgnoreCase) >= 0) {
				status = WebExceptionStatus.Timeout;
			} else if (error.Length >= 3 && char.IsDigit(error[0]) && char.IsDigit(error[1]) && char.IsDigit(error[2])) {
				status = WebExceptionStatus.ProtocolError;
			}
			return new WebException(error, status);
		}

		/// <summary>
		/// Calls each listener of a live object in turn (a destroyed Unity object compares equal to
		/// null); one that throws is logged and the others still run.
		/// </summary>
		public static void Call<T>(T listeners, Action<T> call) where T : Delegate {
			if (listeners == null) {
				return;
			}
			foreach (Delegate d in listeners.GetInvocationList()) {
				if (!Live(d)) {
					continue;
				}
				try {
					call((T)d);
				} catch (Exception e) {
					Debug.LogError(e.ToString());
				}
			}
		}

		/// <summary>False for the handler of a destroyed object, which compares equal to null.</summary>
		public static bool Live(Delegate handler) {
			return !(handler.Target is UnityEngine.Object owner) || owner != null;
		}
	}
}
