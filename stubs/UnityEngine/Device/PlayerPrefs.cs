// Stand-in for Unity's UnityEngine.PlayerPrefs (engine stand-in; see README): kept in playerprefs.json in the
// persistent data folder, written on every change (so Save has nothing left to write).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public class PlayerPrefs {
		const string kFileName = "playerprefs.json";

		// key -> (kind: "int" | "string", value as invariant text)
		static Dictionary<string, KeyValuePair<string, string>> s_values;
		static readonly object s_lock = new object();

		static string FilePath {
			get { return Path.Combine(EngineHost.PersistentDataPath, kFileName); }
		}

		static Dictionary<string, KeyValuePair<string, string>> Values {
			get {
				if (s_values == null) {
					s_values = Load();
				}
				return s_values;
			}
		}

		static Dictionary<string, KeyValuePair<string, string>> Load() {
			var values = new Dictionary<string, KeyValuePair<string, string>>();
			string file = FilePath;
			if (!File.Exists(file)) {
				return values;
			}
			try {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
					foreach (JsonProperty entry in doc.RootElement.EnumerateObject()) {
						string kind = entry.Value.GetProperty("type").GetString();
						string value = entry.Value.GetProperty("value").GetString();
						values[entry.Name] = new KeyValuePair<string, string>(kind, value);
					}
				}
			} catch (Exception e) {
				Debug.LogError("PlayerPrefs: can't read " + file + ": " + e.Message);
			}
			return values;
		}

		static void Write() {
			string file = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			using (var stream = new MemoryStream()) {
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true })) {
					writer.WriteStartObject();
					foreach (KeyValuePair<string, KeyValuePair<string, string>> pair in Values) {
						writer.WriteStartObject(pair.Key);
						writer.WriteString("type", pair.Value.Key);
						writer.WriteString("value", pair.Value.Value);
						writer.WriteEndObject();
					}
					writer.WriteEndObject();
				}
				string temp = file + ".tmp";
				File.WriteAllBytes(temp, stream.ToArray());
				File.Move(temp, file, true);
			}
		}

		static void Set(string key, string kind, string value) {
			lock (s_lock) {
				Values[key] = new KeyValuePair<string, string>(kind, value);
				Write();
			}
		}

		static bool TryGet(string key, string kind, out string value) {
			lock (s_lock) {
				KeyValuePair<string, string> entry;
				if (key != null && Values.TryGetValue(key, out entry) && entry.Key == kind) {
					value = entry.Value;
					return true;
				}
				value = null;
				return false;
			}
		}

		public static void SetInt(string key, int value) {
			Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key, int defaultValue) {
			string text;
			if (TryGet(key, "int", out text)) {
				return int.Parse(text, CultureInfo.InvariantCulture);
			}
			return defaultValue;
		}

		public static void SetString(string key, string value) {
			Set(key, "string", value ?? "");
		}

		public static string GetString(string key, string defaultValue) {
			string text;
			if (TryGet(key, "string", out text)) {
				return text;
			}
			return defaultValue;
		}

		public static string GetString(string key) {
			return GetString(key, "");
		}

		public static void DeleteKey(string key) {
			lock (s_lock) {
				if (key != null && Values.Remove(key)) {
					Write();
				}
			}
		}

		/// <summary>
		/// Empty because every Set writes the file; Unity writes pending changes to disk here.
		/// </summary>
		public static void Save() {
		}

		internal static void ClearCache() {
			lock (s_lock) {
				s_values = null;
			}
		}
	}
}
