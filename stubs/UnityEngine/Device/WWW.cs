// Stand-in for Unity's UnityEngine.WWW and WWWForm (engine stand-in; see README): real HTTP GET/POST through a
// shared HttpClient, started at construction; `texture` is a blank texture.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient s_client = new HttpClient();

		readonly string m_url;
		volatile bool m_isDone;
		string m_error;
		byte[] m_bytes;
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
		Texture2D m_texture;

		public WWW(string url) : this(url, null, null) {
		}

		public WWW(string url, byte[] postData) : this(url, postData, null) {
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) {
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			m_url = url;
			System.Threading.Interlocked.Increment(ref s_inFlight);
			Task.Run(() => Run(postData, headers));
		}

		async Task Run(byte[] postData, Dictionary<string, string> headers) {
			try {
				using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_url)) {
					if (postData != null) {
						var content = new ByteArrayContent(postData);
						string contentType = "application/x-www-form-urlencoded";
						if (headers != null && headers.ContainsKey("Content-Type")) {
							contentType = headers["Content-Type"];
						}
						content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
						request.Content = content;
					}
					if (headers != null) {
						foreach (KeyValuePair<string, string> header in headers) {
							if (header.Key != "Content-Type") {
								request.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
						}
					}
					using (HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false)) {
						byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						var responseHeaders = new Dictionary<string, string>();
						foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) {
							responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						}
						foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) {
							responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						}
						responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
						m_responseHeaders = responseHeaders;
						m_bytes = body;
						if (!response.IsSuccessStatusCode) {
							m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
			} catch (Exception e) {
				Exception inner = e;
				while (inner.InnerException != null) {
					inner = inner.InnerException;
				}
				m_error = string.IsNullOrEmpty(inner.Message) ? "Network error" : inner.Message;
				m_bytes = new byte[0];
			}
			m_isDone = true;
			System.Threading.Interlocked.Decrement(ref s_inFlight);
		}

		internal static int s_inFlight;

		public override bool keepWaiting { get { return !m_isDone; } }
		public bool isDone { get { return m_isDone; } }
		public float progress { get { return m_isDone ? 1f : 0f; } }
		public float uploadProgress { get { return m_isDone ? 1f : 0f; } }
		public string url { get { return m_url; } }
		public string error { get { return m_isDone ? m_error : null; } }
		public Dictionary<string, string> responseHeaders { get { return m_responseHeaders; } }

		public byte[] bytes {
			get { return m_isDone ? m_bytes : new byte[0]; }
		}

		public int bytesDownloaded {
			get { return m_isDone && m_bytes != null ? m_bytes.Length : 0; }
		}

		public string text {
			get {
				if (!m_isDone || m_bytes == null) {
					return "";
				}
				byte[] b = m_bytes;
				if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) {
					return Encoding.UTF8.GetString(b, 3, b.Length - 3);
				}
				return Encoding.UTF8.GetString(b);
			}
		}

		public Texture2D texture {
			get {
				if (m_texture == null) {
					m_texture = new Texture2D(2, 2);
				}
				return m_texture;
			}
		}

		public void Dispose() {
		}

		public static string EscapeURL(string s) {
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e) {
			if (s == null) {
				return null;
			}
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s) {
			if (s == null) {
				return null;
			}
			return WebUtility.UrlDecode(s);
		}

		public static string UnEscapeURL(string s, Encoding e) {
			return UnEscapeURL(s);
		}
	}

	public sealed class WWWForm {
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public WWWForm() {
		}

		public void AddField(string fieldName, string value) {
			m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, string value, Encoding e) {
			AddField(fieldName, value);
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public Dictionary<string, string> headers {
			get {
				var h = new Dictionary<string, string>();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		// application/x-www-form-urlencoded
		public byte[] data {
			get {
				var sb = new StringBuilder();
				foreach (KeyValuePair<string, string> pair in m_fields) {
					if (sb.Length > 0) {
						sb.Append('&');
					}
					sb.Append(WWW.EscapeURL(pair.Key)).Append('=').Append(WWW.EscapeURL(pair.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
