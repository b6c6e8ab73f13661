// Stand-in for the game's server: the build settings it shares with the client (game-server stand-in; see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServerStandIn {
	/// <summary>
	/// The values the server needs from the game's Resources/AppSettings.txt: encryption (IsEncrypt,
	/// CryptoIV, CryptoKey), the server environment (the table folder Local/&lt;env&gt;/), and the
	/// build (bundle id, version, version-server URL, whose port the server listens on). The file is
	/// read as key=value lines or as JSON; key names are matched loosely (case, "m_" and punctuation
	/// ignored, the last part of a nested JSON name), so both AppSettings' member names and plain
	/// names work.
	/// </summary>
	public class ServerSettings {
		public bool IsEncrypt { get; set; }
		public string CryptoIV { get; set; } = string.Empty;
		public string CryptoKey { get; set; } = string.Empty;
		public string Environment { get; set; } = "Test";
		public string BundleIdentifier { get; set; } = string.Empty;
		public string Version { get; set; } = string.Empty;
		public string VersionServerUrl { get; set; } = string.Empty;
		/// <summary>The Android billing public key (the server checks in-app purchase signatures with it).</summary>
		public string PublicKeyAndroid { get; set; } = string.Empty;

		public static ServerSettings Load(string path) {
			var settings = new ServerSettings();
			if (!File.Exists(path)) {
				return settings;
			}
			var values = new Dictionary<string, string>();
			var text = File.ReadAllText(path).Trim();
			if (text.StartsWith("{")) {
				Flatten(Json.Parse(text), values);
			} else {
				foreach (var rawLine in text.Split('\n')) {
					var line = rawLine.Trim();
					if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) {
						continue;
					}
					var eq = line.IndexOf('=');
					if (eq <= 0) {
						continue;
					}
					Put(values, line.Substring(0, eq), Unquote(line.Substring(eq + 1).Trim()));
				}
			}
			string value;
			if (Pick(values, out value, "isencrypt", "encrypt")) {
				settings.IsEncrypt = IsTrue(value);
			}
			if (Pick(values, out value, "cryptoiv", "iv")) {
				settings.CryptoIV = value;
			}
			if (Pick(values, out value, "cryptokey", "key")) {
				settings.CryptoKey = value;
			}
			if (Pick(values, out value, "serverenvironment", "environment", "env")) {
				settings.Environment = value;
			}
			if (Pick(values, out value, "bundleidentifier", "bundleid", "packagename")) {
				settings.BundleIdentifier = value;
			}
			if (Pick(values, out value, "version", "buildversion", "serverversion")) {
				settings.Version = value;
			}
			if (Pick(values, out value, "versionserverurl", "versionurl")) {
				settings.VersionServerUrl = value;
			}
			if (Pick(values, out value, "publickeyandroid", "publickey")) {
				settings.PublicKeyAndroid = value;
			}
			return settings;
		}

		/// <summary>The port of the version-server URL (the one the server listens on), or 0.</summary>
		public int VersionServerPort {
			get {
				Uri uri;
				return Uri.TryCreate(VersionServerUrl, UriKind.Absolute, out uri) ? uri.Port : 0;
			}
		}

		/// <summary>The path of the version-server URL ("/version.json" if it has none).</summary>
		public string VersionServerPath {
			get {
				Uri uri;
				if (Uri.TryCreate(VersionServerUrl, UriKind.Absolute, out uri) && uri.AbsolutePath.Length > 1) {
					return uri.AbsolutePath;
				}
				return "/version.json";
			}
		}

		private static void Flatten(object node, Dictionary<string, string> values) {
			var dic = node as Dictionary<string, object>;
			if (dic == null) {
				return;
			}
			foreach (var pair in dic) {
				if (pair.Value is Dictionary<string, object>) {
					Flatten(pair.Value, values);
				} else if (pair.Value is List<object>) {
					// A list of builds: the first one counts.
					var list = (List<object>)pair.Value;
					if (list.Count > 0) {
						Flatten(list[0], values);
					}
				} else if (pair.Value != null) {
					Put(values, pair.Key, Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture));
				}
			}
		}

		private static void Put(Dictionary<string, string> values, string key, string value) {
			var name = Normalize(key);
			if (!values.ContainsKey(name)) {
				values.Add(name, value);
			}
		}

		private static bool Pick(Dictionary<string, string> values, out string value, params string[] names) {
			foreach (var name in names) {
				if (values.TryGetValue(name, out value)) {
					return true;
				}
			}
			value = null;
			return false;
		}

		private static string Normalize(string key) {
			key = key.Trim();
			var dot = key.LastIndexOf('.');
			if (dot >= 0) {
				key = key.Substring(dot + 1);
			}
			if (key.StartsWith("m_")) {
				key = key.Substring(2);
			}
			var sb = new StringBuilder();
			foreach (var ch in key) {
				if (char.IsLetterOrDigit(ch)) {
					sb.Append(char.ToLowerInvariant(ch));
				}
			}
			return sb.ToString();
		}

		private static string Unquote(string value) {
			if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"') {
				return value.Substring(1, value.Length - 2);
			}
			return value;
		}

		private static bool IsTrue(string value) {
			value = value.Trim().ToLowerInvariant();
			return value == "true" || value == "1" || value == "yes";
		}
	}
}
