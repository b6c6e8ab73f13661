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
		Texture2D m_texture;

		public WWW(string url) : this(url, null) {
		}

		public WWW(string url, byte[] postData) {
			m_url = url;
			System.Threading.Interlocked.Increment(ref s_inFlight);
			Task.Run(() => Run(postData));
		}

		// A POST's body is form data (application/x-www-form-urlencoded).
		async Task Run(byte[] postData) {
			try {
				using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_url)) {
					if (postData != null) {
						var content = new ByteArrayContent(postData);
						content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");
						request.Content = content;
					}
					using (HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false)) {
						m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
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
		/// <summary>
		/// Only 0 or 1 here, while Unity's progress passes through fractional values as the
		/// download proceeds.
		/// </summary>
		public float progress { get { return m_isDone ? 1f : 0f; } }
		public string url { get { return m_url; } }
		public string error { get { return m_isDone ? m_error : null; } }

		public string text {
			get {
				if (!m_isDone || m_bytes == null) {
					return "";
				}
				return TextAsset.DecodeText(m_bytes);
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

		/// <summary>
		/// Empty, so an unfinished request keeps running, while Unity's Dispose aborts the
		/// download.
		/// </summary>
		public void Dispose() {
		}

		public static string EscapeURL(string s) {
			if (s == null) {
				return null;
			}
			return WebUtility.UrlEncode(s);
		}
	}

	public sealed class WWWForm {
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public WWWForm() {
		}

		public void AddField(string fieldName, string value) {
			m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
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
