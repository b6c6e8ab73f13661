/*
 * Drives the game's own building blocks through the code that uses them: the fish's state machine,
 * the screen stack with its results and rebuilds, the tab-separated table loader, the server
 * version check, amount formatting, the schedule arithmetic and the settings parser. Each test
 * starts a GameRun, some with no server or boot. It sets state straight on singletons, files or
 * the server, then runs frames and checks on-screen text, request counts, log text or returned
 * values. Tests that change process-wide values, such as the build's version or the current
 * culture, put them back in finally blocks because those values outlive the GameRun.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>
	/// The rules of the project's own classes (state machine, screen stack, table text,
	/// Util, AppSettings), each through the game code that rests on it.
	/// </summary>
	public class OwnClassesTests {
		/// <summary>A hooked fish as the fishing screen makes one: a model with its mouth, on a line end.</summary>
		private static FishController Fish(ViewController root) {
			// The model gets an Animation and a child named fish_mouth_dummy before FishController
			// is added and Create is called, so the controller is built on the same parts the
			// summary describes.
			var model = new GameObject("fish");
			model.AddComponent<Animation>();
			new GameObject("fish_mouth_dummy").transform.parent = model.transform;
			var fish = model.AddComponent<FishController>();
			fish.Create(root, new GameObject("line_end").transform, Vector3.zero, 1, 100, 100, 1);
			return fish;
		}

		[Fact]
		public void AFishLeavingItsLandingRunsExitThenTheNewEnter_AndItsLandingCoroutineGoesOnlyIfLeftAlone() {
			using (var game = new GameRun(startServer: false, boot: false)) {
				var root = new GameObject("root").AddComponent<ViewController>();
				var fish = Fish(root);
				// A newly created fish is in Idle, so the landing below starts from the state the
				// fishing screen leaves it in.
				Assert.Equal(FishController.States.Idle, (FishController.States)fish.GetState());

				// Starting the landing adds an enabled iTween rise and puts the fish at y = -1;
				// both are checked so that the exit step later has something to undo.
				fish.LandingStartEvent();
				var rise = fish.GetComponent<iTween>();
				Assert.True(rise.enabled);
				Assert.Equal(-1f, fish.transform.position.y);
				var atChange = "";
				// The handler records, at the moment of the change, the new state and whether the
				// rise tween and the jump animation are still running. An empty string afterwards
				// therefore proves that no change fired.
				fish.stateMachine.Changed += state => atChange = state + " rise " + rise.enabled + " jump " + fish.GetComponent<Animation>().IsPlaying("jump");

				// Neither of these events changes the state from the landing, which the empty
				// atChange below shows.
				fish.ResultFailEvent();
				fish.PvpResultLoseEvent();
				Assert.Equal("", atChange);

				// By the time Changed fires for ResultSuccess, the rise tween and the jump are
				// already off, so the landing's exit has run before the new state's enter.
				fish.ResultSuccessEvent(new GameObject("success").transform);
				Assert.Equal("ResultSuccess rise False jump False", atChange);
				// After 0.3 s no water_landing pool exists: the coroutine of the landing that was
				// left never reached its splash.
				game.Frames(0.3f);
				Assert.False(SingletonMonoBehaviour<PoolManager>.Instance.IsGameObjectPool("water_landing"));

				// A second fish, left in its landing, shows the other side of the rule: no pool at
				// 0.05 s, a pool by 0.15 s, and it has risen above -1.
				var other = Fish(root);
				other.LandingStartEvent();
				game.Frames(0.05f);
				Assert.False(SingletonMonoBehaviour<PoolManager>.Instance.IsGameObjectPool("water_landing"));
				game.Frames(0.1f);
				Assert.True(SingletonMonoBehaviour<PoolManager>.Instance.IsGameObjectPool("water_landing"));
				Assert.True(other.transform.position.y > -1f);
			}
		}

		[Fact]
		public void TheScreenStack_APopHandsItsResultDownAndRebuildsTheLobby_AndTheDontCreateFlagSkipsOneRebuild() {
			using (var game = new GameRun()) {
				game.ToLobby();
				var lobby = Screens.GetTopViewController();
				Dictionary<string, object> handed = null;
				// The screen is pushed with an intent dictionary and a callback; the callback is
				// what receives the result when the screen is popped.
				var box = Screens.CreateViewController("Panel(MessageBox)", new Dictionary<string, object> { { "from", "test" } }, result => handed = result);
				Assert.Same(box, Screens.GetTopViewController());
				Assert.Equal("test", box.Intent["from"]);

				var picked = new Dictionary<string, object> { { "picked", 3L } };
				// Whatever the top screen holds in IntentReturn at pop time is the result that is
				// handed down.
				box.IntentReturn = picked;
				// The count of lobby requests so far, so that each rebuild of the lobby shows up
				// as exactly one more.
				var lobbyCalls = game.Sent("lobby");
				// A pop passes the same dictionary instance to the callback and to the uncovered
				// screen's IntentReturn, and destroys the box. Unity's == null override then
				// reports the box as null.
				Screens.PopViewController();
				Assert.Same(picked, handed);
				Assert.Same(picked, lobby.IntentReturn);
				Assert.Same(lobby, Screens.GetTopViewController());
				Assert.True(box == null);
				game.Frames(0.5f);
				// The uncovered lobby rebuilds within half a second, which costs one new lobby
				// request.
				Assert.Equal(lobbyCalls + 1, game.Sent("lobby"));

				// The flag is consumed by the first removal: it is false right after, so it skips
				// one rebuild only.
				Screens.IsCheckDontCreateContents = true;
				Screens.RemoveViewController(Screens.CreateViewController("Panel(MessageBox)"));
				Assert.False(Screens.IsCheckDontCreateContents);
				// This second create-and-remove rebuilds again, so the total is +2, not +3.
				Screens.RemoveViewController(Screens.CreateViewController("Panel(MessageBox)"));
				game.Frames(0.5f);
				Assert.Equal(lobbyCalls + 2, game.Sent("lobby"));
			}
		}

		[Fact]
		public void ATableSavedByExcelOnWindowsReadsByColumnName_AndAMissingLanguageColumnReadsEmpty() {
			using (var game = new GameRun(startServer: false, boot: false)) {
				var patch = Directory.CreateDirectory(Path.Combine(game.DataDir, "patch")).FullName;
				// The test tables are copied into the patch folder without their .txt extension,
				// the form LoadPatchFile reads them in there.
				foreach (var file in Directory.GetFiles(Path.Combine(EngineHost.ResourcesRoot, "Local", "Test"), "TB_*.txt")) {
					File.Copy(file, Path.Combine(patch, Path.GetFileNameWithoutExtension(file)));
				}
				var strings = Path.Combine(patch, "TB_STRING");
				// Each line's first two tab-separated columns are swapped, so a reader that went
				// by column position instead of by the header name would pick the wrong column.
				// Every line must have at least two cells, or cells[1] throws.
				var swapped = File.ReadAllLines(strings).Select(line => {
					var cells = line.Split('\t');
					return cells[1] + "\t" + cells[0];
				});
				// CRLF line ends, a trailing blank line and a UTF-8 byte order mark
				// (UTF8Encoding(true) writes one) reproduce a table saved by Excel on Windows.
				File.WriteAllText(strings, string.Join("\r\n", swapped) + "\r\n\r\n", new UTF8Encoding(true));
				var tables = SingletonMonoBehaviour<TableManager>.Instance;

				Assert.True(tables.LoadPatchFile(patch));
				Assert.Equal("Could not connect to the server. Tap OK to try again.", tables.GetString("common_recontect_01", SupportLanguage.en));
				// The table has no kr column, and the lookup gives an empty string instead of
				// failing; the log check confirms no tb_string error was written.
				Assert.Equal(string.Empty, tables.GetString("common_recontect_01", SupportLanguage.kr));
				Assert.DoesNotContain("Error: tb_string", game.Log);
			}
		}

		[Fact]
		public void TheVersionCheckComparesEachPartAsANumber_SoA1_10_0BuildPassesA1_9_2To1_10_0Window() {
			// The server version object comes from the AppSettings singleton, which the GameRun
			// does not recreate. That is why its version is changed here and restored in finally.
			var build = AppSettings.Instance.CurrentBuild.GetServerVersion();
			var shipped = build.m_version;
			try {
				// As strings, "1.10.0" sorts before "1.9.2". Only a part-by-part numeric
				// comparison (10 > 9) places the build inside the server's window.
				build.m_version = "1.10.0";
				using (var game = new GameRun(boot: false)) {
					game.Server.PrevVersion = "1.9.2";
					game.Server.CurVersion = "1.10.0";
					EngineHost.Boot("Intro");

					// Reaching an admit code means the login went past the version check. No
					// message box means no update prompt was raised.
					game.Until(() => !string.IsNullOrEmpty(App.AdmitCode), 30f, "the login");
					Assert.Null(GameRun.Find<UIMessageBoxController>());
				}
			} finally {
				build.m_version = shipped;
			}
		}

		[Fact]
		public void AmountsShowWithCommaThousandsOnADeviceOfAnyCulture() {
			var culture = CultureInfo.CurrentCulture;
			try {
				// de-DE uses '.' for thousands, so the expected "1,234,567" shows the game formats
				// amounts independently of the device culture.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				using (var game = Intro(startServer: false)) {
					Screens.ShowMessageBox("gold", "spend", () => { }, null, Global.MessageBoxType.message_gold, 1234567);

					Assert.Contains("Label(GoldCount): 1,234,567", game.Show());
				}
			} finally {
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void TheWaterMultiplierStepsOnceADayAtTheStandardTime_AndTheTideCountsDownToItsNextThreeHourStep() {
			using (var game = Intro(startServer: false)) {
				var schedule = SingletonMonoBehaviour<ScheduleManager>.Instance;
				// Map 1 starts at multiplier 5 on 2024-01-01 06:00: by 20:00 two days later two 06:00s have passed, by 02:00 one.
				App.ServerTime = "2024-01-03 20:00:00";
				Assert.Equal(6L, schedule.GetStartMul(1));
				App.ServerTime = "2024-01-03 02:00:00";
				Assert.Equal(5L, schedule.GetStartMul(1));
				// The second value, 3600, is the seconds from 02:00 to the next three-hour step at
				// 03:00.
				Assert.Equal(new List<long> { 7, 3600 }, schedule.GetStartTide(1));
			}
		}

		[Fact]
		public void SettingsSavedWithWindowsLineEndsReadTheSame_KeepingTheKeysBase64Padding() {
			var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "AppSettings.txt"));
			var settings = AppSettings.Instance;

			// Converting every LF to CRLF checks that the parser strips the '\r'. Values are
			// base64 and may end in '=' padding, and a stray '\r' or a lost '=' would make
			// FromBase64String fail or change the decoded length.
			var read = AppSettings.Parse(text.Replace("\n", "\r\n"));

			Assert.Equal(settings.CryptoKey, read[AppSettings.KeyCryptoKey]);
			// 32 and 16 bytes are the sizes of an AES-256 key and of an AES block-sized IV.
			Assert.Equal(32, Convert.FromBase64String(read[AppSettings.KeyCryptoKey]).Length);
			Assert.Equal(16, Convert.FromBase64String(read[AppSettings.KeyCryptoIV]).Length);
			Assert.Equal(settings.CurrentBuild.m_bundleIdentifier, read[AppSettings.KeyBundleIdentifier]);
			Assert.Equal("Test", read[AppSettings.KeyServerEnvironment]);
			// Lines beginning with '#' are comments and are not read as keys.
			Assert.DoesNotContain(read.Keys, key => key.StartsWith("#", StringComparison.Ordinal));
		}
	}
}
