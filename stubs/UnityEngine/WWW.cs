// Stand-in for the Unity engine (UnityEngine) for this project: WWW (real HTTP through one HttpClient) and WWWForm.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	/// <summary>
	/// One request, started by the constructor: GET without post data, POST with it. isDone turns true when the
	/// answer is in; error is null for a 2xx answer, else the status line ("404 Not Found") or the message of the
	/// failure; responseHeaders has the answer's headers with upper-case names and "STATUS" = "HTTP/1.1 200 OK".
	/// file:// URLs read the local file.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };
		static readonly List<WWW> s_running = new List<WWW>();

		readonly string m_url;
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		Task m_task;
		volatile bool m_done;
		int m_startFrame = -1;	// an HTTP answer shows from the frame after the request on, as Unity updates WWW between frames
		string m_error;
		byte[] m_bytes = new byte[0];
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		Texture2D m_texture;
		AssetBundle m_assetBundle;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
			: this(url, postData, headers?.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value?.ToString() ?? "")) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			Start(postData, headers);
		}
		WWW(string url, AssetBundle bundle)
		{
			m_url = url;
			m_assetBundle = bundle;
			m_done = true;
		}

		void Start(byte[] postData, Dictionary<string, string> headers)
		{
			if (m_url != null && m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(m_url.Substring(7));
				try { m_bytes = File.ReadAllBytes(path); }
				catch (Exception) { m_error = "Couldn't open file " + path; }
				m_done = true;
				return;
			}
			HttpRequestMessage req;
			try
			{
				req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, m_url);
			}
			catch (Exception e)
			{
				m_error = e.Message;
				m_done = true;
				return;
			}
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var h in headers)
				{
					if (req.Content != null && (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)))
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			lock (s_running) s_running.Add(this);
			m_startFrame = Time.frameCount;
			m_task = Run(req);
		}

		async Task Run(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage res = await s_client.SendAsync(req, m_cancel.Token).ConfigureAwait(false))
				{
					var hs = new Dictionary<string, string>();
					foreach (var h in res.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in res.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					string statusLine = (int)res.StatusCode + " " + res.ReasonPhrase;
					hs["STATUS"] = "HTTP/" + res.Version.Major + "." + res.Version.Minor + " " + statusLine;
					m_bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					m_responseHeaders = hs;
					if ((int)res.StatusCode >= 400) m_error = statusLine;
				}
			}
			catch (OperationCanceledException) { m_error = "aborted"; }
			catch (Exception e) { m_error = e.InnerException != null ? e.InnerException.Message : e.Message; }
			finally
			{
				req.Dispose();
				m_done = true;
				lock (s_running) s_running.Remove(this);
			}
		}

		/// <summary>Waits (really) until every running request is done or the time is up; the engine loop calls it at the end of a frame.</summary>
		internal static void WaitForRunning(float timeoutSeconds)
		{
			Task[] tasks;
			lock (s_running) tasks = s_running.Where(w => w.m_task != null).Select(w => w.m_task).ToArray();
			if (tasks.Length == 0) return;
			try { Task.WaitAll(tasks, TimeSpan.FromSeconds(timeoutSeconds)); } catch (AggregateException) { }
		}

		bool Done => m_done && Time.frameCount != m_startFrame;
		public override bool keepWaiting => !Done;
		public string url => m_url;
		public bool isDone => Done;
		/// <summary>
		/// Here progress is only ever 0 or 1, and uploadProgress below is the same. In Unity,
		/// progress rises through fractions as the download goes on.
		/// </summary>
		public float progress => m_done ? 1f : 0f;
		public float uploadProgress => m_done ? 1f : 0f;
		public int bytesDownloaded => m_done ? m_bytes.Length : 0;
		public int size => m_done ? m_bytes.Length : 0;
		public ThreadPriority threadPriority { get; set; }
		public string error => Done ? m_error : null;
		public byte[] bytes => m_done ? m_bytes : new byte[0];
		public string text
		{
			get
			{
				if (!m_done) return "";
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public Dictionary<string, string> responseHeaders => m_done ? m_responseHeaders : new Dictionary<string, string>();
		public Texture2D texture
		{
			get
			{
				// One texture is made on the first read and then kept. Unity instead allocates a
				// new Texture2D on each read of texture.
				if (m_texture == null)
				{
					m_texture = new Texture2D(2, 2);
					if (m_done && m_bytes.Length > 0) m_texture.LoadImage(m_bytes);
				}
				return m_texture;
			}
		}
		/// <summary>
		/// This returns the same readable texture as texture. Unity instead gives a texture whose
		/// pixels cannot be read back from script.
		/// </summary>
		public Texture2D textureNonReadable => texture;
		public void LoadImageIntoTexture(Texture2D tex) { if (tex != null && m_done) tex.LoadImage(m_bytes); }
		public AudioClip audioClip => GetAudioClip(false);
		/// <summary>
		/// The downloaded bytes are ignored here, and so are threeD and stream: the result is a new
		/// clip that carries only a name taken from the URL. Unity decodes the downloaded audio
		/// into the clip.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD) { return new AudioClip { name = Resources.LeafName(m_url ?? "") }; }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD); }
		public AssetBundle assetBundle
		{
			get
			{
				// The bundle is made from the URL's file name, not from the downloaded bytes, and
				// a request with an error gives null. Unity loads the bundle from the downloaded
				// data.
				if (m_assetBundle == null && m_done && m_error == null) m_assetBundle = AssetBundle.MakePlaceholder(Path.GetFileNameWithoutExtension(m_url ?? ""));
				return m_assetBundle;
			}
		}

		public void Dispose()
		{
			if (!m_done) m_cancel.Cancel();
		}

		/// <summary>Nothing is downloaded: the answer is a placeholder bundle named after the URL, done at once.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, AssetBundle.MakePlaceholder(Path.GetFileNameWithoutExtension(url ?? ""))); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return LoadFromCacheOrDownload(url, version); }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e) { return s == null ? null : HttpUtility.UrlEncode(s, e); }
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e) { return s == null ? null : HttpUtility.UrlDecode(s, e); }
	}

	public class WWWForm
	{
		readonly List<(string name, byte[] data, string fileName, string mime)> m_fields = new List<(string, byte[], string, string)>();
		readonly string m_boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
		bool m_multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { m_fields.Add((fieldName, e.GetBytes(value ?? ""), null, "text/plain; charset=\"" + e.WebName + "\"")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_multipart = true;
			m_fields.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string>
				{
					{ "Content-Type", m_multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded" }
				};
			}
		}

		public byte[] data
		{
			get
			{
				var ms = new MemoryStream();
				if (!m_multipart)
				{
					for (int i = 0; i < m_fields.Count; i++)
					{
						if (i > 0) ms.WriteByte((byte)'&');
						byte[] part = Encoding.ASCII.GetBytes(HttpUtility.UrlEncode(m_fields[i].name) + "=" + HttpUtility.UrlEncode(m_fields[i].data));
						ms.Write(part, 0, part.Length);
					}
					return ms.ToArray();
				}
				foreach (var f in m_fields)
				{
					var sb = new StringBuilder();
					sb.Append("--").Append(m_boundary).Append("\r\n");
					sb.Append("Content-Disposition: form-data; name=\"").Append(f.name).Append('"');
					if (f.fileName != null) sb.Append("; filename=\"").Append(f.fileName).Append('"');
					sb.Append("\r\nContent-Type: ").Append(f.mime).Append("\r\n\r\n");
					byte[] head = Encoding.UTF8.GetBytes(sb.ToString());
					ms.Write(head, 0, head.Length);
					ms.Write(f.data, 0, f.data.Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] tail = Encoding.ASCII.GetBytes("--" + m_boundary + "--\r\n");
				ms.Write(tail, 0, tail.Length);
				return ms.ToArray();
			}
		}
	}
}
