using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using UnityEngine.SceneManagement;
using States = GameRootViewController.States;

namespace Game.Tests {
	/// <summary>
	/// What the test classes share beside GameRun (a file takes it with `using static Game.Tests.Steps;`):
	/// the eyes on the game and the server, and a user's steps through the Lobby and the fishing screens.
	/// </summary>
	public static class Steps {
		public static AppController App {
			get { return AppController.Instance; }
		}

		public static ViewControllerManager Screens {
			get { return ViewControllerManager.Instance; }
		}

		/// <summary>The screen in front.</summary>
		public static ViewController TopView {
			get { return Screens.GetTopViewController(); }
		}

		/// <summary>The name of the screen in front, from a show's stack line.</summary>
		public static string Top(string shown) {
			return shown.Split('\n').First(x => x.StartsWith("screens:")).Substring("screens:".Length).Split('>').Last().Trim();
		}

		/// <summary>The Intro scene started directly (its roots and managers) and a frame run.</summary>
		public static GameRun Intro(bool startServer = true) {
			var game = new GameRun(startServer, boot: false);
			UnityEngine.EngineHost.Boot("Intro");
			game.Frame();
			return game;
		}

		/// <summary>The signed-in player on the server (its only one).</summary>
		public static GameServerStandIn.Player Me(GameRun game) {
			return game.Server.WithState(s => s.Players.Values.Single());
		}

		/// <summary>
		/// A new user in the Lobby: on that server clock and dice when given; seed changes the player on the
		/// server first (so the Lobby shows it); skipTutorial: the tutorial's popup answered with Skip.
		/// </summary>
		public static GameRun Lobby(Action<GameState, GameServerStandIn.Player> seed = null, DateTime? clock = null, Random dice = null, bool skipTutorial = false) {
			var game = new GameRun();
			if (clock != null) {
				game.Server.Clock = () => clock.Value;
			}
			if (dice != null) {
				game.Server.WithState(s => s.Random = dice);
			}
			game.ToLobby(seed);
			if (skipTutorial) {
				SkipTutorial(game);
			}
			return game;
		}

		/// <summary>The new user's tutorial popup in the Lobby answered with Skip.</summary>
		public static void SkipTutorial(GameRun game) {
			game.Do("click Button(TutorialSkip)");
			game.Frames(1f);
		}

		private static readonly FieldInfo s_requests = typeof(GameServer).GetField("m_requests", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>Runs frames until the game has had the answer to every game-server call it queued.</summary>
		public static void Settle(GameRun game) {
			game.Frame();
			game.Until(() => ((ICollection)s_requests.GetValue(GameServer.Instance)).Count == 0, 30f, "the game-server's answers");
		}

		/// <summary>Does a command, lets the calls it makes be answered, runs that many seconds of frames and shows.</summary>
		public static string Step(GameRun game, string command, float seconds = 1f) {
			game.Do(command);
			Settle(game);
			game.Frames(seconds);
			return game.Show();
		}

		/// <summary>Does a command, then runs frames until the screen shows the text; returns the screen.</summary>
		public static string Step(GameRun game, string command, string expect) {
			game.Do(command);
			string shown = null;
			game.Until(() => (shown = game.Show()).Contains(expect), 10f, "'" + expect + "' after " + command + "\n--- screen ---\n" + shown);
			return shown;
		}

		// ---- fishing ----

		public static GameRootViewController Root {
			get { return GameRun.Find<GameRootViewController>(); }
		}

		public static States State {
			get { return (States)Root.GetState(); }
		}

		/// <summary>World map, then the n-th spot button (map n).</summary>
		public static string ToSpot(GameRun game, int map) {
			game.Do("click Sprite(StartButton)");
			game.Until(() => game.Show().Contains("Label(FishingHoleName)"), 10f, "the world map");
			game.Do("click WorldMapHoleButton " + map);
			game.Frames(1f);
			return game.Show();
		}

		/// <summary>From the Lobby to the ready screen of spot n.</summary>
		public static void ToGame(GameRun game, int map = 1) {
			Xunit.Assert.Contains("UIFishingHoleEnter", Top(ToSpot(game, map)));
			game.Do("click Sprite(StartButton)");
			UntilReadyScreen(game);
		}

		public static void UntilReadyScreen(GameRun game, string what = "the Game scene") {
			game.Until(() => SceneManager.GetActiveScene().name == "Game" && Root != null && Root.GetState() != null && State == States.Idle, 20f, what);
		}

		/// <summary>Back on the ready screen, OK on the pause box: the Lobby.</summary>
		public static void BackToLobby(GameRun game) {
			game.Do("key Escape");
			game.Frames(0.2f);
			game.Do("click Sprite(OkBlueButton)");
			game.Until(() => game.Scene == "Lobby" && GameRun.Find<LobbyRootViewController>() != null, 20f, "the Lobby");
			game.Frames(2f);
		}

		/// <summary>Start, cast (press and let go), then wait for the bite.</summary>
		public static void Cast(GameRun game) {
			game.Do("click Sprite(StartButton)");
			Xunit.Assert.Equal(States.CastingUserInput, State);
			game.Do("tap OnTapPressEvent");
			game.Do("tap OnTapReleaseEvent");
			game.Until(() => State == States.Hook || State == States.Idle, 20f, "the bite");
		}

		/// <summary>Hooks the bite and fights until the fight ends.</summary>
		public static void Fight(GameRun game) {
			game.Do("tap OnTapPressEvent");
			Xunit.Assert.Equal(States.Fight, State);
			var reeling = true;
			game.Until(() => {
				if (State != States.Fight) {
					return true;
				}
				reeling = Reel(game, reeling);
				return false;
			}, 90f, "the end of the fight");
			game.Do("tap OnTapReleaseEvent");
		}

		/// <summary>One frame of a user watching the tension: lets go when it is high, reels again when it is low; whether reeling.</summary>
		public static bool Reel(GameRun game, bool reeling) {
			var tension = Root.GetTensionNormalizedAmount();
			if (reeling && tension > Root.TensionNormalizedMax - 0.2f) {
				game.Do("tap OnTapReleaseEvent");
				return false;
			}
			if (!reeling && tension < Root.TensionNormalizedMax - 0.35f) {
				game.Do("tap OnTapPressEvent");
				return true;
			}
			return reeling;
		}

		/// <summary>Cast, fight, and the catch on screen.</summary>
		public static void Land(GameRun game) {
			Cast(game);
			Fight(game);
			Xunit.Assert.Equal(States.ResultSuccess, State);
			game.Until(() => Root.m_resultSuccessController.gameObject.activeSelf, 20f, "the catch");
		}

		/// <summary>A click on a result button and the server's answer, back to the ready screen.</summary>
		public static void Result(GameRun game, string button) {
			game.Do("click " + button);
			game.Until(() => State == States.Idle, 10f, "the ready screen");
			game.Frames(0.5f);
		}

		/// <summary>Server dice that always roll the highest: a spot's last normal fish; only a 100% chance succeeds.</summary>
		public sealed class HighRoll : Random {
			public override int Next(int maxValue) {
				return maxValue - 1;
			}
		}
	}
}
