using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>The bag: browse, extend, equip, boosters, sell, enchant, evolve, repair, tickets.</summary>
	public class BagTests {
		// ---- helpers ----

		private static string OpenBag(GameRun game, string tab = null) {
			// Waits for both the bag controller and its BlankSlot label before going on, so a tab
			// click only lands on a bag that is already drawn. The wait is limited to 10 seconds.
			game.Do("click Sprite(InventoryButton)");
			game.Until(() => GameRun.Find<UIMyBagController>() != null && game.Show().Contains("Label(BlankSlot)"), 10f, "the bag");
			// With a tab, the result is the screen after clicking that tab; without one, it is the
			// screen as first opened.
			return tab != null ? Step(game, "click " + tab) : game.Show();
		}

		// ---- one test per job ----

		[Fact]
		public void J25_TheBagShowsEachCategoryAndIsExtendedForCash() {
			// A new player's default tab holds the +0 Willow Rod and shows 5 of 30 slots used. The
			// bait tab lists baits only. Extending the bag raises the size from 30 to 35 and takes
			// ExtendPrice from the cash.
			using (var game = Lobby()) {
				var bag = OpenBag(game);
				Assert.Contains("Label(ItemName): +0Willow Rod", bag);
				Assert.Contains("Label(BlankSlot): Bag(5 / 30)", bag);

				var baits = Step(game, "click Sprite(FishBait)");
				Assert.Contains("Label(ItemName): Earthworm", baits);
				Assert.DoesNotContain("Willow Rod", baits);

				// MyBagPlus only opens the confirm box; the server is not asked until OnOkClick.
				Step(game, "click Sprite(MyBagPlus)");
				var shown = Step(game, "tap OnOkClick");
				Assert.Equal(35, Me(game).BagSize);
				Assert.Equal(Rules.StartCash - BagHandlers.ExtendPrice, Me(game).Cash);
				// The client's cash must follow the server's, so both are checked against the same
				// amount.
				Assert.Equal(Rules.StartCash - BagHandlers.ExtendPrice, App.Cash);
				Assert.Contains("Label(BlankSlot): Bag(5 / 35)", shown);
			}
		}

		[Fact]
		public void J26_EquippingAnotherRodMakesItTheGamesRod() {
			// The seed adds a second rod with item index 12, the Reed Runner Rod, alongside the
			// equipped starter rod.
			using (var game = Lobby((s, p) => s.AddItem(p, ItemTypes.Rod, 12, 100, false))) {
				Assert.Contains("Reed Runner Rod", OpenBag(game));
				// The second item in the bag is the seeded rod.
				Step(game, "click Sprite(MyBagItem) 2");
				Step(game, "click Sprite(WearButton)");
				var detail = Step(game, "tap OnOkClick");

				Assert.Contains("Label(CheckItem): Equipped", detail);
				var rod = Me(game).GetEquipped(ItemTypes.Rod);
				Assert.Equal(12, rod.ItemIdx);
				// Exactly one equipped rod must remain, so equipping the new rod has to take the
				// old one off.
				Assert.Single(Me(game).Items, x => x.ItemType == ItemTypes.Rod && x.Equipped);
				// What the Game's ready screen (ReadyEquipController) reads.
				Assert.Equal(rod.UserItemIdx, App.GetEquipTool("rod").Idx);
				Assert.Equal(12, App.GetEquipTool("rod").ItemIdx);
			}
		}

		[Fact]
		public void J27_ABoosterIsEquippedIntoASlotAndReleased() {
			// The seed adds booster item 1, not equipped, and the test opens the Boost tab.
			using (var game = Lobby((s, p) => s.AddItem(p, ItemTypes.Boost, 1, 10, false))) {
				OpenBag(game, "Sprite(Boost)");
				Step(game, "click Sprite(MyBagItem) 1");
				Step(game, "click Sprite(BoostButton)");
				// After the confirm, the detail offers Release in place of the booster button.
				Assert.Contains("Label(Release): Release", Step(game, "tap OnOkClick"));
				Assert.Single(Me(game).EquippedBoosters());
				// Client booster slot 0 now holds item 1 and is marked in use.
				Assert.True(App.GetEquipBooster(0).IsUse);
				Assert.Equal(1, App.GetEquipBooster(0).ItemIdx);

				Step(game, "click Sprite(ReleaseButton)");
				// Releasing brings the Equip label back, empties the server's equipped boosters
				// and frees client slot 0.
				Assert.Contains("Label(Boost): Equip", Step(game, "tap OnOkClick"));
				Assert.Empty(Me(game).EquippedBoosters());
				Assert.False(App.GetEquipBooster(0).IsUse);
			}
		}

		[Fact]
		public void J28_ABaitIsSoldForItsTablePrice() {
			// The seed adds bait item 2, the River Shrimp. The sell box shows a price of 2 gold,
			// and confirming adds exactly those 2 gold on the server and the client.
			using (var game = Lobby((s, p) => s.AddItem(p, ItemTypes.FishBait, 2, 20, false))) {
				Assert.Contains("River Shrimp", OpenBag(game, "Sprite(FishBait)"));
				Step(game, "click Sprite(MyBagItem) 2");
				Assert.Contains("Label(GoldCount): 2", Step(game, "click Sprite(SellButton)"));
				var bag = Step(game, "tap OnOkClick");

				Assert.Equal(Rules.StartGold + 2, Me(game).Gold);
				// The sold bait must be gone from the items, not just have a lower count.
				Assert.DoesNotContain(Me(game).Items, x => x.ItemType == ItemTypes.FishBait && x.ItemIdx == 2);
				Assert.Equal(Rules.StartGold + 2, App.Gold);
				// After the sale the bag stays on top and no longer lists the shrimp.
				Assert.Equal("Panel(UIMyBag)(Clone)", Top(bag));
				Assert.DoesNotContain("River Shrimp", bag);
			}
		}

		[Fact]
		public void J29_AGoldEnchantMovesTheRodToTheNextEnchantRow() {
			// The starter rod's gold enchant costs 500. On success the rod moves from index 1 to
			// index 2 with a count of 110, and both gold totals drop by 500.
			using (var game = Lobby()) {
				OpenBag(game);
				Step(game, "click Sprite(MyBagItem) 1");
				Assert.Contains("Label(Count): 500", Step(game, "click Sprite(StrengthenButton)"));
				// The result is a toast: read it as soon as the answer is in.
				var shown = Step(game, "tap OnNormalOKClick", 0f);

				var rod = Me(game).GetEquipped(ItemTypes.Rod);
				Assert.Equal(2, rod.ItemIdx);
				Assert.Equal(110, rod.ItemCount);
				Assert.Equal(Rules.StartGold - 500, Me(game).Gold);
				Assert.Equal(Rules.StartGold - 500, App.Gold);
				Assert.Equal(2, App.GetEquipTool("rod").ItemIdx);
				// The renamed rod and the success text come from the toast read with no extra
				// wait.
				Assert.Contains("Label(ItemName): +1 Willow Rod", shown);
				Assert.Contains("Enchant succeeded!", shown);
			}
		}

		[Fact]
		public void J30_MaterialsAndTheStoneEvolveTheRodAndAMaterialLeadsToItsFishingSpot() {
			// The materials are a new player's starter stock.
			using (var game = Lobby((s, p) => s.AddItem(p, ItemTypes.Ticket, 14, 1, false))) {
				// The evolve screen asks for 3 of Creek Shell and shows the count in white. After
				// confirming, the rod becomes item 12, material 51 falls to 0 and the seeded
				// ticket 14 is used up.
				OpenBag(game);
				Step(game, "click Sprite(MyBagItem) 1");
				var evolution = Step(game, "click Sprite(EvolutionButton)");
				Assert.Contains("Label(Name): Creek Shell", evolution);
				Assert.Contains("Label(Count): [FFFFFFFF]3 / 3", evolution);

				// Unlike Step, the confirm tap reads nothing back; the test runs 3.5 seconds of
				// frames before it checks the result.
				game.Do("tap OnEvolutonOKClick");
				game.Frames(3.5f);
				var rod = Me(game).GetEquipped(ItemTypes.Rod);
				Assert.Equal(12, rod.ItemIdx);
				Assert.Equal(0, Me(game).Materials[51]);
				Assert.Equal(0, BagHandlers.CountItems(Me(game), ItemTypes.Ticket, 14));
				Assert.Equal(12, App.GetEquipTool("rod").ItemIdx);
				Assert.Contains("Label(Name): +0 Reed Runner Rod", game.Show());

				// From the material bag, the first material lists Willow Creek as a place to find
				// it, and GO opens that spot's entry panel.
				Step(game, "tap OnMaterialBagClick");
				var links = Step(game, "click Item(Material)(Clone) 1");
				Assert.Contains("Label(WorldMap): Willow Creek", links);
				var spot = Step(game, "click Sprite(GoButton) 1");
				Assert.Equal("Panel(UIFishingHoleEnter)(Clone)", Top(spot));
				Assert.Contains("Label(FishingHoleName): Willow Creek", spot);
			}
		}

		[Fact]
		public void J31_RepairingAWornReelRestoresTheTablesDurabilityForGold() {
			// The seed wears the equipped reel down to 40. The repair box shows 40 / 100 and a
			// price of 3,000 gold.
			using (var game = Lobby((s, p) => p.GetEquipped(ItemTypes.Reel).ItemCount = 40)) {
				OpenBag(game, "Sprite(Reel)");
				Step(game, "click Sprite(MyBagItem) 1");
				var popup = Step(game, "click Sprite(RepairButton)");
				Assert.Contains("Label(Count): 40 / 100", popup);
				Assert.Contains("Label(Value): 3,000", popup);
				var detail = Step(game, "tap OnItemReRepairClick");

				// The repair brings durability back to 100 and takes 3,000 gold; the client's tool
				// durability and the detail label must agree.
				Assert.Equal(100, Me(game).GetEquipped(ItemTypes.Reel).ItemCount);
				Assert.Equal(Rules.StartGold - 3000, Me(game).Gold);
				Assert.Equal(Rules.StartGold - 3000, App.Gold);
				Assert.Equal(100, App.GetEquipTool("reel").Durability);
				Assert.Contains("Label(Durability): Durability : 100/100", detail);
			}
		}

		[Fact]
		public void J32_AnExpTicketRaisesTheLevelABonusMaterialTicketGivesItsMaterialAndAKeyOpensTheTreasureBox() {
			// Materials are cleared first, so the material later gained can only come from a
			// ticket. Three tickets are seeded: items 8 and 6 once each, item 9 twice.
			using (var game = Lobby((s, p) => {
				p.Materials.Clear();
				s.AddItem(p, ItemTypes.Ticket, 8, 1, false);
				s.AddItem(p, ItemTypes.Ticket, 9, 2, false);
				s.AddItem(p, ItemTypes.Ticket, 6, 1, false);
			})) {
				OpenBag(game, "Sprite(Ticket)");
				Step(game, "click Sprite(MyBagItem) 1");
				Step(game, "click Sprite(UseExpButton)");
				var bag = Step(game, "tap OnOkClick");
				// Using the first ticket brings the player to level 4, on the server, the client
				// and the bag's label.
				Assert.Equal(4, Me(game).Level);
				Assert.Equal(4, App.Level);
				Assert.Contains("Label(Level): Lv.4", bag);
				// The level-up must also leave at least one gift.
				Assert.NotEmpty(Me(game).Gifts);

				// The first slot is clicked again, and the tests expect it to hold the bonus
				// material ticket now.
				Step(game, "click Sprite(MyBagItem) 1");
				Step(game, "click Sprite(UseMaterialButton)");
				var detail = Step(game, "tap OnOkClick", 0f);
				// Materials started empty, so the count of 1 comes from this ticket alone.
				Assert.Equal(1, Me(game).Materials[51]);
				Assert.Contains("You got Creek Shell x1!", detail);
				Assert.Contains("Label(ItemCount): Owned : 1", detail);

				Step(game, "tap OnMyBagCloseDetailClick");
				// After the detail is closed, the second slot's treasure button leads to the
				// treasure box panel.
				Step(game, "click Sprite(MyBagItem) 2");
				Step(game, "click Sprite(TreasureButton)");
				Assert.Equal("Panel(UITreasureBox)(Clone)", Top(Step(game, "tap OnOkClick")));
			}
		}

		// ---- rules and error paths ----

		[Fact]
		public void ABagAtItsLargestIsNotExtended() {
			// The seed starts the bag at MaxBagSize, so an extend request must be refused.
			using (var game = Lobby((s, p) => p.BagSize = BagHandlers.MaxBagSize)) {
				OpenBag(game);
				Step(game, "click Sprite(MyBagPlus)");
				// The box shows until the bag's reload (asked for when the confirm box closed) redraws the tab.
				game.Do("tap OnOkClick");
				// Waits up to 3 seconds for the refusal text, then checks that neither the bag
				// size nor the cash changed.
				game.Until(() => game.Show().Contains("Your bag is already at its largest size."), 3f, "the 2088 box");
				Assert.Equal(BagHandlers.MaxBagSize, Me(game).BagSize);
				Assert.Equal(Rules.StartCash, Me(game).Cash);
			}
		}

		[Fact]
		public void AFailedEnchantKeepsTheRodAndShowsTheFailEffectAndAMissingTicketLeadsToTheShop() {
			// HighRoll makes the enchant fail, and the rod starts at index 2, where a gold enchant
			// costs 1,000.
			using (var game = Lobby((s, p) => {
				s.Random = new HighRoll();
				p.GetEquipped(ItemTypes.Rod).ItemIdx = 2;
			})) {
				OpenBag(game);
				Step(game, "click Sprite(MyBagItem) 1");
				Step(game, "click Sprite(StrengthenButton)");
				var shown = Step(game, "tap OnNormalOKClick", 0f);

				// A failed enchant keeps the rod's index but still takes the 1,000 gold.
				Assert.Equal(2, Me(game).GetEquipped(ItemTypes.Rod).ItemIdx);
				Assert.Equal(Rules.StartGold - 1000, Me(game).Gold);
				Assert.Contains("Enchant failed.", shown);
				// The fail effect is found among all live objects by its clone name.
				Assert.Contains(EngineHost.AllObjects, x => x.name == "m_enchantItemFailEffect(Clone)");

				// With no Pro Enchant Ticket, the pro enchant is refused with a box whose OK opens
				// the shop on that ticket.
				Assert.Contains("Not enough Pro Enchant Ticket.", Step(game, "tap OnProOKClick"));
				var shop = Step(game, "tap OnOkClick");
				Assert.Equal("Panel(UIShop)(Clone)", Top(shop));
				Assert.Contains("Label(ItemName): Pro Enchant Ticket", shop);
			}
		}

		[Fact]
		public void AGoldEnchantToTheTopRowClosesTheEnchantAndStillTakesItsGold() {
			// LowRoll makes the enchant succeed. The rod starts at index 10, where the price shown
			// is 5,000.
			using (var game = Lobby((s, p) => {
				s.Random = new LowRoll();
				p.GetEquipped(ItemTypes.Rod).ItemIdx = 10;
			})) {
				OpenBag(game);
				Step(game, "click Sprite(MyBagItem) 1");
				Assert.Contains("Label(Count): 5,000", Step(game, "click Sprite(StrengthenButton)"));
				Step(game, "tap OnNormalOKClick");

				// The rod reaches 11, the client's gold ends at 0, and the enchant controller is
				// gone.
				Assert.Equal(11, Me(game).GetEquipped(ItemTypes.Rod).ItemIdx);
				Assert.Equal(0, App.Gold);
				Assert.Null(GameRun.Find<UIMyBagEnchantController>());
			}
		}

		/// <summary>Server dice that always roll the lowest: every chance succeeds.</summary>
		private sealed class LowRoll : System.Random {
			/// <summary>
			/// Only Next(int) is overridden; code that calls any other Random overload still gets
			/// ordinary random values.
			/// </summary>
			public override int Next(int maxValue) {
				return 0;
			}
		}

		[Fact]
		public void EvolvingWithoutTheMaterialsIsRefused() {
			// With materials cleared, the evolve screen shows 0 / 3 in the red colour code.
			// Confirming gives the not-enough-materials text, and the rod stays at index 1.
			using (var game = Lobby((s, p) => p.Materials.Clear())) {
				OpenBag(game);
				Step(game, "click Sprite(MyBagItem) 1");
				Assert.Contains("[FF5F5FFF]0 / 3", Step(game, "click Sprite(EvolutionButton)"));
				Assert.Contains("You do not have enough materials to evolve this item.", Step(game, "tap OnEvolutonOKClick"));
				Assert.Equal(1, Me(game).GetEquipped(ItemTypes.Rod).ItemIdx);
			}
		}
	}
}
