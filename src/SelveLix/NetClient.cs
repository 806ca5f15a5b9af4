using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SelveLix.Data;

namespace SelveLix {
	/// <summary>
	/// The game's HTTP client. SendRequest posts the JSON {c: command, p: payload, jid: session id}
	/// to the URL given, or else to ScopeHolder.attr["http_svr_url"]; every reply goes to the
	/// CommandHandler, whose "OnResponse" event reaches the response listeners. HttpGet fetches a
	/// plain URL and hands the text to the HTTP response listeners.
	/// Requests go out one at a time in the order sent, on a background task; the reply, or the
	/// failure (a WebException for network errors), is delivered by Update on the frame loop,
	/// followed by the close listeners with the request's locker id.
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

		private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private class Job {
			public string url;
			public int cmd;
			public UJObject param;
			public bool get;
			public bool sync;
			public int lk;
			public Task<string> task;
		}

		private CommandHandler handler;
		private Queue<Job> queue = new Queue<Job>();
		private Job current;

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
			get { return queue.Count + (current != null ? 1 : 0); }
		}

		public void AddResponseListener(OnResponseDelegate listener){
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
			Enqueue(new Job { url = url, cmd = cmd, param = param, sync = sync, lk = lk });
		}

		/// <summary>
		/// No socket server is configured anywhere, so the message goes over the HTTP channel to
		/// the current server, and its reply comes back like any other.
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
			Enqueue(new Job { url = sb.ToString(), cmd = cmd, get = true, sync = sync, lk = cmd });
		}

		public void DispatchEvent(SelveLixEvent evt){
			if (evt.Type == "OnResponse") {
				int cmd = (int)evt.Params["cmd"];
				UJObject p = (UJObject)evt.Params["dataObj"];
				Call(onResponse, l => l(cmd, p));
			}
		}

		/// <summary>
		/// Delivers the end of the request in flight, if it has ended, and starts the next one.
		/// Called each frame by SelveLixManager.
		/// </summary>
		public void Update(){
			if (current == null || !current.task.IsCompleted) {
				return;
			}
			// current stays set while the listeners run, so requests they send queue behind
			// those already waiting.
			Finish(current);
			current = null;
			StartNext();
		}

		private void Enqueue(Job job){
			RequestSyncLocker.Instance.FireSync(job.lk, job.sync);
			queue.Enqueue(job);
			if (current == null) {
				StartNext();
			}
		}

		private void StartNext(){
			if (queue.Count == 0) {
				return;
			}
			Job job = queue.Dequeue();
			current = job;
			string url = job.url;
			string body = null;
			if (!job.get) {
				if (url == null) {
					url = ScopeHolder.attr["http_svr_url"] as string;
				}
				UJObject req = UJObject.NewInstance();
				req.PutInt("c", job.cmd);
				req.PutUJObject("p", job.param);
				req.PutUtfString("jid", Convert.ToString(ScopeHolder.attr["session_id"]));
				body = req.ToJson();
				Debug.Log("request:==cmd = " + job.cmd + " url = " + url + " data = " + body);
			} else {
				Debug.Log("request:==get url = " + url);
			}
			job.task = Task.Run(() => Fetch(url, body));
		}

		private void Finish(Job job){
			Exception error = null;
			if (job.task.IsFaulted) {
				error = job.task.Exception.InnerException;
			} else if (job.get) {
				string text = job.task.Result;
				Call(onHttpResponse, l => l(job.cmd, text));
			} else {
				UJObject reply = null;
				try {
					reply = UJObject.NewFromJsonString(job.task.Result);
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
		/// Calls each listener in turn; one that throws is logged and the others still run.
		/// </summary>
		private static void Call<T>(T listeners, Action<T> call) where T : Delegate {
			if (listeners == null) {
				return;
			}
			foreach (Delegate d in listeners.GetInvocationList()) {
				try {
					call((T)d);
				} catch (Exception e) {
					Debug.LogError(e.ToString());
				}
			}
		}

		/// <summary>
		/// Runs off the frame loop. Network failures come out as WebException with the status
		/// that says what went wrong, as the gate entries' error handlers expect.
		/// </summary>
		private static async Task<string> Fetch(string url, string body){
			try {
				using (HttpRequestMessage msg = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url)) {
					if (body != null) {
						msg.Content = new StringContent(body, Encoding.UTF8, "application/json");
					}
					using (HttpResponseMessage resp = await http.SendAsync(msg)) {
						string text = await resp.Content.ReadAsStringAsync();
						if (!resp.IsSuccessStatusCode) {
							throw new WebException(string.Format("The remote server returned an error: ({0}) {1}.", (int)resp.StatusCode, resp.ReasonPhrase),
								null, WebExceptionStatus.ProtocolError, null);
						}
						return text;
					}
				}
			} catch (TaskCanceledException e) {
				throw new WebException("The operation has timed out.", e, WebExceptionStatus.Timeout, null);
			} catch (HttpRequestException e) {
				WebExceptionStatus status = WebExceptionStatus.UnknownError;
				switch (e.HttpRequestError) {
				case HttpRequestError.NameResolutionError:
					status = WebExceptionStatus.NameResolutionFailure;
					break;
				case HttpRequestError.ConnectionError:
					status = WebExceptionStatus.ConnectFailure;
					break;
				case HttpRequestError.SecureConnectionError:
					status = WebExceptionStatus.SecureChannelFailure;
					break;
				}
				throw new WebException(e.Message, e, status, null);
			}
		}
	}
}
