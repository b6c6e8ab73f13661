// Stand-in for the game's server: JSON reading and writing (game-server stand-in; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServerStandIn {
	/// <summary>
	/// JSON in the shapes the client's MiniJSON uses: objects as Dictionary&lt;string, object&gt;,
	/// arrays as List&lt;object&gt;, whole numbers as long, other numbers as double.
	/// </summary>
	public static class Json {
		private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions {
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		public static object Parse(string text) {
			using (var doc = JsonDocument.Parse(text)) {
				return Convert(doc.RootElement);
			}
		}

		public static Dictionary<string, object> ParseObject(string text) {
			return Parse(text) as Dictionary<string, object>;
		}

		public static string Serialize(object value) {
			return JsonSerializer.Serialize(Normalize(value), s_options);
		}

		private static object Convert(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var dic = new Dictionary<string, object>();
				foreach (var p in e.EnumerateObject()) {
					dic[p.Name] = Convert(p.Value);
				}
				return dic;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (var item in e.EnumerateArray()) {
					list.Add(Convert(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l)) {
					return l;
				}
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		// Turns any dictionary or list into the plain shapes System.Text.Json writes as objects
		// and arrays, and every integer type into long.
		private static object Normalize(object value) {
			if (value == null || value is string || value is bool || value is long || value is double) {
				return value;
			}
			if (value is int || value is short || value is byte || value is uint) {
				return System.Convert.ToInt64(value);
			}
			if (value is float) {
				return (double)(float)value;
			}
			if (value is IDictionary) {
				var dic = new Dictionary<string, object>();
				foreach (DictionaryEntry entry in (IDictionary)value) {
					dic[entry.Key.ToString()] = Normalize(entry.Value);
				}
				return dic;
			}
			if (value is IEnumerable) {
				var list = new List<object>();
				foreach (var item in (IEnumerable)value) {
					list.Add(Normalize(item));
				}
				return list;
			}
			return value.ToString();
		}
	}
}
