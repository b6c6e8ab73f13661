// Replacement for the MiniJSON script (real JSON: parsing handed on to System.Text.Json, writing done here; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON {
	/// <summary>
	/// Reads JSON into Dictionary&lt;string, object&gt; (objects), List&lt;object&gt; (arrays), long (whole
	/// numbers written without fraction or exponent), double (other numbers), string, bool and null;
	/// writes those (and any IDictionary / IEnumerable / number / enum) back to JSON text.
	/// </summary>
	public static class Json {
		/// <summary>Parses the text; answers null for null, blank or malformed text.</summary>
		public static object Deserialize(string json) {
			if (string.IsNullOrWhiteSpace(json)) {
				return null;
			}
			try {
				using (JsonDocument document = JsonDocument.Parse(json)) {
					return ToObject(document.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		private static object ToObject(JsonElement element) {
			switch (element.ValueKind) {
			case JsonValueKind.Object: {
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject()) {
					dict[property.Name] = ToObject(property.Value);
				}
				return dict;
			}
			case JsonValueKind.Array: {
				var list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray()) {
					list.Add(ToObject(item));
				}
				return list;
			}
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number: {
				long whole;
				if (element.TryGetInt64(out whole)) {
					return whole;
				}
				return element.GetDouble();
			}
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		/// <summary>
		/// Writes the value as JSON. Dictionary keys are written as strings; enums by name; any other
		/// object that is not a dictionary, list or number is written as its ToString() text.
		/// </summary>
		public static string Serialize(object obj) {
			var builder = new StringBuilder();
			WriteValue(builder, obj);
			return builder.ToString();
		}

		private static void WriteValue(StringBuilder builder, object value) {
			if (value == null) {
				builder.Append("null");
			} else if (value is string) {
				WriteString(builder, (string)value);
			} else if (value is bool) {
				builder.Append((bool)value ? "true" : "false");
			} else if (value is char) {
				WriteString(builder, value.ToString());
			} else if (value is Enum) {
				WriteString(builder, value.ToString());
			} else if (value is IDictionary) {
				WriteObject(builder, (IDictionary)value);
			} else if (value is IEnumerable) {
				WriteArray(builder, (IEnumerable)value);
			} else if (value is float) {
				WriteReal(builder, (float)value, ((float)value).ToString("R", CultureInfo.InvariantCulture));
			} else if (value is double) {
				WriteReal(builder, (double)value, ((double)value).ToString("R", CultureInfo.InvariantCulture));
			} else if (value is decimal) {
				builder.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
			} else if (value is sbyte || value is byte || value is short || value is ushort || value is int
			           || value is uint || value is long || value is ulong) {
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			} else {
				WriteString(builder, value.ToString());
			}
		}

		private static void WriteReal(StringBuilder builder, double value, string text) {
			// JSON has no NaN or infinities.
			if (double.IsNaN(value) || double.IsInfinity(value)) {
				builder.Append("null");
			} else {
				builder.Append(text);
			}
		}

		private static void WriteObject(StringBuilder builder, IDictionary dict) {
			builder.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dict) {
				if (!first) {
					builder.Append(',');
				}
				first = false;
				WriteString(builder, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				builder.Append(':');
				WriteValue(builder, entry.Value);
			}
			builder.Append('}');
		}

		private static void WriteArray(StringBuilder builder, IEnumerable items) {
			builder.Append('[');
			bool first = true;
			foreach (object item in items) {
				if (!first) {
					builder.Append(',');
				}
				first = false;
				WriteValue(builder, item);
			}
			builder.Append(']');
		}

		private static void WriteString(StringBuilder builder, string text) {
			builder.Append('"');
			foreach (char c in text) {
				switch (c) {
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				default:
					if (c < ' ') {
						builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					} else {
						builder.Append(c);
					}
					break;
				}
			}
			builder.Append('"');
		}
	}
}
