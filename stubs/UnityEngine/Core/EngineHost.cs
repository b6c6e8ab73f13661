// Engine stand-in host API (no Unity counterpart): what the Player and the tests use to run the engine (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class EngineHost {
		static string s_resourcesRoot;
		static string s_scenesRoot;
		static string s_persistentDataPath;
		static Action<string> s_log = Console.WriteLine;
		internal static bool s_quitRequested;

		public static string ResourcesRoot {
			get { return s_resourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set {
				s_resourcesRoot = value;
				Resources.ClearCache();
			}
		}

		public static string ScenesRoot {
			get { return s_scenesRoot ?? Path.Combine(AppContext.BaseDirectory, "Scenes"); }
			set { s_scenesRoot = value; }
		}

		public static string PersistentDataPath {
			get {
				if (s_persistentDataPath != null) {
					return s_persistentDataPath;
				}
				string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (!string.IsNullOrEmpty(env)) {
					return env;
				}
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "fishing-player");
			}
			set {
				s_persistentDataPath = value;
				PlayerPrefs.ClearCache();
				SystemInfo.ClearCache();
			}
		}

		/// <summary>
		/// Where UNet's match service is (the game-server stand-in's base URL, e.g. http://127.0.0.1:18080/):
		/// matches made there are found by the other Players of this machine, which then link over TCP
		/// on 127.0.0.1. Null: matches are made in this process only.
		/// </summary>
		public static string MatchServiceUrl { get; set; }

		public static Action<string> Log {
			get { return s_log; }
			set { s_log = value; }
		}

		public static bool QuitRequested { get { return s_quitRequested; } }

		/// <summary>HTTP requests (WWW) that have not answered yet.</summary>
		public static int RequestsInFlight { get { return WWW.s_inFlight; } }

		// Builds the first scene at once; the first Step then runs its Start and Update calls.
		public static void Boot(string firstScene = "Entry") {
			SceneManagement.SceneManager.LoadNow(firstScene);
		}

		public static void Step(float deltaTime) {
			EngineCore.Step(deltaTime);
		}

		public static void Reset() {
			Networking.NetworkLoop.Shutdown();
			EngineCore.Reset();
			Time.ResetClock();
			PlayerPrefs.ClearCache();
			SystemInfo.ClearCache();
			Resources.ClearCache();
			Input.ResetInput();
			SceneManagement.SceneManager.ResetScenes();
			s_quitRequested = false;
		}

		public static void PressKey(KeyCode key) {
			Input.Press(key);
		}

		public static IEnumerable<GameObject> AllObjects {
			get { return EngineCore.LiveObjects(); }
		}
	}
}
