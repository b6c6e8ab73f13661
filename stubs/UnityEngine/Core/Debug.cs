// Stand-in for Unity's UnityEngine.Debug (engine stand-in; see README): every line goes to EngineHost.Log.
using System;

namespace UnityEngine {
	public class Debug {
		/// <summary>
		/// Unity files each line under a log type; here only the text prefix marks it.
		/// </summary>
		static void Write(string prefix, object message) {
			Action<string> log = EngineHost.Log;
			string text = message == null ? "Null" : message.ToString();
			if (log != null) {
				log(prefix + text);
			}
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}
}
