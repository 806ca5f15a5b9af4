// Stand-in for the Unity engine: WWW and WWWForm, real HTTP requests (GET, or POST with a form or raw
// bytes) run in the background; a coroutine that yields a WWW resumes once it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static int s_InFlight;
		internal static int InFlight { get { return Volatile.Read(ref s_InFlight); } }

		readonly string m_Url;
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string url) { m_Url = url; Begin(null, null); }
		public WWW(string url, WWWForm form) { m_Url = url; Begin(form.data, form.headers); }
		public WWW(string url, byte[] postData) { m_Url = url; Begin(postData ?? new byte[0], null); }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			m_Url = url;
			Dictionary<string, string> h = new Dictionary<string, string>();
			if (headers != null) foreach (DictionaryEntry e in headers) h[e.Key.ToString()] = e.Value.ToString();
			Begin(postData ?? new byte[0], h);
		}
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { m_Url = url; Begin(postData ?? new byte[0], headers); }

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// progress jumps from 0 to 1 when the request ends, where Unity's WWW also reports values
		/// in between while it downloads.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
		public Texture2D texture { get { return new Texture2D(); } }
		public void Dispose() { }

		void Begin(byte[] post, Dictionary<string, string> headers)
		{
			Interlocked.Increment(ref s_InFlight);
			Task.Run(() => Fetch(post, headers));
		}

		async Task Fetch(byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					m_Bytes = File.ReadAllBytes(new Uri(m_Url).LocalPath);
					return;
				}
				using (HttpRequestMessage req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, m_Url))
				{
					string contentType = "application/x-www-form-urlencoded";
					if (post != null) req.Content = new ByteArrayContent(post);
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
							else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					if (req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					using (HttpResponseMessage resp = await client.SendAsync(req).ConfigureAwait(false))
					{
						m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e is TaskCanceledException ? "Request timeout" : e.InnerException != null ? e.InnerException.Message : e.Message;
				m_Bytes = new byte[0];
			}
			finally
			{
				m_Done = true;
				Interlocked.Decrement(ref s_InFlight);
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}

	public sealed class WWWForm
	{
		readonly StringBuilder m_Body = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0) m_Body.Append('&');
			m_Body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
