/*
 * Tests the PvP rooms screen, the entry rules, the two-player duel, the bot duel, cancelled
 * matching, the draw and the win when the rival leaves. A two-player test runs a SecondDevice: the
 * engine, game, Player command and LitJson assemblies loaded again in a collectible
 * AssemblyLoadContext, against the first GameRun's server. Neither device advances by itself, so
 * Both steps the two frame by frame while waiting on a condition. EnterRoom fixes which device
 * creates the match by waiting for it on the server before the other clicks. Fish plays one frame
 * of the user's input. Checks read the server through WithState and the rival's objects by
 * reflection through SecondDevice.Get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>
	/// The PvP rooms (J43), the duel of two players (J44) and the bot duel. The second
	/// player is a second device: another copy of the engine and the game, in a load context of its
	/// own, against the same server; the two find each other through the server's match service and
	/// talk over TCP on 127.0.0.1.
	/// </summary>
	public class PvpTests {
		[Fact]
		public void J43_TheRoomsScreenShowsTheThreeRoomsAndThePastDuels_AndARivalsGear() {
			using (var game = new GameRun()) {
				game.ToLobby();
				// One past duel is stored under the key the rooms screen reads its history from,
				// so the screen lists a rival with a name, gear and a 21 s landing time.
				var record = "{\"pvp_battle_record\":[{\"pvp_idx\":1,\"fish_grade_idx\":10001,\"match_user_name\":\"Rival\",\"match_user_level\":7,"
					+ "\"match_user_rod\":4,\"match_user_reel\":4,\"match_user_fishline\":2,\"pvp_battle_log_idx\":3,\"pvp_state\":\"win\",\"pvp_landing_time\":21,\"pvp_battle_version_code\":1}]}";
				PlayerPrefs.SetString("pvp_battle_data_record", record);
				game.Do("click Sprite(PvpStartButton)");
				game.Frames(0.5f);

				var rooms = game.Show();
				Assert.Contains("Panel(UIPVPWorld)", rooms);
				// The three room fees 500, 2,000 and 5,000, formatted with comma thousands.
				Assert.Contains("Label(Fee): 500", rooms);
				Assert.Contains("Label(Fee): 2,000", rooms);
				Assert.Contains("Label(Fee): 5,000", rooms);
				// The starting line (100 m) is long enough for the first room only.
				Assert.Contains("Label(Limit): Line Length : 100m", rooms);
				// A room whose line requirement (160 m) is beyond the starting 100 m shows its
				// limit in the red label.
				Assert.Contains("Label(RedLimit): Line Length : 160m", rooms);
				Assert.Contains("Label(MatchUserName): Rival", rooms);
				Assert.Contains("Label(Record): 21s", rooms);
				// Prize: both admissions less a tenth (TB_COMMON_ENV pvp_commission 10).
				Assert.Contains("Label(PrizeReward): 900", rooms);

				game.Do("click Sprite(MatchUserInfo)");
				game.Frames(0.2f);
				var gear = game.Show();
				Assert.Contains("Panel(UIPVPMatchUserPopup)", gear);
				Assert.Contains("Label(Name): " + Util.GetItemName("rod", 4), gear);
				Assert.Contains("Label(Name): " + Util.GetItemName("fish_line", 2), gear);
			}
		}

		[Fact]
		public void EnteringARoomNeedsTheAdmissionAndALongEnoughLine() {
			using (var game = new GameRun()) {
				game.ToLobby();
				game.Do("click Sprite(PvpStartButton)");
				game.Frames(0.5f);

				// The middle room refuses entry with the pvpsystem_30 text and the scene stays
				// Lobby, because the starting line is too short for it.
				game.Do("click Sprite(Middle)");
				game.Frames(0.2f);
				Assert.Equal("Lobby", game.Scene);
				Assert.Contains(TableManager.Instance.GetString("pvpsystem_30"), game.Show());
				game.Do("tap OnOkClick");

				// Only the client's gold is lowered here, below the first room's 500 fee, so the
				// refusal comes from the client.
				App.Gold = 100;
				game.Do("click Sprite(Low)");
				game.Frames(0.2f);
				Assert.Equal("Lobby", game.Scene);
				Assert.Contains("Panel(MessageBox)", game.Show());
			}
		}

		[Fact]
		public void J44_TwoPlayersAreMatched_DuelForTheSameFish_AndTheFasterOneWinsThePot() {
			using (var game = new GameRun())
			using (var rival = new SecondDevice(game)) {
				game.ToLobby();
				rival.ToLobby(game);
				EnterRoom(game, rival, hostFirst: true);

				var root = GameRun.Find<PvpGameRootViewController>();
				// The duel has started when both devices hold the same positive log index from the
				// server; the next line checks they also got the same fish.
				Both(game, rival, () => root.m_pvpThrowData.m_pvpLogIdx > 0 && rival.Get("PvpGameRootViewController", "m_pvpThrowData", "m_pvpLogIdx").Equals(root.m_pvpThrowData.m_pvpLogIdx), 20f, "the duel to start on both");
				Assert.Equal(root.m_fishingThrowData.m_fishGradeIdx, (long)rival.Get("PvpGameRootViewController", "m_fishingThrowData", "m_fishGradeIdx"));

				// The host fishes; the rival sees its fish come closer and weaken.
				bool rivalSawTheFish = false;
				// Each pass is one frame of host play. Meanwhile the rival does not fish and only
				// watches, and the test notes whether its screen ever showed the target's HP fill.
				Both(game, rival, () => {
					Fish(root);
					rivalSawTheFish |= rival.Show().Contains("Sprite(TargetHp): fill");
					return root.m_pvpThrowData.m_pvpResultState == "win";
				}, 90f, "the host to land the fish");
				Assert.True(rivalSawTheFish);
				var condition = rival.Get("PvpGameRootViewController", "m_pvpUserFishStateController", "m_uiBottomFishState");
				// The property is read by reflection because the sprite's type lives in the
				// rival's load context, not in the test's.
				Assert.StartsWith("icon_fishfeel_", (string)condition.GetType().GetProperty("spriteName").GetValue(condition));
				Both(game, rival, () => game.Show().Contains("Label(Ok)") && rival.Show().Contains("Label(Ok)"), 15f, "the result screens");
				Assert.Equal("w", game.Server.WithState(s => PvpHandlers.Of(s).Duels[1].Result));
				Assert.Equal("lose", rival.Get("PvpGameRootViewController", "m_pvpThrowData", "m_pvpResultState"));
				// The host's own landing time is what the rival stores as its opponent's record.
				Assert.Equal(root.m_pvpThrowData.m_pvpUserCurrentRecord, rival.Get("PvpGameRootViewController", "m_pvpThrowData", "m_pvpMatchedUserCurrentRecord"));

				var host = game.Server.WithState(s => s.Get(App.UIdx));
				var other = game.Server.WithState(s => s.Players.Values.Single(p => p != host));
				// Both paid the 500 fee and the winner took the 900 pot: StartGold - 500 + 900
				// against StartGold - 500.
				Assert.Equal(Rules.StartGold - 500 + 900, host.Gold);
				Assert.Equal(Rules.StartGold - 500, other.Gold);
				// Both devices keep the duel in their local battle record with the same landing
				// time, one as a win and one as a loss.
				var landing = "\"pvp_landing_time\":" + root.m_pvpThrowData.m_pvpUserCurrentRecord;
				Assert.Contains("\"pvp_state\":\"win\"," + landing, PlayerPrefs.GetString("pvp_battle_data_record"));
				Assert.Contains("\"pvp_state\":\"lose\"," + landing, rival.Prefs("pvp_battle_data_record"));
			}
		}

		[Fact]
		public void ALoneHostTurnsToTheBotAfterItsWait_AndTheBotDuelEndsWithItsOwnCall() {
			using (var game = new GameRun()) {
				game.ToLobby();
				game.Do("click Sprite(PvpStartButton)");
				game.Frames(0.5f);
				game.Do("click Sprite(Low)");
				game.Until(() => game.Scene == "PvpGame", 10f, "the duel scene");

				// The host's own player does not end the wait at once ("no rival").
				game.Frames(10f);
				Assert.DoesNotContain("Panel(MessageBox)", game.Show());
				// After the first 10 s the client turns to local play with the bot, and the server
				// has no open match left.
				game.Until(() => SingletonMonoBehaviour<PvpLocalPlayManager>.Instance.IsPvpLocalPlay, 25f, "the bot");
				Assert.Empty(game.Server.WithState(s => PvpHandlers.Of(s).Matches));

				// The user does not fish: the bot lands its fish first.
				var root = GameRun.Find<PvpGameRootViewController>();
				game.Until(() => game.Show().Contains("Label(Ok)"), 100f, "the result screen");
				Assert.Equal("lose", root.m_pvpThrowData.m_pvpResultState);
				var duel = game.Server.WithState(s => PvpHandlers.Of(s).Duels.Values.Single());
				// An opponent uidx of 0 marks the duel the server recorded against the bot, and
				// "l" is the loss.
				Assert.Equal(0, duel.OpponentUidx);
				Assert.Equal("l", duel.Result);
				// The fee is paid and nothing is won back.
				Assert.Equal(Rules.StartGold - 500, game.Server.WithState(s => s.Get(App.UIdx).Gold));

				game.Do("click Sprite(Ok)");
				game.Until(() => game.Scene == "Lobby" && game.Show().Contains("Panel(UIPVPWorld)"), 15f, "the rooms screen");
				// Back on the rooms screen, the bot's name appears as the last rival.
				Assert.Contains("Label(MatchUserName): " + root.m_pvpThrowData.m_pvpMatchUserName, game.Show());
			}
		}

		[Fact]
		public void AUserWhoBeatsTheBotGetsTheResultScreen_AndThePotOnce() {
			using (var game = new GameRun()) {
				game.ToLobby();
				// A strong rod and reel (the best enchant rows), so the user lands the fish before the bot.
				game.Server.WithState(s => {
					var player = s.Get(App.UIdx);
					player.GetEquipped("rod").ItemIdx = 44;
					player.GetEquipped("reel").ItemIdx = 44;
					return player;
				});
				game.Do("click Sprite(PvpStartButton)");
				game.Frames(0.5f);
				// Leaving the rooms for the Lobby makes the client reload the gear that was
				// changed on the server; the wait confirms the client sees item 44.
				game.Do("click Sprite(LobbyBackButton)");
				game.Until(() => App.GetEquipTool("rod").ItemIdx == 44, 5f, "the Lobby's new gear");
				game.Do("click Sprite(PvpStartButton)");
				game.Frames(0.5f);
				game.Do("click Sprite(Low)");
				game.Until(() => game.Scene == "PvpGame", 10f, "the duel scene");

				var root = GameRun.Find<PvpGameRootViewController>();
				// The bot duel has started once the server has given it a log index.
				game.Until(() => root.m_pvpThrowData.m_pvpLogIdx > 0, 45f, "the bot duel");
				game.Until(() => {
					Fish(root);
					return game.Show().Contains("Label(Ok)");
				}, 60f, "the result screen");
				Assert.Equal("win", root.m_pvpThrowData.m_pvpResultState);
				Assert.Equal("w", game.Server.WithState(s => PvpHandlers.Of(s).Duels.Values.Single().Result));
				// The pot is paid exactly once: StartGold - 500 + 900, with no second credit and
				// no error box.
				Assert.Equal(Rules.StartGold - 500 + 900, game.Server.WithState(s => s.Get(App.UIdx).Gold));
				Assert.DoesNotContain("Panel(MessageBox)", game.Show());
			}
		}

		[Fact]
		public void AUserWhoCancelsMatchingGoesBackToTheLobby_AndTheMatchIsGone() {
			using (var game = new GameRun()) {
				game.ToLobby();
				game.Do("click Sprite(PvpStartButton)");
				game.Frames(0.5f);
				game.Do("click Sprite(Low)");
				// Clicking the first room creates one match on the server, which is what
				// cancelling must remove.
				game.Until(() => game.Server.WithState(s => PvpHandlers.Of(s).Matches.Count) == 1, 10f, "the match");

				game.Do("click Sprite(CancelButton)");
				game.Until(() => game.Scene == "Lobby", 10f, "the Lobby");
				Assert.Empty(game.Server.WithState(s => PvpHandlers.Of(s).Matches));
				Assert.Empty(game.Server.WithState(s => PvpHandlers.Of(s).Duels));
			}
		}

		[Fact]
		public void ADuelNobodyWinsInTimeIsADraw_AndARivalWhoLeavesLosesTheNext() {
			using (var game = new GameRun())
			using (var rival = new SecondDevice(game)) {
				var pvp = File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "Local/Test/TB_PVP.txt"));
				game.Server.Tables.SetText("TB_PVP", pvp.Replace("\t500\t90\t100\t", "\t500\t8\t100\t"));
				game.ToLobby();
				rival.ToLobby(game);

				// Nobody fishes: the host's server ends it at the limit; the host reports the draw.
				EnterRoom(game, rival, hostFirst: true);
				var root = GameRun.Find<PvpGameRootViewController>();
				Both(game, rival, () => root.m_pvpThrowData.m_pvpResultState == "draw" && "draw".Equals(rival.Get("PvpGameRootViewController", "m_pvpThrowData", "m_pvpResultState")), 25f, "the draw");
				// Both devices show the draw, and every duel on the server is then recorded as
				// "d".
				Both(game, rival, () => game.Server.WithState(s => PvpHandlers.Of(s).Duels.Values.All(d => d.Result == "d")), 5f, "the host's report");
				// A draw moves no gold: every player is back at or still at StartGold.
				Assert.True(game.Server.WithState(s => s.Players.Values.All(p => p.Gold == Rules.StartGold)));

				// Again; the rival leaves during the duel: the one left wins and reports it.
				Both(game, rival, () => game.Show().Contains("Label(Ok)") && rival.Show().Contains("Label(Ok)"), 15f, "the result screens");
				game.Do("click Sprite(Ok)");
				rival.Do("click Sprite(Ok)");
				Both(game, rival, () => game.Scene == "Lobby" && rival.Scene == "Lobby", 20f, "the Lobby");
				// This time the rival clicks first and so hosts the second duel.
				EnterRoom(game, rival, hostFirst: false);
				root = GameRun.Find<PvpGameRootViewController>();
				Both(game, rival, () => root.m_pvpThrowData.m_pvpLogIdx == 2, 20f, "the second duel");
				// Resetting the rival's engine drops its connections mid-duel.
				rival.Leave();
				game.Until(() => root.m_pvpThrowData.m_pvpResultState == "youwin", 10f, "the win by default");
				game.Until(() => game.Server.WithState(s => PvpHandlers.Of(s).Duels[2].Result) == "w", 5f, "the report");
				// The host wins by default and gets StartGold - 500 + 900 = StartGold + 400.
				Assert.Equal(Rules.StartGold + 400, game.Server.WithState(s => s.Get(App.UIdx).Gold));
			}
		}

		// ---- helpers ----

		/// <summary>Both devices open the rooms and enter the first one, one after the other (so that the first hosts).</summary>
		private static void EnterRoom(GameRun game, SecondDevice rival, bool hostFirst) {
			// After a duel the Lobby opens the rooms by itself.
			if (!game.Show().Contains("Panel(UIPVPWorld)")) {
				// Each device opens the rooms only if they are not already open, so clicking does
				// not toggle them shut.
				game.Do("click Sprite(PvpStartButton)");
			}
			if (!rival.Show().Contains("Panel(UIPVPWorld)")) {
				rival.Do("click Sprite(PvpStartButton)");
			}
			// With a null label the condition is never called: this just runs 0.5 s (15 frames) of
			// both devices for the screens to settle.
			Both(game, rival, () => true, 0.5f, null);
			if (hostFirst) {
				game.Do("click Sprite(Low)");
				// The second device clicks only after the server holds the first one's match, so
				// it joins that match instead of creating its own.
				Both(game, rival, () => game.Server.WithState(s => PvpHandlers.Of(s).Matches.Count) == 1, 10f, "the host's match");
				rival.Do("click Sprite(Low)");
			} else {
				rival.Do("click Sprite(Low)");
				Both(game, rival, () => game.Server.WithState(s => PvpHandlers.Of(s).Matches.Count) == 1, 10f, "the host's match");
				game.Do("click Sprite(Low)");
			}
			Both(game, rival, () => game.Scene == "PvpGame" && rival.Scene == "PvpGame", 10f, "the duel scene");
		}

		/// <summary>Frames of both devices until done() holds.</summary>
		private static void Both(GameRun game, SecondDevice rival, Func<bool> done, float seconds, string what) {
			// Thirty iterations per second matches the 1/30 s step of each frame. For example, 10
			// f gives 300 frame pairs.
			for (var i = 0; i < seconds * 30; i++) {
				// The condition is checked before every frame pair. When what is null it is never
				// evaluated, and the full time always runs.
				if (what != null && done()) {
					return;
				}
				game.Frame();
				rival.Frame();
			}
			if (what != null) {
				// The failure message carries the last 30 log lines of each device, since the
				// cause may lie on either side.
				Assert.Fail("gave up waiting for " + what + "\n--- host ---\n" + GameRun.Tail(game.Log, 30) + "\n--- rival ---\n" + GameRun.Tail(rival.Log, 30));
			}
		}

		/// <summary>One frame of a user fishing in the duel: start, cast, strike, and reel by the tension gauge.</summary>
		private static void Fish(PvpGameRootViewController root) {
			// One input per frame, chosen by the controller's state; other states get no input.
			switch ((PvpGameRootViewController.States)root.GetState()) {
			case PvpGameRootViewController.States.Idle:
				root.OnStartPressEvent();
				break;
			case PvpGameRootViewController.States.CastingUserInput:
			case PvpGameRootViewController.States.Hook:
				root.OnTapPressEvent();
				break;
			case PvpGameRootViewController.States.Fight:
				var tension = root.GetTensionNormalizedAmount();
				// The press at 0.4 and the release at 0.7 form a band. In between the tap stays as
				// it was, so the tension swings inside it instead of flipping each frame.
				if (tension >= 0.7f) {
					root.OnTapReleaseEvent();
				} else if (tension <= 0.4f) {
					root.OnTapPressEvent();
				}
				break;
			}
		}

		/// <summary>
		/// A second device: the engine, the game and the Player's commands loaded again in a load
		/// context of their own (so their static state is their own), with its own data folder,
		/// against the server of the first.
		/// </summary>
		private sealed class SecondDevice : IDisposable {
			/// <summary>
			/// Assemblies named here are loaded afresh for the second device. Any other name falls
			/// back to the default context and is shared with the test.
			/// </summary>
			private static readonly string[] s_own = { "UnityEngine", "Plugins", "Assembly-CSharp", "Player", "LitJson" };
			private readonly AssemblyLoadContext m_context;
			private readonly Assembly m_engine;
			private readonly Assembly m_game;
			private readonly object m_hands;
			private readonly StringWriter m_screen = new StringWriter();
			private readonly System.Text.StringBuilder m_log = new System.Text.StringBuilder();
			private readonly string m_dataDir;
			private bool m_left;

			private sealed class Own : AssemblyLoadContext {
				/// <summary>
				/// True makes the context collectible, which Unload in Dispose needs.
				/// </summary>
				public Own() : base("second device", true) {
				}

				protected override Assembly Load(AssemblyName name) {
					var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
					// Only names in s_own whose dll sits in the base directory are loaded here;
					// returning null hands the load to the default context.
					return s_own.Contains(name.Name) && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
				}
			}

			public SecondDevice(GameRun first) {
				m_context = new Own();
				// Loading by name goes through the Own.Load override, so these copies have static
				// state separate from the first device's.
				m_engine = m_context.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
				m_game = m_context.LoadFromAssemblyName(new AssemblyName("Assembly-CSharp"));
				var player = m_context.LoadFromAssemblyName(new AssemblyName("Player"));
				m_dataDir = Directory.CreateTempSubdirectory("game-test-rival-").FullName;
				var host = m_engine.GetType("UnityEngine.EngineHost");
				// The second EngineHost has its own statics, so the first's resource, scene and
				// match-service paths are copied onto it; only the data path differs.
				host.GetProperty("ResourcesRoot").SetValue(null, EngineHost.ResourcesRoot);
				host.GetProperty("ScenesRoot").SetValue(null, EngineHost.ScenesRoot);
				host.GetProperty("PersistentDataPath").SetValue(null, m_dataDir);
				host.GetProperty("MatchServiceUrl").SetValue(null, EngineHost.MatchServiceUrl);
				// Log lines are appended under the same lock that Log takes to read them.
				host.GetProperty("Log").SetValue(null, (Action<string>)(line => {
					lock (m_log) {
						m_log.AppendLine(line);
					}
				}));
				var settings = m_game.GetType("AppSettings").GetProperty("Instance").GetValue(null);
				var build = settings.GetType().GetProperty("CurrentBuild").GetValue(settings);
				var version = build.GetType().GetMethod("GetServerVersion").Invoke(build, null);
				// Pointing the second build's version server URL at the first device's server
				// makes both devices use one server.
				version.GetType().GetField("m_versionServerUrl").SetValue(version, first.Server.VersionUrl);
				// The Player command object writes its output to m_screen, which Do reads back.
				m_hands = Activator.CreateInstance(player.GetType("Player.PlayerCommands"), (TextWriter)m_screen);
				host.GetMethod("Boot").Invoke(null, new object[] { "Entry" });
			}

			public string Log {
				get {
					lock (m_log) {
						return m_log.ToString();
					}
				}
			}

			public string Scene {
				get {
					var scene = m_engine.GetType("UnityEngine.SceneManagement.SceneManager").GetMethod("GetActiveScene").Invoke(null, null);
					return (string)scene.GetType().GetProperty("name").GetValue(scene);
				}
			}

			public void Frame() {
				// After Leave the device's engine has been reset, so frames are skipped instead of
				// stepping it.
				if (m_left) {
					return;
				}
				// One engine step of 1/30 s, then FrameDone lets the command object finish its
				// frame.
				m_engine.GetType("UnityEngine.EngineHost").GetMethod("Step").Invoke(null, new object[] { 1f / 30f });
				m_hands.GetType().GetMethod("FrameDone").Invoke(m_hands, null);
			}

			public string Do(string command) {
				// The buffer is cleared first so the result holds only this command's output.
				m_screen.GetStringBuilder().Clear();
				m_hands.GetType().GetMethod("Execute").Invoke(m_hands, new object[] { command });
				return m_screen.ToString();
			}

			public string Show() {
				return Do("show");
			}

			public string Prefs(string key) {
				// The one-string GetString overload is picked explicitly, since
				// PlayerPrefs.GetString has more than one overload.
				return (string)m_engine.GetType("UnityEngine.PlayerPrefs").GetMethod("GetString", new[] { typeof(string) }).Invoke(null, new object[] { key });
			}

			/// <summary>A field of the device's scene object of that type (and a field of that field ...).</summary>
			public object Get(string typeName, params string[] fields) {
				var type = m_game.GetType(typeName);
				// The non-generic FindObjectOfType(Type) is picked by name and parameter count,
				// then called with the type from the second device's game assembly.
				object value = m_engine.GetType("UnityEngine.Object").GetMethods().First(m => m.Name == "FindObjectOfType" && !m.IsGenericMethod && m.GetParameters().Length == 1).Invoke(null, new object[] { type });
				foreach (var field in fields) {
					// A null anywhere along the chain ends the walk with null instead of throwing.
					if (value == null) {
						return null;
					}
					// Fields are looked up public or not. A name that does not exist leaves
					// GetField returning null, and the call on it throws.
					value = value.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(value);
				}
				return value;
			}

			/// <summary>Start-up to the Lobby, the frames of the first device running too.</summary>
			public void ToLobby(GameRun first) {
				Both(first, this, () => {
					// Start-up is ready when the intro's touch block is active and the log shows
					// an admit_code, meaning the login has completed.
					var touch = Get("IntroRootViewController", "m_TouchBlock");
					return touch != null && (bool)touch.GetType().GetProperty("activeInHierarchy").GetValue(touch) && Log.Contains("\"admit_code\":");
				}, 60f, "the rival's touch to start");
				Both(first, this, () => true, 1f, null);
				// The tap on the touch block moves the rival from the intro into the Lobby.
				Do("click TouchBlock");
				Both(first, this, () => Scene == "Lobby" && Show().Contains("LobbyRootViewController"), 30f, "the rival's Lobby");
				// Two more seconds let the Lobby finish its requests before the test goes on.
				Both(first, this, () => true, 2f, null);
			}

			/// <summary>The app is closed (its links drop).</summary>
			public void Leave() {
				// Leave works only once: later calls, including the one in Dispose, do nothing.
				if (!m_left) {
					m_left = true;
					m_engine.GetType("UnityEngine.EngineHost").GetMethod("Reset").Invoke(null, null);
				}
			}

			public void Dispose() {
				Leave();
				// The collectible context is unloaded after the engine reset, then the data folder
				// is removed. An IOException, for example from a file still open, is ignored;
				// other exceptions propagate.
				m_context.Unload();
				try {
					Directory.Delete(m_dataDir, true);
				} catch (IOException) {
				}
			}
		}
	}
}
