// Stand-in for the game's server: the item shop, the VIP shop and the hook store (game-server stand-in; see README).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServerStandIn {
	/// <summary>One offer of the server's shop: what it sells (item_count of a TB_* row), its price and who may buy it.</summary>
	public class ShopOffer {
		public long Idx { get; set; }
		/// <summary>rod, reel, fish_line, fish_bait, ground_bait, ticket, boost, or currency (TB_CURRENCY idx: 1 gold, 2 cash, 3 hook).</summary>
		public string ItemType { get; set; }
		/// <summary>Row idx in the item type's table (a rod or reel: its *_ENCHANT row).</summary>
		public long ItemIdx { get; set; }
		public long ItemCount { get; set; }
		/// <summary>"g" gold or "c" cash.</summary>
		public string PriceType { get; set; }
		public long Price { get; set; }
		public long LimitLevel { get; set; }
		public long LimitVip { get; set; }

		public ShopOffer(long idx, string itemType, long itemIdx, long itemCount, string priceType, long price, long limitLevel = 0, long limitVip = 0) {
			Idx = idx;
			ItemType = itemType;
			ItemIdx = itemIdx;
			ItemCount = itemCount;
			PriceType = priceType;
			Price = price;
			LimitLevel = limitLevel;
			LimitVip = limitVip;
		}
	}

	/// <summary>
	/// The server's own catalogue (the client has no table of it): the item shop, the VIP shop (each offer
	/// for a VIP level and up) and the hook packs. Item idx values point at rows of the game tables.
	/// </summary>
	public static class ShopCatalog {
		public const string Gold = "g";
		public const string Cash = "c";
		public const string Currency = "currency";
		public const long CurrencyGold = 1;
		public const long CurrencyCash = 2;
		public const long CurrencyHook = 3;

		public static readonly List<ShopOffer> Items = new List<ShopOffer> {
			// rods and reels (their lowest enchant rows), lines
			new ShopOffer(1, ItemTypes.Rod, 1, 1, Gold, 1000, 1),
			new ShopOffer(2, ItemTypes.Rod, 12, 1, Gold, 4000, 1),
			new ShopOffer(3, ItemTypes.Rod, 23, 1, Cash, 150, 10),
			new ShopOffer(4, ItemTypes.Rod, 34, 1, Cash, 400, 20),
			new ShopOffer(11, ItemTypes.Reel, 1, 1, Gold, 1000, 1),
			new ShopOffer(12, ItemTypes.Reel, 12, 1, Gold, 4000, 1),
			new ShopOffer(13, ItemTypes.Reel, 23, 1, Cash, 150, 10),
			new ShopOffer(14, ItemTypes.Reel, 34, 1, Cash, 400, 20),
			new ShopOffer(21, ItemTypes.FishLine, 1, 1, Gold, 200, 1),
			new ShopOffer(22, ItemTypes.FishLine, 2, 1, Gold, 600, 1),
			new ShopOffer(23, ItemTypes.FishLine, 3, 1, Gold, 1500, 5),
			new ShopOffer(24, ItemTypes.FishLine, 4, 1, Cash, 40, 10),
			// baits, ground baits
			new ShopOffer(31, ItemTypes.FishBait, 1, 50, Gold, 100, 1),
			new ShopOffer(32, ItemTypes.FishBait, 2, 50, Gold, 200, 1),
			new ShopOffer(33, ItemTypes.FishBait, 3, 50, Gold, 400, 3),
			new ShopOffer(34, ItemTypes.FishBait, 4, 50, Gold, 600, 5),
			new ShopOffer(35, ItemTypes.FishBait, 5, 50, Cash, 10, 8),
			new ShopOffer(41, ItemTypes.GroundBait, 1, 10, Gold, 100, 1),
			new ShopOffer(42, ItemTypes.GroundBait, 2, 10, Gold, 300, 3),
			new ShopOffer(43, ItemTypes.GroundBait, 3, 10, Gold, 800, 5),
			// tickets: time pass, contest normal/premium, enchant pro/master, treasure keys, exp, evolution stone
			// (growth tickets: the aquarium's)
			new ShopOffer(51, ItemTypes.Ticket, 1, 1, Cash, 5, 1),
			new ShopOffer(52, ItemTypes.Ticket, 2, 1, Gold, 1000, 1),
			new ShopOffer(53, ItemTypes.Ticket, 3, 1, Cash, 10, 1),
			new ShopOffer(54, ItemTypes.Ticket, 4, 1, Cash, 20, 1),
			new ShopOffer(55, ItemTypes.Ticket, 5, 1, Cash, 50, 1),
			new ShopOffer(56, ItemTypes.Ticket, 6, 1, Gold, 200, 1),
			new ShopOffer(57, ItemTypes.Ticket, 7, 1, Cash, 30, 1),
			new ShopOffer(58, ItemTypes.Ticket, 8, 1, Gold, 1000, 1),
			new ShopOffer(59, ItemTypes.Ticket, 14, 1, Gold, 2000, 1),
			// boosters: exp, gold, rod, reel
			new ShopOffer(61, ItemTypes.Boost, 1, 10, Gold, 500, 1),
			new ShopOffer(62, ItemTypes.Boost, 3, 10, Gold, 500, 1),
			new ShopOffer(63, ItemTypes.Boost, 5, 10, Gold, 800, 3),
			new ShopOffer(64, ItemTypes.Boost, 6, 10, Gold, 800, 3),
		};

		public static readonly List<ShopOffer> VipItems = new List<ShopOffer> {
			new ShopOffer(1001, ItemTypes.Rod, 23, 1, Gold, 30000, 0, 1),
			new ShopOffer(1002, ItemTypes.Reel, 23, 1, Gold, 30000, 0, 1),
			new ShopOffer(1003, ItemTypes.FishBait, 5, 100, Gold, 3000, 0, 2),
			new ShopOffer(1004, ItemTypes.Boost, 2, 10, Gold, 3000, 0, 2),
			new ShopOffer(1005, ItemTypes.Ticket, 5, 3, Gold, 20000, 0, 3),
		};

		/// <summary>
		/// Hook packs, largest first. The hook store shows a pack's count as bought + bonus with the bonus
		/// of its place in that order (+200, +100, +30, +10, +3, +1, +0), so item_count holds both.
		/// </summary>
		public static readonly List<ShopOffer> Hooks = new List<ShopOffer> {
			new ShopOffer(201, Currency, CurrencyHook, 1000 + 200, Cash, 300),
			new ShopOffer(202, Currency, CurrencyHook, 500 + 100, Cash, 160),
			new ShopOffer(203, Currency, CurrencyHook, 200 + 30, Cash, 70),
			new ShopOffer(204, Currency, CurrencyHook, 100 + 10, Cash, 35),
			new ShopOffer(205, Currency, CurrencyHook, 30 + 3, Gold, 6000),
			new ShopOffer(206, Currency, CurrencyHook, 10 + 1, Gold, 2000),
			new ShopOffer(207, Currency, CurrencyHook, 5, Gold, 1000),
		};

		public static ShopOffer Find(List<ShopOffer> offers, long idx) {
			return offers.Find(x => x.Idx == idx);
		}

		/// <summary>
		/// The VIP sale on an item (percent off): the TB_SALE row of the player's VIP level running today
		/// that names the item's type (item_idx 0: every item of the type); 0 when there is none.
		/// </summary>
		public static long SalePoint(GameTables tables, Player player, string itemType, long itemIdx, DateTime now) {
			var today = long.Parse(now.ToString("yyyyMMdd", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			foreach (var row in tables.Rows("TB_SALE")) {
				if (player.VipLevel < row.GetLong("min_vip_lv") || player.VipLevel > row.GetLong("max_vip_lv")
					|| player.Level < row.GetLong("min_lv") || player.Level > row.GetLong("max_lv")
					|| today < row.GetLong("start") || today > row.GetLong("end")) {
					continue;
				}
				for (var i = 1; i <= 5; i++) {
					var idx = row.GetLong("item_idx_" + i);
					if (row.GetString("item_type_" + i) == itemType && (idx == 0 || idx == itemIdx)) {
						return row.GetLong("item_pt_" + i);
					}
				}
			}
			return 0;
		}

		/// <summary>The price less the sale: 1,000 at 15% off is 850.</summary>
		public static long SalePrice(long price, long salePoint) {
			return price - price * salePoint / 100;
		}
	}

	/// <summary>shop, vip_shop, shop_buy, vip_shop_buy, shop_hook, ads_hook_reward.</summary>
	public static class ShopHandlers {
		/// <summary>Hooks a watched ad gives: a roll from this range.</summary>
		public const long MinAdsHook = 1;
		public const long MaxAdsHook = 5;

		/// <summary>
		/// Packet.Shop: the item shop, each offer with the VIP sale of the player's VIP level
		/// (sale_point %, sale_price) and its level limit.
		/// </summary>
		[Call("shop")]
		public static Reply Shop(CallContext c) {
			var list = new List<object>();
			foreach (var offer in ShopCatalog.Items) {
				var entry = Entry(offer);
				var salePoint = ShopCatalog.SalePoint(c.Tables, c.Player, offer.ItemType, offer.ItemIdx, c.Now);
				entry["sale_point"] = salePoint;
				entry["sale_price"] = ShopCatalog.SalePrice(offer.Price, salePoint);
				entry["limit_level"] = offer.LimitLevel;
				list.Add(entry);
			}
			var reply = Reply.Ok();
			reply["shop"] = list;
			return reply;
		}

		/// <summary>Packet.VipShop: the VIP shop, each offer with the VIP level it needs (limit_vip).</summary>
		[Call("vip_shop")]
		public static Reply VipShop(CallContext c) {
			var list = new List<object>();
			foreach (var offer in ShopCatalog.VipItems) {
				var entry = Entry(offer);
				entry["limit_vip"] = offer.LimitVip;
				list.Add(entry);
			}
			var reply = Reply.Ok();
			reply["shop"] = list;
			return reply;
		}

		/// <summary>
		/// Packet.ShopBuy(shopIdx): an item of the shop (at its sale price) or a hook pack. 2091 for an
		/// offer the player is not offered (unknown, or below its level), 2005/2006 not enough gold/cash,
		/// 2014 the bag is full. The reply is what RecvShopBuy reads.
		/// </summary>
		[Call("shop_buy")]
		public static Reply ShopBuy(CallContext c) {
			var shopIdx = c.Long("shop_idx");
			var offer = ShopCatalog.Find(ShopCatalog.Items, shopIdx) ?? ShopCatalog.Find(ShopCatalog.Hooks, shopIdx);
			if (offer == null || c.Player.Level < offer.LimitLevel) {
				return Reply.Error(Codes.NotOnSale);
			}
			var salePoint = ShopCatalog.SalePoint(c.Tables, c.Player, offer.ItemType, offer.ItemIdx, c.Now);
			return Buy(c, offer, ShopCatalog.SalePrice(offer.Price, salePoint));
		}

		/// <summary>Packet.VipShopBuy(shopIdx): an item of the VIP shop; 2092 below its VIP level, else as shop_buy.</summary>
		[Call("vip_shop_buy")]
		public static Reply VipShopBuy(CallContext c) {
			var offer = ShopCatalog.Find(ShopCatalog.VipItems, c.Long("shop_idx"));
			if (offer == null) {
				return Reply.Error(Codes.NotOnSale);
			}
			if (c.Player.VipLevel < offer.LimitVip) {
				return Reply.Error(Codes.VipTooLow);
			}
			return Buy(c, offer, offer.Price);
		}

		/// <summary>
		/// Packet.ShopHook: the hook packs, the hook ads watched today (ads_count) and the range an ad
		/// gives (min_ads_hook, max_ads_hook).
		/// </summary>
		[Call("shop_hook")]
		public static Reply ShopHook(CallContext c) {
			var list = new List<object>();
			foreach (var offer in ShopCatalog.Hooks) {
				list.Add(Entry(offer));
			}
			ResetAdsDay(c.Player, c.Now);
			var reply = Reply.Ok();
			reply["hooks"] = list;
			reply["ads_count"] = c.Player.AdsHookCount;
			reply["min_ads_hook"] = MinAdsHook;
			reply["max_ads_hook"] = MaxAdsHook;
			return reply;
		}

		/// <summary>
		/// Packet.AdsHookReward, after a watched ad: hooks rolled from min..max, while the day's count is
		/// under TB_COMMON_ENV advertising_bonus_h_limit (else 2094). Reply: reward_count and the currencies.
		/// </summary>
		[Call("ads_hook_reward")]
		public static Reply AdsHookReward(CallContext c) {
			var player = c.Player;
			ResetAdsDay(player, c.Now);
			if (player.AdsHookCount >= c.Tables.Global("advertising_bonus_h_limit", 0)) {
				return Reply.Error(Codes.AdsLimitReached);
			}
			var reward = c.State.Random.NextInt64(MinAdsHook, MaxAdsHook + 1);
			player.AdsHookCount++;
			Give(c.State, c.Tables, player, ShopCatalog.Currency, ShopCatalog.CurrencyHook, reward, c.Now);
			var reply = Reply.Ok();
			reply["reward_count"] = reward;
			Shapes.Currency(reply, player);
			return reply;
		}

		/// <summary>The day's ad counts start again on a new day.</summary>
		public static void ResetAdsDay(Player player, DateTime now) {
			if (player.AdsDay.Date != now.Date) {
				player.AdsDay = now.Date;
				player.AdsGoldCount = 0;
				player.AdsHookCount = 0;
			}
		}

		/// <summary>
		/// Bag slots an item takes when given (Give): rods, reels and lines a slot each; other items
		/// stack on an owned one of the same idx, else take a slot; currencies none.
		/// </summary>
		public static long Slots(Player player, string itemType, long itemIdx, long itemCount) {
			if (itemType == ShopCatalog.Currency) {
				return 0;
			}
			if (ItemTypes.HasDurability(itemType)) {
				return itemCount;
			}
			return player.GetStack(itemType, itemIdx) != null ? 0 : 1;
		}

		/// <summary>Whether the bag has room for the item (Slots).</summary>
		public static bool BagTakes(Player player, string itemType, long itemIdx, long itemCount) {
			return player.Items.Count + Slots(player, itemType, itemIdx, itemCount) <= player.BagSize;
		}

		/// <summary>
		/// Gives an item: a currency to the balance, each rod, reel or line as a new item at full
		/// durability, anything else onto the stack of the same idx (a new item if none).
		/// </summary>
		public static void Give(GameState state, GameTables tables, Player player, string itemType, long itemIdx, long itemCount, DateTime now) {
			if (itemType == ShopCatalog.Currency) {
				if (itemIdx == ShopCatalog.CurrencyGold) {
					player.Gold += itemCount;
				} else if (itemIdx == ShopCatalog.CurrencyCash) {
					player.Cash += itemCount;
				} else if (itemIdx == ShopCatalog.CurrencyHook) {
					Rules.ChargeHooks(player, now);
					player.Hook += itemCount;
				}
				return;
			}
			if (ItemTypes.HasDurability(itemType)) {
				for (var i = 0; i < itemCount; i++) {
					state.AddItem(player, itemType, itemIdx, Durability(tables, itemType, itemIdx), false);
				}
				return;
			}
			var stack = player.GetStack(itemType, itemIdx);
			if (stack != null) {
				stack.ItemCount += itemCount;
			} else {
				state.AddItem(player, itemType, itemIdx, itemCount, false);
			}
		}

		/// <summary>
		/// Buys an offer at a price: Codes.Success when it is paid and given (Give), else
		/// NotEnoughGold / NotEnoughCash or BagFull, and nothing changes.
		/// </summary>
		public static long Purchase(CallContext c, ShopOffer offer, long price) {
			var player = c.Player;
			var canPay = Rules.CanPay(player, offer.PriceType, price);
			if (canPay != Codes.Success) {
				return canPay;
			}
			if (!BagTakes(player, offer.ItemType, offer.ItemIdx, offer.ItemCount)) {
				return Codes.BagFull;
			}
			Rules.Pay(player, offer.PriceType, price);
			Give(c.State, c.Tables, player, offer.ItemType, offer.ItemIdx, offer.ItemCount, c.Now);
			c.Log("game server: player " + player.Uidx + " bought " + offer.ItemType + " " + offer.ItemIdx + " x" + offer.ItemCount + " (shop offer " + offer.Idx + ") for " + price + offer.PriceType);
			return Codes.Success;
		}

		private static Reply Buy(CallContext c, ShopOffer offer, long price) {
			var player = c.Player;
			var code = Purchase(c, offer, price);
			if (code != Codes.Success) {
				return Reply.Error(code);
			}
			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			reply["user_item_count"] = (long)player.Items.Count;
			reply["equipped"] = Shapes.Equipped(player);
			reply["boosters"] = Shapes.Boosters(player);
			return reply;
		}

		private static Dictionary<string, object> Entry(ShopOffer offer) {
			var entry = new Dictionary<string, object>();
			entry["idx"] = offer.Idx;
			entry["item_type"] = offer.ItemType;
			entry["item_idx"] = offer.ItemIdx;
			entry["item_count"] = offer.ItemCount;
			entry["price_type"] = offer.PriceType;
			entry["price"] = offer.Price;
			return entry;
		}

		/// <summary>A new rod's, reel's or line's durability: its row's (ItemTypes.Table).</summary>
		private static long Durability(GameTables tables, string itemType, long itemIdx) {
			var row = tables.ByIdx(ItemTypes.Table(itemType), itemIdx);
			return row != null ? row.GetLong("durability") : 0;
		}
	}
}
