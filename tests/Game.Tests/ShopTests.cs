/*
 * Tests the item shop, the hook, gold and cash stores, the packages and in-app payment by clicking
 * through a new user's Lobby on a fixed weekday. Each check compares three things: the screen
 * text, the server's record of the player through Me, and the client's App values. That way, a
 * change that appears on only one side fails. OpenShop and Buy wrap the usual click sequences.
 * Payments end unpaid unless a test turns on GoogleIAB.TestApprovePurchases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Xunit;
using static Game.Tests.Steps;

namespace Game.Tests {
	/// <summary>The shop, the hook, gold and cash stores, the packages and in-app payment.</summary>
	public class ShopTests {
		// A Wednesday: no weekend sale on the packs.
		private static readonly DateTime Weekday = new DateTime(2026, 12, 16, 12, 0, 0);

		// ---- helpers ----

		/// <summary>A new user in the Lobby on a weekday.</summary>
		private static GameRun Lobby(Action<GameState, GameServerStandIn.Player> seed = null) {
			// The optional seed is handed on with the fixed weekday, so a test can set the
			// player's server state before it starts.
			return Steps.Lobby(seed, Weekday);
		}

		private static string OpenShop(GameRun game, string tab = null) {
			Step(game, "click Sprite(ShopButton)");
			// With a tab given, the returned text is the screen after clicking that tab; otherwise
			// it is the shop as first opened.
			return tab != null ? Step(game, "click " + tab) : game.Show();
		}

		/// <summary>Opens the n-th offer of the shop's tab and confirms its purchase.</summary>
		private static string Buy(GameRun game, int n) {
			// n picks an offer by its position in the tab; the text returned is the screen after
			// the purchase is confirmed.
			Step(game, "click Sprite(ShopTool) " + n);
			Step(game, "click Sprite(PurchaseButton)");
			return Step(game, "click Sprite(OkBlueButton)");
		}

		// ---- one test per job ----

		[Fact]
		public void J21_ARodAndABaitBoughtWithGoldAreInTheBagAndTheGoldGoesDown() {
			using (var game = Lobby()) {
				Assert.Contains("Label(ItemName): +0Reed Runner Rod  1pcs", OpenShop(game));
				// The rod costs 4,000, so StartGold 5,000 leaves the 1,000 shown; the bait's 200
				// then leaves 800.
				Assert.Contains("Label(Gold): 1,000", Buy(game, 2));
				Step(game, "click Sprite(CloseButton)");
				Assert.Contains("Label(ItemName): River Shrimp  50pcs", Step(game, "click Sprite(FishBait)"));
				Assert.Contains("Label(Gold): 800", Buy(game, 2));

				var me = Me(game);
				Assert.Equal(Rules.StartGold - 4000 - 200, me.Gold);
				// The bought rod goes to the bag unequipped, next to the equipped starting gear.
				Assert.Single(me.Items, x => x.ItemType == ItemTypes.Rod && x.ItemIdx == 12 && x.ItemCount == 150 && !x.Equipped);
				Assert.Single(me.Items, x => x.ItemType == ItemTypes.FishBait && x.ItemIdx == 2 && x.ItemCount == 50);
				Assert.Equal(800, App.Gold);
				Assert.Equal(7, App.UserItemCount);
			}
		}

		[Fact]
		public void J22_HooksAreBoughtWithGoldAndWonByWatchingAnAd() {
			using (var game = Lobby()) {
				var store = Step(game, "click Sprite(HookPlus)");
				Assert.Contains("Label(GetBuy): 5 pcs", store);
				Assert.Contains("Label(Reward): 1 ~ 5 pcs", store);
				Step(game, "click Sprite(Pack07)");
				// Buying 5 hooks takes the count past the usual maximum, to 35 out of 30.
				Assert.Contains("Label(Hook): 35 / 30", Step(game, "tap OnOkClick"));
				Assert.Equal(Rules.StartGold - 1000, Me(game).Gold);

				game.Do("click Sprite(AdsButton)");
				game.Until(() => Me(game).AdsHookCount == 1, 10f, "the hook ad's reward");
				game.Frames(1f);
				// The ad's reward is 1 to 5 hooks, so 35 becomes 36 to 40, and the client's count
				// matches the server's.
				Assert.InRange(Me(game).Hook, 36, 40);
				Assert.Equal(Me(game).Hook, App.Hook);
			}
		}

		[Fact]
		public void J23_AGoldPackEndsUnpaidAndAnAdGivesGold() {
			using (var game = Lobby()) {
				var store = Step(game, "click Sprite(GoldPlus)");
				Assert.Contains("Label(GetBuy): gold_pack_06", store);
				Assert.Contains("Label(GetPlus): + 400,000 Gold", store);
				Step(game, "click Sprite(Pack01)");
				Assert.Contains("Purchase not paid", game.Log);
				Assert.Equal(Rules.StartGold, Me(game).Gold);
				// An unpaid pack leaves no paid order and no gold change.
				Assert.Empty(Me(game).PaidOrders);

				game.Do("click Sprite(AdsButton)");
				game.Until(() => Me(game).AdsGoldCount == 1, 10f, "the gold ad's reward");
				game.Frames(1f);
				// The gold ad's reward lies between 100 and 1,000, and the client's value matches
				// the server's.
				Assert.InRange(Me(game).Gold, Rules.StartGold + 100, Rules.StartGold + 1000);
				Assert.Equal(Me(game).Gold, App.Gold);
			}
		}

		[Fact]
		public void J24_ACashPackEndsUnpaid() {
			using (var game = Lobby()) {
				Assert.Contains("Label(GetBuy): cash_pack_06", Step(game, "tap OnCashPlusClick"));
				var store = Step(game, "click Sprite(Pack01)");
				Assert.Contains("Purchase not paid: the user cancelled (billing stand-in) for cash_pack_06", game.Log);
				// The pack ends before any inapp_payment request reaches the server, and the cash
				// store stays on top.
				Assert.Equal(0, game.Sent("inapp_payment"));
				Assert.Equal("Panel(UICashStore)(Clone)", Top(store));
				Assert.Equal(Rules.StartCash, Me(game).Cash);
				Assert.Equal(Rules.StartCash, App.Cash);
			}
		}

		[Fact]
		public void J7_TheStartPackageShowsItsContentsAndItsPurchaseEndsUnpaid() {
			using (var game = Lobby()) {
				var popup = Step(game, "click Sprite(StartPackage)");
				Assert.Contains("Label(ToolName): +0Reed Runner Rod", popup);
				Assert.Contains("Label(ItemValue): 300", popup);
				Assert.Contains("Label(ItemName): Cash", popup);
				Step(game, "click Sprite(BuyButton)");
				Assert.Contains("Purchase not paid: the user cancelled (billing stand-in) for start_package", game.Log);
				// The package popup stays open after the unpaid purchase, and nothing is recorded
				// or mailed.
				Assert.Equal("Panel(UIStartPackage)(Clone)", Top(game.Show()));
				Assert.Empty(Me(game).Packages);
				Assert.DoesNotContain(Me(game).Gifts, x => x.Title.StartsWith("in_app_package_item"));
			}
		}

		[Fact]
		public void J8_AnEventPackageShowsItsContentsAndCountdownAndItsPurchaseEndsUnpaid() {
			using (var game = Lobby()) {
				var popup = Step(game, "click Sprite(EventPackage) 1");
				Assert.Contains("Label(Title): Angler's Weekend Pack", popup);
				Assert.Contains("Label(ItemName): Gold Booster +20%", popup);
				Assert.Contains("Label(PackageInfo02): 6d", popup);
				Step(game, "click Sprite(BuyButton)");
				Assert.Contains("Purchase not paid: the user cancelled (billing stand-in) for event_package_01", game.Log);
				Assert.Equal("Panel(UIEventPackagePopup)(Clone)", Top(game.Show()));
				Assert.Empty(Me(game).Packages);
			}
		}

		// ---- rules and error paths ----

		[Fact]
		public void APaidPackAddsItsGoldAndVipPointsAndAPaidPackageMailsItsContents() {
			using (var game = Lobby()) {
				// Purchases are approved from here on, so the payment path runs to the end on the
				// server.
				Prime31.GoogleIAB.TestApprovePurchases(true);
				Step(game, "click Sprite(GoldPlus)");
				game.Do("click Sprite(Pack06)");
				game.Until(() => Me(game).PaidOrders.Count == 1, 10f, "the paid gold pack");
				game.Frames(1f);
				// Pack06 adds 10,000 gold, shown as 15,000 on StartGold 5,000, and lifts the
				// player to VIP 1.
				Assert.Equal(Rules.StartGold + 10000, Me(game).Gold);
				Assert.Equal(Rules.StartGold + 10000, App.Gold);
				Assert.Equal(1, App.VipLevel);
				Assert.Contains("Label(Gold): 15,000", game.Show());
				Step(game, "tap OnCloseGoldStoreClick");

				Step(game, "click Sprite(StartPackage)");
				game.Do("click Sprite(BuyButton)");
				game.Until(() => Me(game).PaidOrders.Count == 2, 10f, "the paid start package");
				Assert.Equal(new List<long> { 1 }, Me(game).Packages);
				// The paid start package is recorded as package 1 and mails its contents as six
				// gifts titled in_app_package_item|101.
				Assert.Equal(6, Me(game).Gifts.Count(x => x.Title == "in_app_package_item|101"));
			}
		}

		[Fact]
		public void TooLittleGoldOffersTheGoldStoreWithoutBuying() {
			using (var game = Lobby()) {
				OpenShop(game);
				// The first purchase of the 4,000 rod leaves 1,000, so trying to buy it again asks
				// to open the gold store.
				Buy(game, 2);
				var prompt = Step(game, "click Sprite(PurchaseButton)");
				Assert.Contains("Label(Message): Not enough Gold.\\n\\nGo and get more now?", prompt);
				Assert.Equal("Panel(UIGoldStore)(Clone)", Top(Step(game, "tap OnOkClick")));
				// Refusing to buy leaves the gold and items exactly as they were after the first
				// rod.
				Assert.Equal(Rules.StartGold - 4000, Me(game).Gold);
				Assert.Single(Me(game).Items, x => x.ItemIdx == 12);
			}
		}

		[Fact]
		public void AFullBagTakesOnlyWhatStacksAndOffersToExtendTheBag() {
			// Setting the bag size to the current item count leaves no free slot.
			using (var game = Lobby((s, p) => p.BagSize = p.Items.Count)) {
				OpenShop(game, "Sprite(FishBait)");
				// Bait of the equipped kind stacks onto the existing stack, 50 more, so it is
				// taken even though the bag is full.
				Buy(game, 1);
				Step(game, "click Sprite(CloseButton)");
				Assert.Equal(Rules.StartFishBaitCount + 50, Me(game).GetEquipped(ItemTypes.FishBait).ItemCount);

				// The second offer needs a new slot, so it is refused; only the first bait's 100
				// gold was spent.
				var full = Buy(game, 2);
				Assert.Contains("Label(Message): Your bag is full. Make more room in your bag?", full);
				Assert.Equal(Rules.StartGold - 100, Me(game).Gold);
				game.Do("tap OnOkClick");
				game.Until(() => Top(game.Show()) == "Panel(UIMyBag)(Clone)", 10f, "the bag to extend");
			}
		}

		[Fact]
		public void AVipOfferNeedsTheVipLevelOnTheClientAndOnTheServer() {
			using (var game = Lobby()) {
				Assert.Contains("Label(ItemPrice): [ffaf00ff]VIP 2", OpenShop(game, "Sprite(FishBait)"));
				Assert.Contains("Label(LimitLevel): Available from VIP 2", Step(game, "click Sprite(ShopTool) 6"));
				// The client disables the purchase button below the required VIP level.
				Assert.False(GameRun.Find<UIItemShopDetailController>().m_itemPurchaseButton.isEnabled);

				// A client that believes it is VIP 2 is still refused by the server.
				App.VipLevel = 2;
				Step(game, "click Sprite(CloseButton)");
				Step(game, "click Sprite(ShopTool) 6");
				Step(game, "click Sprite(PurchaseButton)");
				Assert.Contains("Label(Message): Your VIP level is too low to buy this item.", Step(game, "tap OnOkClick"));
				Assert.Equal(Rules.StartGold, Me(game).Gold);
				Assert.Equal(Rules.StartGold, App.Gold);
			}
		}

		[Fact]
		public void AVipPlayersSaleLowersTheShownAndTheChargedPrice() {
			using (var game = Lobby((s, p) => p.VipLevel = 1)) {
				var shop = OpenShop(game, "Sprite(FishBait)");
				// The 200 bait from J21 shows and charges 190 for a VIP 1 player, marked SALE.
				Assert.Contains("Label(ItemPrice): 190", shop);
				Assert.Contains("Label(Sale): SALE", shop);
				Buy(game, 2);
				Assert.Equal(Rules.StartGold - 190, Me(game).Gold);
			}
		}

		[Fact]
		public void NoAdIsShownPastTheDaysLimit() {
			using (var game = Lobby((s, p) => {
				// The seed marks today's hook ads as already used up (5), so the ad button
				// refuses.
				p.AdsDay = Weekday.Date;
				p.AdsHookCount = 5;
			})) {
				Step(game, "click Sprite(HookPlus)");
				Assert.Contains("Label(Message): You have watched all the ads for today. Come back tomorrow.", Step(game, "click Sprite(AdsButton)"));
				// No ad is started, and the hook count stays at its maximum.
				Assert.DoesNotContain("Advertisement.Show", game.Log);
				Assert.Equal(Rules.MaxHook, Me(game).Hook);
			}
		}
	}
}
