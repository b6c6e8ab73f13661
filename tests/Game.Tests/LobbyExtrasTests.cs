/*
 * Drives Lobby features through the running game: daily attendance, level and VIP info, settings,
 * the Back key, and the auto options. Each test starts from a new user in the Lobby with the
 * tutorial skipped. Persistence is checked by Restart followed by ToLobby, which boots the same
 * device folder against the same server. The server's player is changed through WithState to set
 * up conditions such as a claim made on another phone, and the results are read back from the
 * player, from the printed UI and from the log.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>Daily attendance (J6), level and VIP info (J9), settings (J10), pause and quit (J45).</summary>
	public class LobbyExtrasTests {
		// ---- helpers ----

		/// <summary>A new user in the Lobby with the tutorial skipped; seed sets the server's player up before the Lobby asks for it.</summary>
		private static GameRun Lobby(Action<GameState, GameServerStandIn.Player> seed = null) {
			// Unlike the fishing tests, no fixed dice are passed here, because none of these tests
			// depends on a roll.
			return Steps.Lobby(seed, skipTutorial: true);
		}

		// ---- one test per job ----

		[Fact]
		public void J6_TheRollBookOpensByItselfOnceADay_TodaysClaimIsMailedAndStamped() {
			using (var game = Lobby()) {
				// A later start, the tutorial over: the roll book opens by itself.
				game.Restart();
				game.ToLobby();
				// The popup counts as ready only once the Day 7 row is printed, which means the
				// whole week has been built.
				game.Until(() => TopView is UIAttendancePopupController && game.Show().Contains("Day 7"), 10f, "the attendance popup");
				var roll = game.Show();
				Assert.Contains("Label(AttendanceTitle): Day 1\n  Label(ItemName): Gold\n  Label(RewardValue): x  500", roll);
				Assert.DoesNotContain("Claimed", roll);
				Assert.Contains("buttons: Sprite(GetButton), Sprite(AttendanceClose)", roll);

				// The trailing 1 selects the first Get button, the one on day 1.
				game.Do("click Sprite(GetButton) 1");
				game.Until(() => game.Show().Contains("Your reward has been sent to the gift box."), 5f, "the reward toast");
				game.Until(() => game.Show().Contains("Label(Attendance): Claimed"), 5f, "the stamp");
				Assert.Contains("buttons: Sprite(AttendanceClose)", game.Show());
				var me = Me(game);
				Assert.Equal(1, me.AttendanceCount);
				var gift = Assert.Single(me.Gifts, x => x.Title == "attendance_reward");
				// Compared as a single tuple, so the title, type, index and count are all reported
				// together on a failure.
				Assert.Equal(("attendance_reward", "currency", 1L, 500L), (gift.Title, gift.ItemType, gift.ItemIdx, gift.ItemCount));

				// Claimed today: the next start does not open it again.
				game.Restart();
				game.ToLobby();
				game.Frames(1f);
				// After today's claim a fresh start must leave the Lobby itself in front rather
				// than the popup.
				Assert.IsType<LobbyRootViewController>(TopView);
			}
		}

		[Fact]
		public void J9_LevelInfoShowsBothGaugesAndTheNextLevelsRewards_VipInfoPagesTheLevels_LinksOpen() {
			// The seed runs on the server before the Lobby loads the player, so the info popup
			// shows these values.
			using (var game = Lobby((s, me) => {
				me.Level = 2;
				me.Exp = 60;
				me.VipLevel = 1;
				me.VipExp = 150;
			})) {
				game.Do("click Sprite(LevelInfoButton)");
				game.Frames(0.5f);
				var info = game.Show();
				Assert.Contains("Label(Level): 2\n  Label(ExpPercent): 50%\n  Label(VipLevel): VIP 1\n  Label(VipPercent): 50%", info);
				Assert.Contains("Label(Value): 1,500 Gold\n  Label(Value): 5 Hooks", info);

				game.Do("click Sprite(GuideButton)");
				game.Do("tap OnMoreGameClick");
				// Both links only write log lines here, so the test checks the log rather than the
				// screen.
				Assert.Contains("OpenURL: https://social.example/gamepage", game.Log);
				Assert.Contains("IgaWorks: Promotion.showAD(more_games)", game.Log);

				game.Do("click Sprite(VipInfoButton)");
				game.Frames(0.5f);
				Assert.IsType<UIVipInfoController>(TopView);
				Assert.Contains("Label(Title): VIP 0\n  Label(VipInfo): 1. Auto fishing 10/day\n", game.Show());
				// The VIP pages start at VIP 0, whatever the player's level, and Right and Left
				// step one level at a time.
				game.Do("click Sprite(RightButton)");
				var vip1 = game.Show();
				Assert.Contains("Label(Title): VIP 1", vip1);
				Assert.Contains("Auto fishing 20/day", vip1);
				Assert.Contains("Daily gift: Hooks 5pcs , every day", vip1);
				Assert.Contains("Bait items 5% discount in the shop", vip1);
				game.Do("click Sprite(LeftButton)");
				Assert.Contains("Label(Title): VIP 0", game.Show());
			}
		}

		[Fact]
		public void J10_SoundTurnedOffInTheSettingsIsStillOffAfterARestart_PushAndCouponGoToIgaWorks() {
			using (var game = Lobby()) {
				game.Do("click Sprite(SettingButton)");
				game.Frames(0.5f);
				Assert.IsType<UIOptionPopupController>(TopView);
				Assert.Contains("Label(Version): Version " + AppSettings.Instance.CurrentBuild.GetServerVersion().m_version, game.Show());

				game.Do("click Sprite(BgmOff)");
				game.Do("click Sprite(SoundEffectOff)");
				game.Do("click Sprite(AlramOff)");
				Assert.False(SingletonMonoBehaviour<SoundManager>.Instance.EnableBGM);
				// Each Off click swaps the button to its On form, so the printed button list shows
				// the new state of each setting.
				Assert.Contains("buttons: Sprite(BgmOn), Sprite(SoundEffectOn), Sprite(VibrateOff), Sprite(AlramOn), ", game.Show());
				Assert.Contains("IgaWorks: LiveOps.enableService(False)", game.Log);
				game.Do("click Sprite(CouponButton)");
				game.Until(() => game.Show().Contains("This coupon code is not valid."), 5f, "the coupon answer");

				game.Restart();
				// The settings must still be off after the restart, which only keeps the device
				// folder.
				game.ToLobby();
				game.Do("click Sprite(SettingButton)");
				game.Frames(0.5f);
				Assert.Contains("buttons: Sprite(BgmOn), Sprite(SoundEffectOn), Sprite(VibrateOff), Sprite(AlramOn), ", game.Show());
			}
		}

		[Fact]
		public void J45_BackClosesTheViewInFront_DuringACastOffersToLeave_OkReturnsToTheLobby_WhereBackQuitsAfterSchedulingThePush() {
			using (var game = Lobby()) {
				// Presses Back, waits 15 frames, and requires the given view to be the one in
				// front.
				void BackTo<T>() {
					game.Do("key Escape");
					game.Frames(0.5f);
					Assert.IsType<T>(TopView);
				}
				ToGame(game);
				// The shop opened from the ready screen hides the Game's view, not the controller that reads Back.
				game.Do("click Sprite(ItemShop)");
				game.Frames(1f);
				Assert.IsType<UIItemShopController>(TopView);
				BackTo<GameRootViewController>();

				game.Do("tap OnStartPressEvent");
				game.Frames(0.5f);
				game.Do("key Escape");
				game.Frames(0.2f);
				Assert.IsType<UIMessageBoxController>(TopView);
				Assert.Contains("Label(Title): Pause\n  Label(Message): Leave fishing and go back to the lobby?", game.Show());
				// The pause box stops game time (timeScale 0), and leaving through OK must restore
				// it to 1.
				Assert.Equal(0f, Time.timeScale);

				game.Do("click Sprite(OkBlueButton)");
				game.Until(() => game.Scene == "Lobby" && GameRun.Find<LobbyRootViewController>() != null, 10f, "the Lobby");
				Assert.Equal(1f, Time.timeScale);
				game.Frames(2f);

				// Back first closes the popups the Lobby opened by itself (attendance, start package).
				for (var i = 0; i < 3 && !(TopView is LobbyRootViewController); i++) {
					game.Do("key Escape");
					game.Frames(0.5f);
				}
				// Then the full-screen views, the one in front first.
				ToSpot(game, 1);
				BackTo<UIWorldMapController>();
				BackTo<LobbyRootViewController>();
				game.Do("key Escape");
				game.Frames(0.2f);
				Assert.Contains("Label(Title): Quit\n  Label(Message): Do you want to quit the game?", game.Show());
				game.Do("click Sprite(OkBlueButton)");
				Assert.True(EngineHost.QuitRequested);
				// The push is scheduled 28800 s (8 hours) ahead with id 2000, just before the
				// quit.
				Assert.Contains("LiveOps.setNormalClientPushEvent(in 28800 s, \"Your auto fishing count has been refilled.\", id 2000", game.Log);
			}
		}

		// ---- rules and error paths ----

		[Fact]
		public void Attendance_AClaimTheServerAlreadyHasIsRefusedWithItsMessage_AndAWeekDoneStartsOverAtDayOne() {
			using (var game = Lobby()) {
				game.Server.WithState(s => {
					var me = s.Players.Values.Single();
					// A full week claimed yesterday makes the popup offer a claim again, starting
					// from day 1.
					me.AttendanceCount = 7;
					me.AttendanceClaimed = DateTime.Now.AddDays(-1);
					return 0;
				});
				game.Do("tap OnAttendanceClick");
				game.Frames(0.5f);
				var roll = game.Show();
				Assert.DoesNotContain("Claimed", roll);
				Assert.Contains("buttons: Sprite(GetButton)", roll);

				// Today's claim made meanwhile on another phone: the popup's claim is refused.
				game.Server.WithState(s => {
					var me = s.Players.Values.Single();
					// Changing the server after the popup is open means the client still shows
					// Get, and only the server's answer refuses it.
					me.AttendanceCount = 1;
					me.AttendanceClaimed = DateTime.Now;
					return 0;
				});
				game.Do("click Sprite(GetButton) 1");
				game.Frames(0.5f);
				Assert.IsType<UIMessageBoxController>(TopView);
				Assert.Contains("You have already claimed today's reward.", game.Show());
				Assert.DoesNotContain(Me(game).Gifts, x => x.Title == "attendance_reward");
			}
		}

		[Fact]
		public void AutoSetting_AnAutoOptionTurnsOnOnlyFromTheTablesVipLevel() {
			// VIP 3 meets the first unlock level printed but not the second, so one option turns
			// on and one is refused.
			using (var game = Lobby((s, me) => me.VipLevel = 3)) {
				ToGame(game);
				game.Do("tap OnAutoSettingClick");
				game.Frames(0.5f);
				Assert.IsType<UIAutoSettingPopupController>(TopView);
				Assert.Contains("Label(AutoInfo): Unlocks at VIP 3", game.Show());
				Assert.Contains("Label(AutoInfo): Unlocks at VIP 5", game.Show());

				game.Do("click Sprite(RePurchaseOn)");
				Assert.True(AutoManager.Instance.EnableRePurchase);
				game.Do("click Sprite(WaterTankPutOn)");
				game.Frames(0.2f);
				Assert.Contains("Your VIP level is too low for this setting.", game.Show());
				// The refused option must stay off in AutoManager and not only on screen.
				Assert.False(AutoManager.Instance.EnableWaterTankPut);
			}
		}

		[Fact]
		public void Back_ClosesTheTopPopupBeforeOfferingToQuit_AndCancelOnThePauseBoxKeepsFishing() {
			using (var game = Lobby()) {
				game.Do("click Sprite(LevelInfoButton)");
				game.Frames(0.2f);
				game.Do("key Escape");
				game.Frames(0.2f);
				Assert.IsType<LobbyRootViewController>(TopView);
				Assert.False(EngineHost.QuitRequested);

				ToGame(game);
				game.Do("key Escape");
				game.Frames(0.2f);
				// Cancel closes the pause box and must resume game time (timeScale 1) without
				// leaving the Game scene.
				game.Do("tap OnCancelClick");
				game.Frames(0.5f);
				Assert.Equal("Game", game.Scene);
				Assert.IsType<GameRootViewController>(TopView);
				Assert.Equal(1f, Time.timeScale);
			}
		}
	}
}
