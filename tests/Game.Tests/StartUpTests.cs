/*
 * Checks start-up from boot to the Lobby and the server rules it relies on: downloading the
 * tables, guest login, version gating, holding requests while the server is down, logging in again
 * after a session expires, and choosing between accounts when a sign-in is already linked
 * elsewhere. Some tests build GameRun without booting or without a running server, so that the
 * server can be set up or started first and the game booted by hand. The test for table downloads
 * compares the write times of files in the data directory before and after a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brateto.Network;
using UnityEngine;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>Start-up to the Lobby (J1, J2, J5) and the rules GameServer and PatchManager rest on.</summary>
	public class StartUpTests {
		/// <summary>
		/// The names are sorted so that two listings can be compared in order.
		/// </summary>
		private static string[] Tables(string dataDir) {
			return Directory.GetFiles(dataDir, "TB_*").Select(Path.GetFileName).OrderBy(n => n).ToArray();
		}

		[Fact]
		public void J1_NewDeviceGoesThroughThePatchAndGuestLoginToTheLobby_AndARestartFetchesOnlyAChangedTable() {
			using (var game = new GameRun()) {
				game.Until(() => game.Scene == "Intro", 10f, "the Intro scene");
				game.ToLobby();

				var player = Me(game);
				Assert.Empty(player.Platforms);
				// A new device fetches the full table set.
				Assert.Equal(36, Tables(game.DataDir).Length);
				var written = Tables(game.DataDir).ToDictionary(n => n, n => File.GetLastWriteTimeUtc(Path.Combine(game.DataDir, n)));

				// The pause keeps a rewritten file's write time apart from the recorded one, so a
				// rewrite done within the clock's resolution still counts as changed.
				System.Threading.Thread.Sleep(20);
				// The trailing newline changes TB_COMMON_ENV's text on the server and leaves its
				// rows as they were, so only this table differs at the next start.
				game.Server.Tables.SetText("TB_COMMON_ENV", File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "Local/Test/TB_COMMON_ENV.txt")) + "\n");
				game.Restart();
				game.ToLobby();

				var fetched = Tables(game.DataDir).Where(n => File.GetLastWriteTimeUtc(Path.Combine(game.DataDir, n)) != written[n]);
				Assert.Equal(new[] { "TB_COMMON_ENV" }, fetched);
				// After the restart the device logs in to the same guest account.
				Assert.Equal(player.Uidx, App.UIdx);
			}
		}

		[Fact]
		public void J5_TheLobbyShowsThePlayerTheTidesAndTheStartPackage() {
			using (var game = new GameRun()) {
				game.ToLobby();

				var screen = game.Show();
				var uidx = Me(game).Uidx;
				Assert.Contains("Label(UserName): Guest" + uidx, screen);
				Assert.Contains("Label(UserLevel): Lv.1", screen);
				Assert.Contains("Label(Gold): 5,000", screen);
				Assert.Contains("Label(Cash): 50", screen);
				Assert.Contains("Label(Hook): 30 / 30", screen);
				var maps = SingletonMonoBehaviour<TableManager>.Instance.GetMapCnt();
				// Each map gets one NationName row in the Lobby.
				Assert.Equal(maps, screen.Split('\n').Count(l => l.Contains("Label(NationName):")));
				Assert.Contains("Label(PackageTime):", screen);
			}
		}

		[Fact]
		public void ServerDown_TheRetryBoxHoldsTheRequestUntilOk() {
			using (var game = new GameRun(startServer: false)) {
				game.Until(() => game.Scene == "Intro" && GameRun.Find<UIMessageBoxController>() != null, 20f, "the retry box");
				// An empty admit code shows that no login has succeeded yet.
				Assert.True(string.IsNullOrEmpty(App.AdmitCode));

				game.Server.Start();
				game.Do("click Sprite(OkBlueButton)");
				game.ToLobby();

				// In the Lobby, the queue holds every request behind the one that failed.
				game.Server.Stop();
				var answered = new List<string>();
				Packet.Lobby(App.UIdx, App.AdmitCode, json => answered.Add("lobby " + json["code"]));
				Packet.EventPackage(App.UIdx, App.AdmitCode, json => answered.Add("event_package " + json["code"]));
				game.Until(() => GameRun.Find<UIMessageBoxController>() != null, 10f, "the retry box");
				game.Frames(1f);
				// Even after a second of frames neither callback has run, so the second request
				// waits behind the failed first one.
				Assert.Empty(answered);

				game.Server.Start();
				game.Do("tap OnOkClick");
				game.Until(() => answered.Count == 2, 10f, "both answers");
				// Both answer in the order they were queued.
				Assert.Equal(new[] { "lobby 1000", "event_package 1000" }, answered);
			}
		}

		[Fact]
		public void AVersionOutsideTheAllowedRangeShowsTheUpdateBoxAndDoesNotLogIn() {
			// The game is not booted yet, so the version range can be set before Entry boots by
			// hand.
			using (var game = new GameRun(boot: false)) {
				game.Server.PrevVersion = "2.0.0";
				game.Server.CurVersion = "2.1.0";
				EngineHost.Boot("Entry");

				game.Until(() => GameRun.Find<UIMessageBoxController>() != null, 20f, "the update box");
				game.Frames(2f);
				var update = SingletonMonoBehaviour<TableManager>.Instance.GetString("update_pop_01");
				// Newlines are written as backslash-n because that is how the screen dump shows a
				// label's line breaks.
				Assert.Contains(update.Replace("\n", "\\n"), game.Show());
				// No player exists on the server, so the game never logged in.
				Assert.Empty(game.Server.WithState(s => s.Players));
			}
		}

		[Fact]
		public void AnExpiredSessionLogsInAgainAndResendsTheQueuedRequestsInOrder() {
			using (var game = new GameRun()) {
				game.ToLobby();
				var oldCode = App.AdmitCode;
				game.Server.WithState(s => {
					// Every session on the server expires, so the old admit code is no longer
					// accepted.
					s.ExpireSessions();
					return 0;
				});

				var answered = new List<string>();
				// Both requests carry the expired code; the game logs in again, resends them in
				// order, and ends up holding a new code.
				Packet.Lobby(App.UIdx, oldCode, json => answered.Add("lobby " + json["code"]));
				Packet.EventPackage(App.UIdx, oldCode, json => answered.Add("event_package " + json["code"]));
				game.Until(() => answered.Count == 2, 10f, "both answers");

				Assert.Equal(new[] { "lobby 1000", "event_package 1000" }, answered);
				Assert.NotEqual(oldCode, App.AdmitCode);
			}
		}

		[Fact]
		public void J2_ASignInLinkedToAnotherAccountAsksWhichToKeep_AndKeepingThePreviousOneRestartsIntoIt() {
			using (var game = new GameRun()) {
				game.ToLobby();
				// The device id lets the server find this player's Facebook id later.
				var device = App.DeviceId;
				game.Do("click Sprite(FacebookButton)");
				game.Until(() => game.Server.WithState(s => s.Players.Values.Single().Platforms.ContainsKey("f")), 10f, "the Facebook link");
				game.Until(() => game.Scene == "Intro", 10f, "the restart");
				game.ToLobby();

				// The same Facebook account is now another player's, one of level 9.
				var previous = game.Server.WithState(s => {
					// A second player of level 9 takes the same Facebook id, so the next start
					// finds the id linked to another account.
					var other = s.NewPlayer(DateTime.Now);
					other.Level = 9;
					s.Link(other, "f", s.FindByDevice(device).Platforms["f"]);
					return other.Uidx;
				});
				game.Restart();
				game.Until(() => GameRun.Find<UIMessageBoxController>() != null, 20f, "the account box");
				game.Frames(1f);
				// The expected text is the message formatted with the other account's level, 9.
				var level = SingletonMonoBehaviour<TableManager>.Instance.GetString("userdate_londing_text_03", 9L);
				Assert.Contains(level.Replace("\n", "\\n"), game.Show());

				// OK keeps the previous account; after the restart the client is that player.
				game.Do("tap OnOkClick");
				game.Until(() => game.Scene == "Intro", 10f, "the restart");
				game.ToLobby();
				Assert.Equal(previous, App.UIdx);
			}
		}
	}
}
