using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in and the game's singletons are process-wide: one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
	/// <summary>
	/// The real game, started as the Player starts it (scene Entry, frames of 1/30 s), against an
	/// in-process game-server stand-in on a free loopback port, with the Player's own commands for the
	/// user's hands and eyes.
	/// </summary>
	public sealed class GameRun : IDisposable {
		public readonly StandInServer Server;
		public readonly string DataDir;
		private readonly StringBuilder m_log = new StringBuilder();
		private readonly StringWriter m_screen = new StringWriter();
		private readonly Player.PlayerCommands m_hands;
		private readonly bool m_ownDataDir;

		/// <param name="startServer">false: the server's port is chosen, but nothing listens on it yet.</param>
		/// <param name="dataDir">the device's folder (device id, prefs); a new device when null.</param>
		public GameRun(bool startServer = true, string dataDir = null, bool boot = true) {
			NewProcess();
			m_ownDataDir = dataDir == null;
			DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test-").FullName;
			EngineHost.PersistentDataPath = DataDir;
			EngineHost.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
			EngineHost.ScenesRoot = Path.Combine(AppContext.BaseDirectory, "Scenes");
			EngineHost.Log = line => {
				lock (m_log) {
					m_log.AppendLine(line);
				}
			};
			var port = FreePort();
			Server = new StandInServer(port, EngineHost.ResourcesRoot);
			// UNet's match service is this server (as the Player sets it).
			EngineHost.MatchServiceUrl = "http://127.0.0.1:" + port + "/";
			Server.Log = line => { };
			if (startServer) {
				Server.Start();
			}
			AppSettings.Instance.CurrentBuild.GetServerVersion().m_versionServerUrl = Server.VersionUrl;
			m_hands = new Player.PlayerCommands(m_screen);
			if (boot) {
				EngineHost.Boot("Entry");
			}
		}

		/// <summary>The app killed and started again on the same device, against the same server.</summary>
		public void Restart() {
			NewProcess();
			EngineHost.PersistentDataPath = DataDir;
			EngineHost.Boot("Entry");
		}

		/// <summary>What a new process starts with: no objects, and the game's static callbacks empty.</summary>
		private static void NewProcess() {
			EngineHost.Reset();
			foreach (var type in typeof(AppController).Assembly.GetTypes()) {
				if (type.ContainsGenericParameters) {
					continue;
				}
				foreach (var field in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)) {
					if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly) {
						field.SetValue(null, null);
					}
				}
			}
		}

		public string Log {
			get {
				lock (m_log) {
					return m_log.ToString();
				}
			}
		}

		public string Scene {
			get { return SceneManager.GetActiveScene().name; }
		}

		public static T Find<T>() where T : UnityEngine.Object {
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>One frame. A loopback request answers within a frame on this machine, as it would on a phone
		/// between two frames, so a frame waits (a little real time) for the requests in flight.</summary>
		public void Frame() {
			var deadline = DateTime.UtcNow.AddSeconds(5);
			while (EngineHost.RequestsInFlight > 0 && DateTime.UtcNow < deadline) {
				Thread.Sleep(1);
			}
			EngineHost.Step(1f / 30f);
			m_hands.FrameDone();
		}

		public void Frames(float seconds) {
			for (var i = 0; i < Math.Round(seconds * 30); i++) {
				Frame();
			}
		}

		/// <summary>Runs frames until done() holds; fails the test after that many seconds of game time.</summary>
		public void Until(Func<bool> done, float seconds = 30f, string what = null) {
			for (var i = 0; i < seconds * 30; i++) {
				if (done()) {
					return;
				}
				Frame();
			}
			Assert.Fail("gave up waiting for " + (what ?? "the game") + "\n--- log tail ---\n" + Tail(Log, 40));
		}

		/// <summary>Runs one Player command (and the frames of a wait) and returns what it printed.</summary>
		public string Do(string command) {
			m_screen.GetStringBuilder().Clear();
			m_hands.Execute(command);
			while (m_hands.WaitFramesLeft > 0) {
				Frame();
			}
			return m_screen.ToString();
		}

		public string Show() {
			return Do("show");
		}

		/// <summary>How many times the game has sent that game-server call (GameServer's debug log of each request).</summary>
		public int Sent(string subUrl) {
			return Log.Split('\n').Count(l => l.StartsWith("gameserver send:", StringComparison.Ordinal) && l.Contains("/" + subUrl + " {"));
		}

		/// <summary>
		/// Start-up to the Lobby as a new user would: wait for "touch to start", touch. seed changes the
		/// signed-in player on the server first (so the Lobby shows it).
		/// </summary>
		public void ToLobby(Action<GameState, GameServerStandIn.Player> seed = null) {
			Until(TouchReady, 60f, "the Intro's touch to start");
			if (seed != null) {
				Server.WithState(s => {
					seed(s, s.Get(Find<AppController>().UIdx));
					return 0;
				});
			}
			Do("click TouchBlock");
			Until(() => Scene == "Lobby" && Find<LobbyRootViewController>() != null && Server.State.Players.Count > 0, 30f, "the Lobby");
			Frames(2f);
		}

		private static bool TouchReady() {
			var intro = Find<IntroRootViewController>();
			var touch = intro == null ? null : typeof(IntroRootViewController).GetField("m_TouchBlock", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)?.GetValue(intro) as GameObject;
			// The scene starts it hidden; the Intro shows it once its own login has answered.
			return touch != null && touch.activeInHierarchy;
		}

		public static string Tail(string text, int lines) {
			var all = text.Split('\n');
			return string.Join("\n", all.Skip(Math.Max(0, all.Length - lines)));
		}

		private static int FreePort() {
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose() {
			EngineHost.Reset();
			Server.Dispose();
			if (m_ownDataDir) {
				try {
					Directory.Delete(DataDir, true);
				} catch (IOException) {
				}
			}
		}
	}
}
