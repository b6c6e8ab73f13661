/*
 * Drives the fishing flow through the running game, as a user would, from the world map to a spot,
 * a cast, the fight and the result screen, and then checks the same facts on the server's player,
 * on App and in the printed UI. Each test starts from the Lobby helper, so every roll is high, and
 * then chains shared steps such as ToGame, Cast, Land and Result. The waits are counted in frames
 * of 1/30 s. The later tests cover the failure paths: a lost fish, no hooks left, and a cast the
 * server refuses.
 */
using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using States = GameRootViewController.States;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>The world map, a fishing spot, a cast, its fight and result (J11-J15) and the checks they rest on.</summary>
	public class FishingTests {
		/// <summary>A new user in the Lobby with the tutorial skipped; the server rolls high (a spot's last normal fish).</summary>
		private static GameRun Lobby(Action<GameState, GameServerStandIn.Player> seed = null) {
			// HighRoll makes the server's rolls repeatable, which is why J12 can expect fish 4 on
			// every cast and J15 can expect the retry to keep the same grade.
			return Steps.Lobby(seed, dice: new HighRoll(), skipTutorial: true);
		}

		// ---- jobs ----

		[Fact]
		public void J11_TheWorldMapLocksSpotsAboveTheLevel_AnOpenSpotShowsItsBossRewardsAndCatches_AndStartEntersTheGame() {
			using (var game = Lobby()) {
				game.Do("click Sprite(StartButton)");
				game.Until(() => game.Show().Contains("Label(FishingHoleName)"), 10f, "the world map");
				var map = game.Show();
				// The count of printed spot-name lines must equal the table's map count, so any
				// spot that is left out of or added to the map fails here.
				Assert.Equal(TableManager.Instance.GetMapCnt(), map.Split('\n').Count(l => l.Contains("Label(FishingHoleName):")));
				Assert.Contains("Label(FishingHoleName): Pebble River", map);
				Assert.Contains("Label(LevelLock): Lv.5", map);
				Assert.Contains("Label(WorldTitle): " + TableManager.Instance.GetString("world_name_01"), map);
				game.Do("click Sprite(NextButton)");
				Assert.Contains("Label(WorldTitle): " + TableManager.Instance.GetString("world_name_02"), game.Show());
				game.Do("click Sprite(PrevButton)");

				// Spot 3 is above the new user's level, so it must show the tide message and send
				// no fishing_ground call.
				game.Do("click WorldMapHoleButton 3");
				// 0.5 s is 15 frames, which is enough for the message box to appear before the
				// screen is printed.
				game.Frames(0.5f);
				var locked = game.Show();
				Assert.Contains("Label(Message): " + TableManager.Instance.GetString("lobby_menu_tide_04"), locked);
				Assert.Equal(0, game.Sent("fishing_ground"));
				game.Do("tap OnOkClick");

				game.Do("click WorldMapHoleButton 1");
				game.Frames(1f);
				var spot = game.Show();
				Assert.Equal("Panel(UIFishingHoleEnter)(Clone)", Top(spot));
				Assert.Contains("Label(FishingHoleName): Willow Creek", spot);
				Assert.Contains("Label(BossName): " + TableManager.Instance.GetString(TableManager.Instance.GetFish(5).NameCode), spot);
				Assert.Contains("Label(FishInfoCount): 0 / 5", spot);
				Assert.Contains("Label(ItemValue): 2,000", spot);
				// Opening a spot asks the server for the share count exactly once. Nothing has
				// been shared yet, so the count is 0 of a maximum of 3.
				Assert.Equal(1, game.Sent("share_count"));
				Assert.Equal(0, App.ShareCount);
				Assert.Equal(3, App.ShareCountMax);

				game.Do("click Sprite(StartButton)");
				UntilReadyScreen(game);
				Assert.Equal(GameMode.Tour, App.GameMode);
				Assert.Equal(1, App.PlayMapIdx);
				Assert.Equal(1, Me(game).FishingMapIdx);
				var ready = game.Show();
				Assert.Contains("Label(Title): Willow Creek", ready);
				Assert.Contains("Sprite(StartButton)", ready);
			}
		}

		[Fact]
		public void J12_ACastRollsTheSpotsFishAndWearsTheGear_ReelingBringsItsHpDownAndLandsIt() {
			using (var game = Lobby()) {
				ToGame(game);
				Cast(game);
				Assert.Equal(States.Hook, State);
				var me = Me(game);
				// With HighRoll the cast always lands fish 4, one below the spot's boss (fish 5,
				// which J11 checks).
				Assert.Equal(4, me.Catch.FishIdx);
				Assert.Equal(me.Catch.FishGradeIdx, Root.m_fishingThrowData.m_fishGradeIdx);
				Assert.Equal(99, me.GetEquipped(ItemTypes.Rod).ItemCount);
				Assert.Equal(49, me.GetEquipped(ItemTypes.FishBait).ItemCount);
				// A cast takes one hook. The refused-cast test shows that an untouched player
				// still has 30, so 29 here means exactly one hook was used.
				Assert.Equal(29, me.Hook);
				Assert.Equal(29, App.Hook);
				Assert.Equal(99, App.GetEquipTool("rod").Durability);

				game.Do("tap OnTapPressEvent");
				var fish = Root.FishController;
				// 2.2 s is 66 frames of held reeling, which is enough for at least one damage
				// tick.
				game.Frames(2.2f);
				Assert.True(fish.Hp < fish.MaxHp, "two seconds of reeling take off HP");
				Assert.Contains("Label(Damage): -", game.Show());
				Fight(game);
				Assert.Equal(States.ResultSuccess, State);
				game.Until(() => Root.m_resultSuccessController.gameObject.activeSelf, 20f, "the catch");
				var result = game.Show();
				Assert.Contains("Label(FishName): " + TableManager.Instance.GetString(TableManager.Instance.GetFish(4).NameCode), result);
				// Size is kept in hundredths, so a Size of 1234 prints as "12.34cm".
				Assert.Contains("Label(CurScore): " + ((float)me.Catch.Size / 100).ToString("f2") + "cm", result);
			}
		}

		[Fact]
		public void J13_AKeptFishGoesToTheAquariumAndIsCounted_ASoldOneIsPaid_AndTheLobbyShowsTheGold() {
			using (var game = Lobby()) {
				ToGame(game);
				Land(game);
				var kept = Me(game).Catch;
				// Putting the fish in the aquarium clears the pending catch and adds exactly that
				// fish, and its Exp becomes the player's whole Exp because this new user starts
				// from zero.
				Result(game, "Sprite(InsertAquarium)");
				var me = Me(game);
				Assert.Null(me.Catch);
				Assert.Equal(kept.FishGradeIdx, me.Fishes.Single().FishGradeIdx);
				Assert.Equal(kept.Exp, me.Exp);
				Assert.Equal(kept.Exp, App.Exp);
				Assert.Equal(me.AquariumSpace(), App.AquariumSpace);
				// The test expects the gauge percent to read the same number as the kept fish's
				// Exp.
				game.Until(() => game.Show().Contains("Label(GaugePercent): " + kept.Exp + "%"), 5f, "the level gauge");

				Land(game);
				var sold = Me(game).Catch;
				Result(game, "Sprite(Sell)");
				// The reel's gold option adds a percentage of the sale price. For example, 300
				// gold with OptionGold 10 gives 300 * 10 / 100 = 30, so the total is 5000 + 300 +
				// 30 = 5330.
				var bonus = sold.Gold * TableManager.Instance.GetReelEnchant(App.GetEquipTool("reel").ItemIdx).OptionGold / 100;
				Assert.Equal(5000 + sold.Gold + bonus, Me(game).Gold);
				// Selling must not touch the aquarium, so the first kept fish is still the only
				// one.
				Assert.Single(Me(game).Fishes);

				BackToLobby(game);
				Assert.Contains("Label(Gold): " + Util.GetComma(5000 + sold.Gold + bonus), game.Show());
				// The spot's catch counter now includes the kept fish: 1 of the spot's 5.
				Assert.Contains("Label(FishInfoCount): 1 / 5", ToSpot(game, 1));
			}
		}

		[Fact]
		public void J14_SharingALandedFishSendsAScreenshotAndTheDaysFirstShareRewardToTheGiftBox() {
			using (var game = Lobby()) {
				ToGame(game);
				Land(game);
				Assert.Contains("Label(ShareRewardValue): x 5", game.Show());
				game.Do("click Sprite(Share)");
				// Waits up to 10 s of game time (300 frames) for the server's answer to the share.
				// The screenshot file and the startActivity log line are checked only after that.
				game.Until(() => App.ShareCount == 1, 10f, "the share reward");
				Assert.True(File.Exists(Path.Combine(game.DataDir, "game_play.png")));
				Assert.Contains("startActivity", game.Log);
				var gift = Me(game).Gifts.Single(g => g.Title == "share_sns_reward");
				// The gift must match the first entry of the server's reward table field for
				// field, as a (type, index, count) tuple.
				Assert.Equal(Tuple.Create(gift.ItemType, gift.ItemIdx, gift.ItemCount), FishingRules.ShareRewards[0]);
				Assert.Equal(1, Me(game).ShareCount);
				// After the share the button stays disabled, so the same landed fish cannot be
				// shared twice.
				Assert.False(Root.m_resultSuccessController.m_uiShare.isEnabled);
			}
		}

		[Fact]
		public void J15_AMissedBiteOffersRetryForCashOnTheSameFish_AndGiveUpGoesBackToTheReadyScreen() {
			using (var game = Lobby()) {
				ToGame(game);
				Cast(game);
				var fish = Me(game).Catch;
				// No tap is made after the cast, so the bite is missed and the result is a
				// HookFail.
				game.Until(() => Root.m_resultFailController.gameObject.activeSelf, 20f, "the fail screen");
				Assert.Equal(GameRootViewController.FishingFailType.HookFail, Root.m_fishingFailType);
				Assert.Contains(TableManager.Instance.GetString("ingame_fail_comment_03"), game.Show());
				game.Do("tap OnOkClick");

				game.Do("click Sprite(Retry)");
				game.Until(() => State == States.Hook, 20f, "the retried bite");
				// The retry reuses the rolled grade rather than making a new cast. It costs the
				// table's retry price out of the 50 cash the test expects the player to start
				// with.
				Assert.Equal(1, game.Sent("fishing_throw_retry"));
				Assert.Equal(fish.FishGradeIdx, Root.m_fishingThrowData.m_fishGradeIdx);
				Assert.Equal(50 - TableManager.Instance.GetGlobal("retry_fishing_price"), Me(game).Cash);
				Assert.Equal(0, App.RetryCount);

				game.Until(() => Root.m_resultFailController.gameObject.activeSelf, 20f, "the fail screen again");
				game.Do("tap OnOkClick");
				// After the retried bite is also missed, the retry button is disabled, so a second
				// retry is not offered.
				Assert.False(Root.m_resultFailController.m_uiRetryButton.isEnabled);
				game.Do("click Sprite(GiveUp)");
				game.Until(() => State == States.Idle, 10f, "the ready screen");
				Assert.Equal(0, App.VictoryCount);
				// Giving up sends no further retry call, so the count is still 1.
				Assert.Equal(1, game.Sent("fishing_throw_retry"));
			}
		}

		// ---- the checks these jobs rest on ----

		[Fact]
		public void LettingTheFishRunOutOfLineLosesIt() {
			using (var game = Lobby()) {
				ToGame(game);
				Cast(game);
				game.Do("tap OnTapPressEvent");
				// A press followed straight away by a release leaves the line slack. The wait
				// allows 60 s (1800 frames) for the fight to end with a DistanceLimit loss.
				game.Do("tap OnTapReleaseEvent");
				game.Until(() => State != States.Fight, 60f, "the fish to get away");
				Assert.Equal(States.ResultFail, State);
				Assert.Equal(GameRootViewController.FishingFailType.DistanceLimit, Root.m_fishingFailType);
			}
		}

		[Fact]
		public void NoHooksLeft_StartOffersTheHookStore() {
			// The seed runs on the server before the Lobby asks for the player, so the game starts
			// this run with zero hooks.
			using (var game = Lobby((s, p) => {
				p.Hook = 0;
				p.HookChargedAt = DateTime.Now;
			})) {
				ToGame(game);
				game.Do("click Sprite(StartButton)");
				var prompt = game.Show();
				Assert.Equal(States.Idle, State);
				Assert.Contains(TableManager.Instance.GetString("system_message_qucikgoing"), prompt);
				game.Do("tap OnOkClick");
				Assert.Equal("Panel(UIHookStore)(Clone)", Top(game.Show()));
			}
		}

		[Fact]
		public void ACastTheServerRefuses_ShowsItsMessageAndReloadsTheReadyScreen() {
			using (var game = Lobby()) {
				ToGame(game);
				// The bait is emptied on the server only, after the ready screen has loaded, so
				// the client still believes it has bait and sends the cast.
				game.Server.WithState(s => s.Players.Values.Single().GetEquipped(ItemTypes.FishBait).ItemCount = 0);
				game.Do("click Sprite(StartButton)");
				game.Do("tap OnTapPressEvent");
				game.Do("tap OnTapReleaseEvent");
				game.Until(() => GameRun.Find<UIMessageBoxController>() != null, 20f, "the refusal");
				// The state stays at SendPacketThrow while the refusal box is up, and only tapping
				// OK takes it back to Idle.
				Assert.Equal(States.SendPacketThrow, State);
				Assert.Contains(TableManager.Instance.GetString("server_error_" + FishingHandlers.NoBait), game.Show());
				game.Do("tap OnOkClick");
				game.Until(() => State == States.Idle, 10f, "the ready screen");
				Assert.Null(Me(game).Catch);
				// A refused cast leaves no pending catch and uses no hook.
				Assert.Equal(30, Me(game).Hook);
			}
		}
	}
}
