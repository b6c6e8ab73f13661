using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using States = GameRootViewController.States;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>Re-buying broken or empty gear from the game (J16), auto-fishing (J17) and the tutorial (J18).</summary>
	public class FishingExtrasTests {
		// ---- helpers ----

		private static long TimePasses(GameRun game) {
			// Reads inside WithState, and Single fails unless the server holds exactly one player.
			return game.Server.WithState(s => AutoRules.TimePasses(game.Server.Tables, s.Players.Values.Single()));
		}

		/// <summary>A new user (seeded first; owning timePasses time passes) with the tutorial skipped, on the first spot's ready screen.</summary>
		private static GameRun Ready(Action<GameServerStandIn.Player> seed = null, long timePasses = 0) {
			// Built here rather than by Steps.Lobby: the seed reads this game's server tables.
			var game = new GameRun();
			// The time-pass ticket is added before the caller's seed, so a seed can still change
			// it.
			game.ToLobby((s, p) => {
				if (timePasses > 0) {
					s.AddItem(p, ItemTypes.Ticket, AutoRules.TimePassIdx(game.Server.Tables), timePasses, false);
				}
				seed?.Invoke(p);
			});
			// The tutorial is skipped before going to the Game scene, so the run reaches the ready
			// screen and not the guided catch.
			SkipTutorial(game);
			ToGame(game);
			return game;
		}

		/// <summary>The user's taps through the tutorial: the overlay's next, start, the cast, the bite, and a fight watching the tension.</summary>
		private static void PlayTutorial(GameRun game) {
			// Each poll takes at most one action and returns true only when the run is back in the
			// Lobby with the tutorial at its finish point. The reeling value carries Reel's state
			// from one poll to the next.
			var tutorial = TutorialManager.Instance;
			var reeling = false;
			game.Until(() => {
				if (game.Scene == "Lobby" && !tutorial.IsCheckTutorial && tutorial.m_tutorialStates == TutorialManager.TutorialStates.TutorialFinishPoint) {
					return true;
				}
				// The overlay's next button takes priority over any game tap.
				if (tutorial.m_touchNext != null && tutorial.m_touchNext.activeInHierarchy) {
					game.Do("click TouchNext");
				} else if (game.Scene == "Game" && Root != null && Root.GetState() != null) {
					if (State == States.Idle && tutorial.m_tutorialStates == TutorialManager.TutorialStates.StartButtonClick) {
						game.Do("click Sprite(StartButton)");
					} else if ((State == States.CastingUserInput && tutorial.m_tutorialStates == TutorialManager.TutorialStates.FishingThrowTab) || State == States.Hook) {
						game.Do("tap OnTapPressEvent");
					} else if (State == States.Fight) {
						reeling = Reel(game, reeling);
					}
				}
				return false;
			}, 180f, "the end of the tutorial");
		}

		// ---- jobs ----

		[Fact]
		public void J16_ABrokenRodIsRepairedAndAnEmptyLineBoughtAgain_FromTheReadyScreen() {
			// The seed leaves 5,200 gold, a broken rod and an empty line. Starting shows the
			// broken-rod prompt and sends no cast.
			using (var game = Ready(p => {
				p.Gold = 5200;
				p.GetEquipped(ItemTypes.Rod).ItemCount = 0;
				p.GetEquipped(ItemTypes.FishLine).ItemCount = 0;
			})) {
				game.Do("click Sprite(StartButton)");
				game.Frames(0.5f);
				var prompt = game.Show();
				Assert.Equal("Panel(RePurchaseInfoPopup)(Clone)", Top(prompt));
				Assert.Contains("Label(Message01): Rod is broken.", prompt);
				Assert.Equal(0, game.Sent("fishing_throw"));
				game.Do("click Sprite(RePurchaseButton)");
				game.Frames(0.5f);
				var repair = game.Show();
				Assert.Equal("Panel(RePurchasePopup)(Clone)", Top(repair));
				// repair_price 50 a point, 100 points.
				Assert.Contains("Label(Value): 5,000", repair);
				game.Do("click Sprite(RepairButton)");
				game.Frames(0.5f);
				Assert.Equal("GameRootViewController", Top(game.Show()));
				Assert.Contains("Label(Message): " + TableManager.Instance.GetString("ingame_item_repair_01"), game.Show());
				Assert.Equal(100, Me(game).GetEquipped(ItemTypes.Rod).ItemCount);
				Assert.Equal(100, App.GetEquipTool("rod").Durability);
				Assert.Equal(200, App.Gold);

				game.Do("click Sprite(StartButton)");
				game.Frames(0.5f);
				Assert.Contains("Label(RePurchase): " + TableManager.Instance.GetString("ingame_ui_text_03"), game.Show());
				game.Do("click Sprite(RePurchaseButton)");
				game.Frames(0.5f);
				// The line's price is taken from the server tables, not written into the test.
				var offer = ItemBuyHandlers.Offer(game.Server.Tables, ItemTypes.FishLine, 1);
				Assert.Contains("Label(Value): " + Util.GetComma(offer.Price), game.Show());
				game.Do("click Sprite(BuyButton)");
				game.Frames(0.5f);
				Assert.Equal("GameRootViewController", Top(game.Show()));
				// The bought line holds 50 on both sides and leaves the player with no gold. With
				// the gear fixed, Start goes on to the cast.
				Assert.Equal(50, Me(game).GetEquipped(ItemTypes.FishLine).ItemCount);
				Assert.Equal(50, App.GetEquipItem("fish_line").ItemCount);
				Assert.Equal(0, Me(game).Gold);

				game.Do("click Sprite(StartButton)");
				Assert.Equal(States.CastingUserInput, State);
			}
		}

		[Fact]
		public void J17_AutoFishingCastsFightsAndKeepsByItself_RebuysAnEmptyLine_AndStopsWhenTheAutoCountRunsOut() {
			// The seed gives VIP 5, two auto casts, one unit of line and two time passes. The auto
			// settings turn on re-purchase and the water tank.
			using (var game = Ready(p => {
				p.VipLevel = 5;
				p.AutoCount = 2;
				p.GetEquipped(ItemTypes.FishLine).ItemCount = 1;
			}, 2)) {
				game.Do("click Sprite(AutoSetting)");
				game.Frames(0.2f);
				game.Do("click Sprite(RePurchaseOn)");
				game.Do("click Sprite(WaterTankPutOn)");
				game.Do("click Sprite(AutoSettingClose)");
				game.Frames(0.2f);

				game.Do("click Sprite(Auto)");
				game.Frames(1f);
				Assert.True(App.IsAutoPlay);
				// Auto-fishing must stop by itself and return to Idle within 150 s.
				game.Until(() => !App.IsAutoPlay && State == States.Idle, 150f, "the auto casts");

				// Two auto casts without any manual throw, each kept in the water tank and none
				// sold. One item_buy re-bought the line once it ran out. The auto count ends at 0.
				Assert.Equal(2, game.Sent("fishing_auto"));
				Assert.Equal(0, game.Sent("fishing_throw"));
				Assert.Equal(2, game.Sent("fishing_water_tank"));
				Assert.Equal(0, game.Sent("fishing_sell"));
				Assert.Equal(1, game.Sent("item_buy"));
				Assert.Equal(0, Me(game).AutoCount);
				// One time pass for the run.
				Assert.Equal(1, TimePasses(game));
				Assert.Contains("Label(AutoCount): 0", game.Show());
			}
		}

		[Fact]
		public void J18_ANewPlayerPlaysTheGuidedCatchWithoutACastPacket_AndGetsTheReward() {
			// A new player starts the tutorial from the lobby and plays it in Test mode. The
			// tutorial_reward packet goes out once and is marked rewarded.
			using (var game = new GameRun()) {
				game.ToLobby();
				Assert.Contains("Label(Info): " + TableManager.Instance.GetString("tutorial_text_01"), game.Show());
				game.Do("click Button(TutorialStart)");
				game.Until(() => game.Scene == "Game", 10f, "the Game scene");
				Assert.Equal(GameMode.Test, App.GameMode);
				PlayTutorial(game);
				game.Until(() => game.Sent("tutorial_reward") == 1 && Me(game).TutorialRewarded, 5f, "the reward");
				game.Frames(0.2f);

				Assert.Contains("Label(Message): " + TableManager.Instance.GetString("tutorial_finish_text"), game.Show());
				// No fishing_throw is sent. The tutorial step ends at 2, and the reward is a gift
				// of RewardCount time passes.
				Assert.Equal(0, game.Sent("fishing_throw"));
				Assert.Equal(2, Me(game).TutorialStep);
				var gift = Me(game).Gifts.Single(g => g.Title == "tutorial_finish_reward");
				Assert.Equal(AutoRules.TimePassIdx(game.Server.Tables), gift.ItemIdx);
				Assert.Equal(TutorialHandlers.RewardCount, gift.ItemCount);
			}
		}

		// ---- the rules and error paths these jobs rest on ----

		[Fact]
		public void ARepairShortOfGold_OffersTheGoldStore_AndSendsNothing() {
			// With 100 gold and a broken reel, the repair is refused on the client with the
			// not-enough-gold text, and OK leads to the gold store.
			using (var game = Ready(p => {
				p.Gold = 100;
				p.GetEquipped(ItemTypes.Reel).ItemCount = 0;
			})) {
				game.Do("click Sprite(Reel)");
				game.Frames(0.5f);
				game.Do("click Sprite(RePurchaseButton)");
				game.Frames(0.5f);
				game.Do("click Sprite(RepairButton)");
				game.Frames(0.2f);
				Assert.Contains(TableManager.Instance.GetString("system_message_emety", TableManager.Instance.GetString("name_item_currency_gold")), game.Show());
				game.Do("tap OnOkClick");
				game.Frames(0.5f);
				Assert.Equal("Panel(UIGoldStore)(Clone)", Top(game.Show()));
				// Nothing is sent and the reel stays at 0.
				Assert.Equal(0, game.Sent("tool_repair"));
				Assert.Equal(0, Me(game).GetEquipped(ItemTypes.Reel).ItemCount);
			}
		}

		[Fact]
		public void AutoNeedsAutoCastsAndATimePass_WithoutAPassTheTicketShopIsOffered() {
			// The first run has a pass but no auto casts and gets the auto-count message. The
			// second run has no pass, and OK leads to the shop. Auto never starts, and no
			// fishing_auto is sent.
			using (var game = Ready(p => p.AutoCount = 0, 1)) {
				game.Do("click Sprite(Auto)");
				game.Frames(0.5f);
				Assert.Contains(TableManager.Instance.GetString("system_message_emety", TableManager.Instance.GetString("lobby_vip_text_02")), game.Show());
				game.Do("tap OnOkClick");
				Assert.False(App.IsAutoPlay);
			}
			using (var game = Ready()) {
				game.Do("click Sprite(Auto)");
				game.Frames(0.5f);
				Assert.Contains(TableManager.Instance.GetString("system_message_emety", TableManager.Instance.GetString("name_item_ticket_timepas")), game.Show());
				game.Do("tap OnOkClick");
				game.Frames(0.5f);
				Assert.Equal("Panel(UIShop)(Clone)", Top(game.Show()));
				Assert.False(App.IsAutoPlay);
				Assert.Equal(0, game.Sent("fishing_auto"));
			}
		}

		[Fact]
		public void AnAutoCastTheServerRefuses_StopsAutoFishing_AndSpendsNoPassOrAutoCast() {
			// The server has no hooks left, charged just now, while the client thinks it has some.
			// So the server refuses the auto cast with NoHook.
			using (var game = Ready(p => {
				p.Hook = 0;
				p.HookChargedAt = DateTime.Now;
			}, 1)) {
				// The client still counts the hooks it was shown in the lobby.
				App.Hook = 30;
				game.Do("click Sprite(Auto)");
				game.Until(() => GameRun.Find<UIMessageBoxController>() != null, 30f, "the refusal");
				Assert.Contains(TableManager.Instance.GetString("server_error_" + FishingHandlers.NoHook), game.Show());
				game.Do("tap OnOkClick");
				game.Until(() => State == States.Idle, 10f, "the ready screen");
				game.Frames(1f);
				// After the refusal, auto is off and one fishing_auto was sent. The pass count of
				// 1 and the auto count of 10 show nothing was spent.
				Assert.False(App.IsAutoPlay);
				Assert.Equal(1, game.Sent("fishing_auto"));
				Assert.Equal(1, TimePasses(game));
				Assert.Equal(10, Me(game).AutoCount);
			}
		}

		[Fact]
		public void ASkippedTutorialIsOverOnTheServer_WithoutAReward_AndDoesNotComeBack() {
			// Skipping sets the server's step to 2, with no reward gift and no tutorial_reward
			// packet.
			using (var game = new GameRun()) {
				game.ToLobby();
				game.Do("click Button(TutorialSkip)");
				game.Frames(0.5f);
				Assert.Equal(2, Me(game).TutorialStep);
				Assert.DoesNotContain(Me(game).Gifts, g => g.Title == "tutorial_finish_reward");
				Assert.Equal(0, game.Sent("tutorial_reward"));

				// After a restart, the lobby no longer offers the tutorial, and the client's step
				// is 2.
				game.Restart();
				game.ToLobby();
				Assert.DoesNotContain("Button(TutorialStart)", game.Show());
				Assert.Equal(2, App.TutorialStep);
			}
		}
	}
}
