// Stand-in for the game's server: the HTTP side (version file, patch, calls) (game-server stand-in; see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServerStandIn {
	/// <summary>
	/// The game server on 127.0.0.1, in process: `var url = new StandInServer(port, resourcesDir).Start();`
	/// (port 0 = a free port). It serves
	/// - GET the version file (the settings' version-server path, and /version.json),
	/// - GET /patch (the table list) and /patch/&lt;version&gt;/&lt;TB_NAME&gt; (a table file),
	/// - POST /&lt;sub-URL&gt; with form field "data" (JSON, AES when the settings encrypt): a game call.
	/// Requests are handled one at a time on the server's own thread.
	/// </summary>
	public class StandInServer : IDisposable {
		private readonly int m_requestedPort;
		private HttpListener m_listener;
		private Thread m_thread;

		public ServerSettings Settings { get; private set; }
		public GameTables Tables { get; private set; }
		public GameState State { get; private set; }
		public GameApi Api { get; private set; }
		public string ResourcesDir { get; private set; }
		/// <summary>The server's clock (tests may set it).</summary>
		public Func<DateTime> Clock { get; set; } = () => DateTime.Now;
		public Action<string> Log { get; set; } = Console.WriteLine;

		/// <summary>Versions the version file lets in (default: the build's own version) and the review version (default: none that matches).</summary>
		public string PrevVersion { get; set; }
		public string CurVersion { get; set; }
		public string ReviewVersion { get; set; } = "0.0.0";
		public string StoreUrl { get; set; }

		public int Port { get; private set; }
		/// <summary>http://127.0.0.1:&lt;port&gt;/ (also the game_url of the version file).</summary>
		public string BaseUrl {
			get { return "http://127.0.0.1:" + Port + "/"; }
		}
		public string VersionUrl {
			get { return "http://127.0.0.1:" + Port + Settings.VersionServerPath; }
		}
		public string PatchUrl {
			get { return BaseUrl + "patch"; }
		}

		/// <param name="port">The port to listen on; 0 = a free one (Program passes the port of the settings' version-server URL).</param>
		/// <param name="resourcesDir">The game's Resources folder (AppSettings.txt, Local/&lt;env&gt;/TB_*.txt); default: Resources beside this program.</param>
		public StandInServer(int port = 0, string resourcesDir = null) {
			ResourcesDir = resourcesDir ?? Path.Combine(AppContext.BaseDirectory, "Resources");
			Settings = ServerSettings.Load(Path.Combine(ResourcesDir, "AppSettings.txt"));
			Tables = new GameTables(Path.Combine(ResourcesDir, "Local", Settings.Environment), Settings);
			State = new GameState();
			FriendHandlers.SeedMadeUpUsers(State, Tables, Clock());
			ContestHandlers.SeedMadeUpEntries(State, Tables, Clock());
			Api = new GameApi();
			PrevVersion = Settings.Version;
			CurVersion = Settings.Version;
			StoreUrl = "market://details?id=" + Settings.BundleIdentifier;
			m_requestedPort = port;
			Port = port;
		}

		/// <summary>Starts listening; returns BaseUrl.</summary>
		public string Start() {
			if (m_listener != null) {
				return BaseUrl;
			}
			for (var attempt = 0; ; ++attempt) {
				Port = m_requestedPort > 0 ? m_requestedPort : FreePort();
				var listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
				try {
					listener.Start();
					m_listener = listener;
					break;
				} catch (HttpListenerException) {
					listener.Close();
					// A free port taken in between: try another one.
					if (m_requestedPort > 0 || attempt >= 5) {
						throw;
					}
				}
			}
			m_thread = new Thread(Loop);
			m_thread.IsBackground = true;
			m_thread.Name = "GameServerStandIn";
			m_thread.Start(m_listener);
			Log("game server: listening on " + BaseUrl + " (version file " + VersionUrl + ", tables " + Tables.Folder + ", " + Tables.Names.Count + " tables)");
			return BaseUrl;
		}

		public void Stop() {
			var listener = m_listener;
			if (listener == null) {
				return;
			}
			m_listener = null;
			try {
				listener.Stop();
				listener.Close();
			} catch (ObjectDisposedException) {
			}
			if (m_thread != null && m_thread != Thread.CurrentThread) {
				m_thread.Join(2000);
			}
			m_thread = null;
		}

		public void Dispose() {
			Stop();
		}

		/// <summary>Runs f on the state under the lock the server's calls take.</summary>
		public T WithState<T>(Func<GameState, T> f) {
			lock (State) {
				return f(State);
			}
		}

		/// <summary>A call without HTTP (plain JSON types: long, string, lists, dictionaries).</summary>
		public Reply Call(string subUrl, Dictionary<string, object> packet) {
			var c = new CallContext();
			c.SubUrl = subUrl;
			c.Packet = packet;
			c.State = State;
			c.Tables = Tables;
			c.Settings = Settings;
			c.Log = Log;
			lock (State) {
				c.Now = Clock();
				return Api.Handle(c);
			}
		}

		/// <summary>The version file the client reads at start-up.</summary>
		public Dictionary<string, object> VersionFile() {
			var client = new Dictionary<string, object>();
			client["store"] = "google";
			client["package_name"] = Settings.BundleIdentifier;
			client["prev_version"] = PrevVersion;
			client["cur_version"] = CurVersion;
			client["review_version"] = ReviewVersion;
			client["game_url"] = BaseUrl;
			client["patch_url"] = PatchUrl;
			client["review_game_url"] = BaseUrl;
			client["review_patch_url"] = PatchUrl;
			client["store_url"] = StoreUrl;
			var clients = new List<object>();
			clients.Add(client);
			var file = new Dictionary<string, object>();
			file["clients"] = clients;
			return file;
		}

		/// <summary>The patch list: every table with its version.</summary>
		public Dictionary<string, object> PatchList() {
			var tables = new List<object>();
			foreach (var name in Tables.Names) {
				var entry = new Dictionary<string, object>();
				entry["table_name"] = name;
				entry["version"] = Tables.GetVersion(name);
				tables.Add(entry);
			}
			var list = new Dictionary<string, object>();
			list["tables"] = tables;
			return list;
		}

		private static int FreePort() {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private void Loop(object state) {
			var listener = (HttpListener)state;
			while (true) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				} catch (Exception) {
					// Stopped.
					return;
				}
				try {
					Serve(context);
				} catch (Exception e) {
					Log("game server: " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " failed: " + e);
					try {
						Send(context.Response, 500, "server error");
					} catch (Exception) {
					}
				}
			}
		}

		private void Serve(HttpListenerContext context) {
			var request = context.Request;
			var path = request.Url.AbsolutePath;
			if (request.HttpMethod == "GET") {
				if (path == Settings.VersionServerPath || path == "/version.json") {
					Send(context.Response, 200, Encode(Json.Serialize(VersionFile())));
					return;
				}
				if (path == "/patch" || path == "/patch/") {
					Send(context.Response, 200, Encode(Json.Serialize(PatchList())));
					return;
				}
				if (path.StartsWith("/patch/")) {
					// /patch/<version>/<TB_NAME>: the table file as stored (the client decodes it when it loads it).
					var parts = path.Substring("/patch/".Length).Split('/');
					long version;
					if (parts.Length == 2 && long.TryParse(parts[0], out version) && Tables.Has(parts[1]) && Tables.GetVersion(parts[1]) == version) {
						Send(context.Response, 200, Tables.GetRaw(parts[1]));
						return;
					}
				}
				Log("game server: GET " + path + ": not found");
				Send(context.Response, 404, "not found");
				return;
			}
			if (request.HttpMethod == "POST" && path.Length > 1) {
				string body;
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
					body = reader.ReadToEnd();
				}
				var data = FormField(body, request.ContentType, "data");
				if (data == null) {
					Log("game server: POST " + path + ": no form field 'data'");
					Send(context.Response, 400, "no data");
					return;
				}
				// The match service's calls (unet_*) come from the engine, which has no key: always plain.
				var plain = path.StartsWith("/unet_", StringComparison.Ordinal);
				var json = Settings.IsEncrypt && !plain ? AES.Decode(data, Settings.CryptoIV, Settings.CryptoKey) : data;
				var packet = Json.ParseObject(json);
				var subUrl = path.Substring(1);
				Reply reply;
				if (packet == null) {
					Log("game server: POST " + path + ": data is not a JSON object: " + json);
					reply = Reply.Error(Codes.BadPacket);
				} else {
					reply = Call(subUrl, packet);
				}
				Send(context.Response, 200, plain ? Json.Serialize(reply) : Encode(Json.Serialize(reply)));
				return;
			}
			Send(context.Response, 404, "not found");
		}

		private string Encode(string json) {
			return Settings.IsEncrypt ? AES.Encode(json, Settings.CryptoIV, Settings.CryptoKey) : json;
		}

		private static void Send(HttpListenerResponse response, int status, string text) {
			var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
			response.StatusCode = status;
			response.ContentType = "text/plain; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.OutputStream.Close();
		}

		/// <summary>A field of an url-encoded or multipart form body, or null.</summary>
		private static string FormField(string body, string contentType, string name) {
			if (contentType != null && contentType.StartsWith("multipart/form-data")) {
				var marker = "name=\"" + name + "\"";
				var at = body.IndexOf(marker, StringComparison.Ordinal);
				if (at < 0) {
					return null;
				}
				var start = body.IndexOf("\r\n\r\n", at, StringComparison.Ordinal);
				if (start < 0) {
					return null;
				}
				start += 4;
				var end = body.IndexOf("\r\n--", start, StringComparison.Ordinal);
				return end < 0 ? body.Substring(start) : body.Substring(start, end - start);
			}
			foreach (var pair in body.Split('&')) {
				var eq = pair.IndexOf('=');
				var key = eq < 0 ? pair : pair.Substring(0, eq);
				if (WebUtility.UrlDecode(key) == name) {
					return eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
				}
			}
			return null;
		}
	}
}
