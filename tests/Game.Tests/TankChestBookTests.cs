/*
 * Tests aquariums, fish growth and sale, treasure chests and the fish book. Server state is seeded
 * directly (Keep stores a caught fish, Catch records catches), and the screens are then driven by
 * commands. Keep works from the server clock, so moving that clock or a fish's GrownAt decides
 * whether the fish counts as grown. Row and Badges read values and badge lines out of the text
 * that Show returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>Aquariums, the fish kept in them, treasure chests and the fish book.</summary>
	public class TankChestBookTests {
		// ---- helpers ----

		/// <summary>Keeps a caught fish as fishing_water_tank does; grownAgo puts its growth that far in the past.</summary>
		private static UserFish Keep(GameRun game, GameState s, GameServerStandIn.Player p, long fishGradeIdx, TimeSpan grownAgo = default(TimeSpan)) {
			// The fish is kept at the server clock's current time.
			var now = game.Server.Clock();
			var fish = Rules.KeepFish(s, game.Server.Tables, p, fishGradeIdx, 1300, 1, now);
			if (grownAgo > TimeSpan.Zero) {
				// GrownAt is when growth ends (J35 finds it in the future while growing), so a
				// past value makes the fish already grown.
				fish.GrownAt = now - grownAgo;
			}
			return fish;
		}

		private static string OpenTanks(GameRun game) {
			game.Do("click Sprite(WaterTankButton)");
			// Settle waits until the aquarium list's server answer has arrived before the screen
			// is checked.
			Settle(game);
			game.Until(() => game.Show().Contains("Label(FishMaxCount)"), 10f, "the aquariums");
			return game.Show();
		}

		private static string EnterTank(GameRun game) {
			OpenTanks(game);
			return Step(game, "click Sprite(EnterButton) 1");
		}

		// ---- one test per job ----

		[Fact]
		public void J33_AnAquariumIsBoughtExtendedAndMadeTheMainOne() {
			using (var game = Lobby()) {
				var tanks = OpenTanks(game);
				Assert.Contains("Label(Name): Starter Tank", tanks);
				Assert.Contains("Label(PayValue): 3,000", tanks);

				// Buying the second tank costs 3,000 gold, leaving 5,000 − 3,000 = 2,000.
				Assert.Contains("Gold 3000", Step(game, "click Item(WaterTankClose)(Clone) 1"));
				tanks = Step(game, "tap OnOkClick");
				Assert.Contains("Label(Name): Garden Pond Tank", tanks);
				Assert.Contains("Label(Gold): 2,000", tanks);

				// Extending tank 2 costs 1,000 gold, as the gold total checked below shows.
				Step(game, "click Sprite(AddSlotButton) 2");
				Assert.Contains("Label(FishMaxCount): /13", Step(game, "tap OnOkClick"));
				Step(game, "click Sprite(MainCheckButton) 2");
				Step(game, "tap OnOkClick");

				var me = Me(game);
				// 5,000 − 3,000 for the tank − 1,000 for the extension leaves 1,000.
				Assert.Equal(Rules.StartGold - 3000 - 1000, me.Gold);
				Assert.Equal(Rules.StartGold - 3000 - 1000, App.Gold);
				Assert.Equal(new[] { false, true }, me.Aquariums.Select(x => x.IsMain));
				// Space counts both tanks: 5 in the first plus 13 in the extended second.
				Assert.Equal(5 + 13, App.AquariumSpace);
				// New catches go to the main aquarium.
				var kept = game.Server.WithState(s => Keep(game, s, me, 10001));
				Assert.Equal(me.Aquariums[1].Idx, kept.UserAquariumIdx);
			}
		}

		[Fact]
		public void J34_AKeptFishGrowsAndIsSoldAloneOrWithTheGrownOnes() {
			using (var game = Lobby()) {
				game.Server.WithState(s => {
					var me = s.Players.Values.Single();
					Keep(game, s, me, 10001);
					// This fish finished growing a minute ago, so it is listed first with no time
					// left.
					Keep(game, s, me, 10002, TimeSpan.FromMinutes(1));
					return 0;
				});
				var shown = EnterTank(game);
				// The grown fish first (no time left), then the growing one: 40 minutes of TB_FISH_GRADE 10001.
				Assert.Equal("00:00:00", Row(shown, "Label(Time)", 1));
				var time = Row(shown, "Label(Time)", 2);
				Assert.StartsWith("0:39:", time);
				game.Frames(3f);
				// An ordinal compare works because both values have the same h:mm:ss width; after
				// three seconds the later string sorts lower.
				Assert.True(string.CompareOrdinal(Row(game.Show(), "Label(Time)", 2), time) < 0, "the growth timer counts down");

				// The growing fish sells for its gold (15), the grown ones for their max reward (60).
				Assert.Contains("Label(GoldCount): 15", Step(game, "click Sprite(SellFish) 2"));
				Step(game, "tap OnOkClick");
				Assert.Single(Me(game).Fishes);
				Assert.Equal(Rules.StartGold + 15, Me(game).Gold);

				Step(game, "click Sprite(SellMaxButton)");
				shown = Step(game, "tap OnOkClick");
				Assert.Empty(Me(game).Fishes);
				// 5,000 + 15 + 60 = 5,075, the total the Gold label shows.
				Assert.Equal(Rules.StartGold + 15 + 60, Me(game).Gold);
				Assert.Contains("Label(Gold): 5,075", shown);
				// No Time label is left once every fish has been sold.
				Assert.DoesNotContain("Label(Time)", shown);
			}
		}

		[Fact]
		public void J35_AGrowthTicketIsBoughtAndMakesTheFishGrowFaster() {
			using (var game = Lobby()) {
				var fish = game.Server.WithState(s => Keep(game, s, s.Players.Values.Single(), 10001));
				EnterTank(game);
				var boost = Step(game, "click Sprite(GrowupFish) 1");
				Assert.Equal("Panel(UIWaterTankBoost)(Clone)", Top(boost));
				Assert.Equal("2", Row(boost, "Label(Price)", 1));

				Step(game, "click Sprite(Purchase) 1");
				boost = Step(game, "tap OnOkClick");
				// The ticket costs 2 cash: 50 − 2 = 48.
				Assert.Equal(Rules.StartCash - 2, Me(game).Cash);
				Assert.Contains("Label(Count): 1pcs owned", boost);

				Step(game, "click Sprite(Use) 1");
				var tank = Step(game, "tap OnOkClick", 2f);
				Assert.Equal("Panel(UIWaterTankEnter)(Clone)", Top(tank));
				Assert.Contains("Label(UseItem): 10x faster growth", tank);
				Assert.Equal(10, fish.Speed);
				// 40 minutes of growth at 10× speed is 240 seconds; the range 230 to 241 allows
				// for time passing since the ticket was used.
				Assert.InRange((fish.GrownAt - game.Server.Clock()).TotalSeconds, 230, 241);
				Assert.DoesNotContain(Me(game).Items, x => x.ItemType == ItemTypes.Ticket);
				// The time left still reads as growth left, counting down ten times as fast.
				Assert.StartsWith("0:39:", Row(tank, "Label(Time)", 1));
			}
		}

		[Fact]
		public void J36_ChestsAreOpenedOneAndNineAtATimeAndTheirContentsMailed() {
			// The seed puts ten tickets of idx 6 in the bag, and the chest screen counts them as
			// normal keys.
			using (var game = Lobby((s, p) => s.AddItem(p, ItemTypes.Ticket, 6, 10, false))) {
				game.Do("click Sprite(TresureBoxButton)");
				Settle(game);
				game.Until(() => game.Show().Contains("Label(NormalKeyCount): x 10"), 10f, "the chests");

				game.Do("click Sprite(NormalButton)");
				Settle(game);
				game.Until(() => game.Show().Contains("Label(Message): You got "), 10f, "the chest's reward");
				var shown = game.Show();
				// Opening one chest spends one key, and its reward is mailed.
				Assert.Contains("Label(NormalKeyCount): x 9", shown);
				Assert.Single(Me(game).Gifts, x => x.Title == "normal_treasure_chest_reward");

				game.Do("click Sprite(ContinuousNormalButton)");
				Settle(game);
				// Nine result rows show that the batch opened nine chests.
				game.Until(() => game.Show().Split('\n').Count(x => x.Contains("Label(ItemCount): x ")) == 9, 10f, "the nine results");
				Assert.Equal("Panel(UITreasureInfoPopup)(Clone)", Top(game.Show()));
				// 1 + 9 = 10 chest gifts, and 10 − 1 − 9 leaves no key.
				Assert.Equal(10, Me(game).Gifts.Count(x => x.Title == "normal_treasure_chest_reward"));
				Assert.Equal(0, BagHandlers.CountItems(Me(game), ItemTypes.Ticket, 6));

				// No luxury key: the shop's ticket tab is offered.
				Step(game, "click Sprite(CloseButton)");
				// With no luxury key, OK on the prompt opens the shop's key offer.
				Step(game, "click Sprite(LuxuryButton)");
				shown = Step(game, "tap OnOkClick", 2f);
				Assert.Equal("Panel(UIShop)(Clone)", Top(shown));
				Assert.Contains("Label(ItemName): Luxury Treasure Key  1pcs", shown);
			}
		}

		[Fact]
		public void J37_AFishBookRewardIsClaimedOnceItsFishAreCaught() {
			using (var game = Lobby()) {
				// Fish 1, 2 and 3 are recorded as caught at grade 2.
				Catch(game, 2, 1, 2, 3);
				game.Do("click Sprite(FishDocumentButton)");
				Settle(game);
				game.Until(() => game.Show().Contains("Label(FishCatchCount)"), 10f, "the fish book");
				var book = game.Show();
				Assert.Equal("Willow Creek", Row(book, "Label(MapName)", 1));
				Assert.Equal("3", Row(book, "Label(FishCatchCount)", 1));
				// Three of the first map's five fish are caught.
				Assert.Equal("/5", Row(book, "Label(FishCount)", 1));

				var rewards = Step(game, "click Sprite(FishBookInfoButton) 1");
				Assert.Equal("Panel(UIFishBookReward)(Clone)", Top(rewards));
				Assert.Equal("x 200", Row(rewards, "Label(Reward)", 1));
				// The second collection's fish are not caught: its button does nothing.
				Step(game, "click Sprite(RewardButton) 2");
				Assert.Empty(BookGifts(game));

				// Two claims in a row pay 200 and then 400, the two tiers the grade-2 catches
				// reach.
				Step(game, "click Sprite(RewardButton) 1");
				rewards = Step(game, "click Sprite(RewardButton) 1");
				Assert.Equal(new[] { 200L, 400L }, BookGifts(game).Select(x => x.ItemCount));
				Assert.All(BookGifts(game), x => Assert.Equal("fish_book_reward|1", x.Title));
				// Grade 3 waits for the fish to be caught at grade 3.
				Assert.Equal("x 10", Row(rewards, "Label(Reward)", 1));
				Step(game, "click Sprite(RewardButton) 1");
				Assert.Equal(2, BookGifts(game).Count);
				// The first collection's record holds 2 claimed tiers.
				Assert.Equal(2, Me(game).FishBookRewards[1]);
			}
		}

		// ---- rules and error paths ----

		[Fact]
		public void AnAquariumTooDearOrAtItsLargestIsNeitherBoughtNorExtended() {
			using (var game = Lobby((s, p) => {
				// Gold of 1,000 is less than the 3,000 a tank costs, and scale 15 is past the
				// point where expansion is refused.
				p.Gold = 1000;
				p.Aquariums[0].Scale = 15;
			})) {
				OpenTanks(game);
				Assert.Contains("cannot be expanded any further", Step(game, "click Sprite(AddSlotButton) 1"));
				Step(game, "tap OnOkClick");
				Assert.Contains("Not enough Gold", Step(game, "click Item(WaterTankClose)(Clone) 1"));
				// OK on the gold shortage opens the gold store.
				Assert.Equal("Panel(UIGoldStore)(Clone)", Top(Step(game, "tap OnOkClick")));
				Assert.Single(Me(game).Aquariums);
				Assert.Equal(15, Me(game).Aquariums[0].Scale);
				// Neither refusal touched the server: one tank, scale 15 and gold 1,000 remain.
				Assert.Equal(1000, Me(game).Gold);
			}
		}

		[Fact]
		public void AGrownFishMarksItsAquariumInTheListAndTheLobby() {
			using (var game = Lobby()) {
				game.Server.WithState(s => Keep(game, s, s.Players.Values.Single(), 10001));
				Assert.DoesNotContain("badges: Item(WaterTankOpen)(Clone)", OpenTanks(game));
				// 41 minutes passes the fish's 40-minute growth; replacing the clock makes the
				// server treat the fish as grown.
				var later = game.Server.Clock().AddMinutes(41);
				game.Server.Clock = () => later;
				// Going back makes the Lobby ask the server again, and the answer now carries the
				// badge.
				Step(game, "click Sprite(LobbyBackButton)");
				Assert.Contains("Sprite(WaterTankButton)", Badges(game.Show()));
				Assert.Contains("Item(WaterTankOpen)(Clone)", Badges(OpenTanks(game)));
			}
		}

		[Fact]
		public void NineChestsNeedNineKeys() {
			// Eight keys are one short of the nine a batch opening needs.
			using (var game = Lobby((s, p) => s.AddItem(p, ItemTypes.Ticket, 6, 8, false))) {
				game.Do("click Sprite(TresureBoxButton)");
				Settle(game);
				game.Until(() => game.Show().Contains("Label(NormalKeyCount): x 8"), 10f, "the chests");
				Assert.Contains("Not enough Treasure Key", Step(game, "click Sprite(ContinuousNormalButton)"));
				Assert.Contains("Label(NormalKeyCount): x 8", Step(game, "tap OnCancelClick"));
				Assert.Equal(8, BagHandlers.CountItems(Me(game), ItemTypes.Ticket, 6));
				// The refused batch mailed nothing and used up no key.
				Assert.DoesNotContain(Me(game).Gifts, x => x.Title == "normal_treasure_chest_reward");
			}
		}

		[Fact]
		public void AFirstCatchMarksItsMapNewUntilItsPageIsSeen() {
			using (var game = Lobby()) {
				Catch(game, 1, 6);
				// The lobby learns of it when it asks the server again.
				OpenTanks(game);
				Assert.Contains("Sprite(FishDocumentButton)", Badges(Step(game, "click Sprite(LobbyBackButton)")));
				game.Do("click Sprite(FishDocumentButton)");
				Settle(game);
				game.Until(() => game.Show().Contains("Label(FishCatchCount)"), 10f, "the fish book");
				var book = game.Show();
				Assert.Equal("Lily Pond", Row(book, "Label(MapName)", 1));
				Assert.Contains("Item(FishBook)(Clone)", Badges(book));

				// Viewing the map's page and returning to the Lobby clears the book's badge.
				Step(game, "click Sprite(FishBookInfoButton) 1");
				Step(game, "click Sprite(LobbyBackButton)");
				Step(game, "click Sprite(LobbyBackButton)");
				Assert.DoesNotContain("Sprite(FishDocumentButton)", Badges(game.Show()));
			}
		}

		/// <summary>
		/// Records each fish idx as caught at the given grade directly on the server's only player.
		/// </summary>
		private static void Catch(GameRun game, long grade, params long[] fishIdxs) {
			game.Server.WithState(s => {
				foreach (var fishIdx in fishIdxs) {
					Rules.RecordCatch(game.Server.Tables, s.Players.Values.Single(), fishIdx, grade);
				}
				return 0;
			});
		}

		private static List<Gift> BookGifts(GameRun game) {
			return Me(game).Gifts.FindAll(x => x.Title.StartsWith("fish_book_reward"));
		}

		/// <summary>The objects a show lists as carrying a badge (an active Sprite(New)).</summary>
		private static string Badges(string shown) {
			// Every badge line of a show is joined into one string for Contains checks.
			return string.Join(", ", shown.Split('\n').Where(x => x.Trim().StartsWith("badges: ")));
		}

		private static string Row(string shown, string label, int n) {
			// n is 1-based and counts only rows with that label; the text after "label: " is
			// returned, and ElementAt throws when there are fewer than n rows.
			return shown.Split('\n').Where(x => x.Trim().StartsWith(label + ": ")).Select(x => x.Trim().Substring(label.Length + 2)).ElementAt(n - 1);
		}
	}
}
