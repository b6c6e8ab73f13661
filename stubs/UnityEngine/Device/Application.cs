// Stand-in for Unity's UnityEngine.Application (engine stand-in; see README): the device is an Android phone.
using System;
using System.IO;

namespace UnityEngine {
	public class Application {
		/// <summary>
		/// Fixed to Android whatever the host is, while Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }

		public static string persistentDataPath {
			get {
				string path = EngineHost.PersistentDataPath;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static NetworkReachability internetReachability {
			// Always a local network, even when offline, while Unity reflects the device's current
			// connection.
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// From the environment's LANG (e.g. ko_KR.UTF-8), English when unset or unknown.
		public static SystemLanguage systemLanguage {
			get { return LanguageOf(Environment.GetEnvironmentVariable("LANG")); }
		}

		internal static SystemLanguage LanguageOf(string lang) {
			if (string.IsNullOrEmpty(lang)) {
				return SystemLanguage.English;
			}
			string code = lang.Split('.', '@')[0].Replace('-', '_');
			string[] parts = code.Split('_');
			string language = parts[0].ToLowerInvariant();
			string region = parts.Length > 1 ? parts[1].ToUpperInvariant() : "";
			switch (language) {
			case "en": return SystemLanguage.English;
			case "ko": return SystemLanguage.Korean;
			case "ja": return SystemLanguage.Japanese;
			case "zh":
				return region == "TW" || region == "HK" || region == "MO" || region == "HANT" ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
			case "vi": return SystemLanguage.Vietnamese;
			case "th": return SystemLanguage.Thai;
			case "ru": return SystemLanguage.Russian;
			case "id":
			case "in":
				return SystemLanguage.Indonesian;
			case "es": return SystemLanguage.Spanish;
			case "pt": return SystemLanguage.Portuguese;
			case "tr": return SystemLanguage.Turkish;
			default: return SystemLanguage.English;
			}
		}

		public static void OpenURL(string url) {
			// Only logs, while Unity opens the URL in the system's browser.
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit() {
			// Unlike Unity, the process keeps running: only the first call passes
			// OnApplicationQuit to EngineCore.SendToAll, and later calls do nothing.
			if (EngineHost.s_quitRequested) {
				return;
			}
			EngineHost.s_quitRequested = true;
			EngineCore.SendToAll("OnApplicationQuit");
		}
	}

	public enum RuntimePlatform {
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum NetworkReachability {
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage {
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Hungarian = 18,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}
}
