// Stand-in for Unity's WWW and WWWForm (UnityEngine.dll): real HTTP with System.Net.Http; every host goes through EngineHost.HostMap, an unmapped outside host is never called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
namespace UnityEngine {
	public class WWWForm {
		internal readonly List<(string name, byte[] data, string file, string mime)> fields = new List<(string, byte[], string, string)>();
		internal readonly string boundary = "----UnityBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
		bool binary => fields.Any(f => f.file != null);
		public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
		public void AddField(string fieldName, string value, Encoding e) => fields.Add((fieldName, e.GetBytes(value ?? ""), null, null));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, "file.dat", null);
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => fields.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = binary ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" };
		// as Unity: url-encoded unless binary data was added
		public byte[] data {
			get {
				if (!binary) return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.data)))));
				var m = new MemoryStream(); void W(string s) { byte[] b = Encoding.UTF8.GetBytes(s); m.Write(b, 0, b.Length); }
				foreach (var f in fields) {
					W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.file != null ? "; filename=\"" + f.file + "\"" : "") + "\r\nContent-Type: " + (f.mime ?? "text/plain; charset=\"utf-8\"") + "\r\n\r\n");
					m.Write(f.data, 0, f.data.Length); W("\r\n");
				}
				W("--" + boundary + "--\r\n");
				return m.ToArray();
			}
		}
	}
	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task; byte[] result; string err; bool disposed;
		readonly Dictionary<string, string> respHeaders = new Dictionary<string, string>();
		public string url { get; }
		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" }) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			string target = EngineHost.Route(url, out string why);
			if (target == null) { err = why; result = new byte[0]; task = Task.CompletedTask; return; }
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
			string type = null;
			if (headers != null) foreach (var h in headers) { if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) type = h.Value; else req.Headers.TryAddWithoutValidation(h.Key, h.Value); }
			if (postData != null) { req.Content = new ByteArrayContent(postData); if (type != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", type); }
			task = Send(req); lock (inFlight) inFlight.Add(task);
		}
		static readonly List<Task> inFlight = new List<Task>();
		// each frame waits (at most EngineHost.NetWaitSeconds of real time) for the requests in flight, so that a local server's answer arrives by the next frame, as on a device
		internal static void AwaitInFlight() {
			Task[] t; lock (inFlight) { inFlight.RemoveAll(x => x.IsCompleted); t = inFlight.ToArray(); }
			if (t.Length > 0) Task.WaitAll(t, TimeSpan.FromSeconds(EngineHost.NetWaitSeconds));
		}
		async Task Send(HttpRequestMessage req) {
			try {
				using (HttpResponseMessage r = await client.SendAsync(req).ConfigureAwait(false)) {
					foreach (var h in r.Headers.Concat(r.Content.Headers)) respHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					respHeaders["STATUS"] = "HTTP/1.1 " + (int)r.StatusCode + " " + r.ReasonPhrase;
					result = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (Exception e) { result = new byte[0]; err = (e.InnerException ?? e).Message; }
		}
		public bool isDone => task.IsCompleted;
		/// <summary>
		/// While a request is running, progress stays at a fixed 0.5 here, unlike Unity, which
		/// reports how much of the download has arrived.
		/// </summary>
		public float progress => isDone ? 1 : 0.5f;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone && !disposed ? result : new byte[0];
		public int size => bytes.Length;
		public string text => isDone && !disposed ? Encoding.UTF8.GetString(result).TrimStart('\uFEFF') : "";
		public Dictionary<string, string> responseHeaders => isDone ? respHeaders : new Dictionary<string, string>();
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		/// <summary>
		/// Dispose only sets a flag here, so that bytes and text read as empty, and the request
		/// keeps running, unlike Unity, which cancels a download still in progress.
		/// </summary>
		public void Dispose() { disposed = true; }
		public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
		public static string EscapeURL(string s, Encoding e) {
			if (s == null) return null; var b = new StringBuilder();
			foreach (byte c in e.GetBytes(s)) { if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9' || c == '-' || c == '_' || c == '.' || c == '*') b.Append((char)c); else if (c == ' ') b.Append('+'); else b.Append('%').Append(c.ToString("x2")); }
			return b.ToString();
		}
		public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
		/// <summary>
		/// The encoding argument is ignored here and escapes are always decoded as UTF-8, unlike
		/// Unity, which decodes with the encoding it is given.
		/// </summary>
		public static string UnEscapeURL(string s, Encoding e) => UnEscapeURL(s);
	}
}
