// Stand-in for the game's server: JSON in the client's own shapes, read and written with the game's MiniJSON (game-server stand-in; see README).
using System.Collections.Generic;

namespace GameServerStandIn {
	/// <summary>
	/// Objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, whole numbers as long,
	/// other numbers as double: what the client reads, since both ends use MiniJSON.
	/// </summary>
	public static class Json {
		/// <summary>null for text that is not JSON.</summary>
		public static object Parse(string text) {
			return MiniJSON.Json.Deserialize(text);
		}

		public static Dictionary<string, object> ParseObject(string text) {
			return Parse(text) as Dictionary<string, object>;
		}

		public static string Serialize(object value) {
			return MiniJSON.Json.Serialize(value);
		}
	}
}
