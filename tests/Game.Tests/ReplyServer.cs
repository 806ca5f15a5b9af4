// Test helper: an HTTP server on a free loopback port that answers each POST with the next queued reply
// and records the request bodies.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class ReplyServer : IDisposable {
	readonly HttpListener listener = new HttpListener();
	/// <summary>
	/// Tests queue replies here; each POST takes the next one, and an empty queue answers "{}".
	/// </summary>
	public readonly ConcurrentQueue<string> Replies = new ConcurrentQueue<string>();
	/// <summary>
	/// Request bodies are kept in the order they arrived.
	/// </summary>
	public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
	public readonly string Url;

	public ReplyServer() {
		Url = "http://127.0.0.1:" + FreePort() + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// <summary>
	/// Binding to port 0 lets the OS pick a free loopback port. The probe is then stopped so that
	/// the caller can bind the port itself.
	/// </summary>
	public static int FreePort() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>
	/// Runs on a background thread and handles one request at a time. GetContext throws once the
	/// listener is closed, which ends the loop.
	/// </summary>
	void Serve() {
		try {
			while (true) {
				HttpListenerContext context = listener.GetContext();
				using (StreamReader reader = new StreamReader(context.Request.InputStream)) {
					Requests.Enqueue(reader.ReadToEnd());
				}
				string reply;
				Replies.TryDequeue(out reply);
				byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "{}");
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		} catch (Exception) {
			// listener closed
		}
	}

	/// <summary>
	/// Closing the listener also ends the Serve thread.
	/// </summary>
	public void Dispose() {
		listener.Close();
	}
}
