// Stand-in for the game's server: the gold and cash stores, their sales, in-app payments and gold ads (game-server stand-in; see README).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace GameServerStandIn {
	/// <summary>
	/// store_gold, store_cash, store_sale, ads_gold_reward, inapp_payment. The packs are TB_STORE rows:
	/// idx 1-10 gold packs, 11-99 cash packs (item_count + bonus each), rows with a package_idx the
	/// packages (their TB_PACKAGE contents go to the gift box). A pack is paid in the store's billing;
	/// the client then sends the receipt (inapp_payment), which pays out once.
	/// </summary>
	public static class StoreHandlers {
		public const long LastGoldPackIdx = 10;
		public const long LastCashPackIdx = 99;
		/// <summary>The packs' sale: this much more gold or cash on Saturdays and Sundays.</summary>
		public const long WeekendSalePoint = 20;
		/// <summary>Gold a watched ad gives: a roll from this range.</summary>
		public const long MinAdsGold = 100;
		public const long MaxAdsGold = 1000;
		/// <summary>VIP points a paid purchase gives.</summary>
		public const long VipPointsPerPayment = 100;
		/// <summary>Codes.ReceiptRejected, by the name the tests use.</summary>
		public const long ReceiptRejected = Codes.ReceiptRejected;

		/// <summary>Packet.StoreGold: the gold packs (TB_STORE idx), the gold ads watched today and the range an ad gives.</summary>
		[Call("store_gold")]
		public static Reply StoreGold(CallContext c) {
			ShopHandlers.ResetAdsDay(c.Player, c.Now);
			var reply = Reply.Ok();
			reply["goods"] = Packs(c.Tables, ShopCatalog.Gold);
			reply["ads_count"] = c.Player.AdsGoldCount;
			reply["min_ads_gold"] = MinAdsGold;
			reply["max_ads_gold"] = MaxAdsGold;
			return reply;
		}

		/// <summary>Packet.StoreCash: the cash packs (TB_STORE idx).</summary>
		[Call("store_cash")]
		public static Reply StoreCash(CallContext c) {
			var reply = Reply.Ok();
			reply["goods"] = Packs(c.Tables, ShopCatalog.Cash);
			return reply;
		}

		/// <summary>Packet.StoreSale: the running sales of the packs (sale_type g/c, sale_point %, diff_time s left).</summary>
		[Call("store_sale")]
		public static Reply StoreSale(CallContext c) {
			var sales = new List<object>();
			var left = WeekendSaleLeft(c.Now);
			if (left > 0) {
				foreach (var type in new[] { ShopCatalog.Gold, ShopCatalog.Cash }) {
					var sale = new Dictionary<string, object>();
					sale["sale_type"] = type;
					sale["sale_point"] = WeekendSalePoint;
					sale["diff_time"] = left;
					sales.Add(sale);
				}
			}
			var reply = Reply.Ok();
			reply["sale"] = sales;
			return reply;
		}

		/// <summary>
		/// Packet.AdsGoldReward, after a watched ad: gold rolled from min..max, while the day's count is
		/// under TB_COMMON_ENV advertising_bonus_g_limit (else 2094). Reply: reward_count and the currencies.
		/// </summary>
		[Call("ads_gold_reward")]
		public static Reply AdsGoldReward(CallContext c) {
			var player = c.Player;
			ShopHandlers.ResetAdsDay(player, c.Now);
			if (player.AdsGoldCount >= c.Tables.Global("advertising_bonus_g_limit", 0)) {
				return Reply.Error(Codes.AdsLimitReached);
			}
			var reward = c.State.Random.NextInt64(MinAdsGold, MaxAdsGold + 1);
			player.AdsGoldCount++;
			player.Gold += reward;
			var reply = Reply.Ok();
			reply["reward_count"] = reward;
			Shapes.Currency(reply, player);
			return reply;
		}

		/// <summary>
		/// Packet.InappPayment(cash, market, shopIdx, productId, purchaseData, signature): a paid Google
		/// purchase. The receipt must be signed with the build's billing key (the billing stand-in's
		/// signature: base64 HMAC-SHA256 of purchase_data keyed with the public key), be for the
		/// TB_STORE row's product, and not be paid out before (2095 otherwise). A gold or cash pack adds
		/// item_count + bonus (+ the running sale's share of item_count); a package mails its contents
		/// ("in_app_package_item|<store idx>"; 2089 if owned already). Each payment gives VIP points.
		/// </summary>
		[Call("inapp_payment")]
		public static Reply InappPayment(CallContext c) {
			var player = c.Player;
			var store = c.Tables.ByIdx("TB_STORE", c.Long("shop_idx"));
			var productId = c.String("product_id");
			var purchaseData = c.String("purchase_data");
			if (store == null) {
				return Reply.Error(Codes.NotOnSale);
			}
			var orderId = CheckReceipt(c, store.GetString("google_product_id"), productId, purchaseData);
			if (orderId == null) {
				return Reply.Error(Codes.ReceiptRejected);
			}

			var idx = store.GetLong("idx");
			var packageIdx = store.GetLong("package_idx");
			if (packageIdx > 0) {
				if (player.Packages.Contains(packageIdx)) {
					return Reply.Error(Codes.SoldOut);
				}
				player.Packages.Add(packageIdx);
				foreach (var row in c.Tables.Rows("TB_PACKAGE")) {
					if (row.GetLong("package_idx") == packageIdx) {
						MailHandlers.SendGift(c.State, player, "in_app_package_item|" + idx, string.Empty, row.GetString("item_type"), row.GetLong("item_idx"), row.GetLong("item_count"), c.Now);
					}
				}
			} else {
				var count = store.GetLong("item_count");
				var amount = count + store.GetLong("bonus");
				if (WeekendSaleLeft(c.Now) > 0) {
					amount += count * WeekendSalePoint / 100;
				}
				var type = PackType(store);
				if (type == ShopCatalog.Gold) {
					player.Gold += amount;
				} else if (type == ShopCatalog.Cash) {
					player.Cash += amount;
				}
			}
			player.PaidOrders.Add(orderId);
			Rules.AddVipExp(c.Tables, player, VipPointsPerPayment);
			c.Log("game server: player " + player.Uidx + " paid order " + orderId + " for TB_STORE " + idx);

			var reply = Reply.Ok();
			Shapes.Currency(reply, player);
			Shapes.Vip(reply, c.Tables, player);
			reply["auto_count"] = player.AutoCount;
			reply["retry_count"] = player.RetryCount;
			return reply;
		}

		/// <summary>"g" for a gold pack, "c" for a cash pack, null for a package.</summary>
		public static string PackType(ExcelTabText.TableRow store) {
			var idx = store.GetLong("idx");
			if (store.GetLong("package_idx") > 0 || idx <= 0 || idx > LastCashPackIdx) {
				return null;
			}
			return idx <= LastGoldPackIdx ? ShopCatalog.Gold : ShopCatalog.Cash;
		}

		/// <summary>Seconds left of the weekend sale (to Monday 00:00), 0 on weekdays.</summary>
		public static long WeekendSaleLeft(DateTime now) {
			if (now.DayOfWeek != DayOfWeek.Saturday && now.DayOfWeek != DayOfWeek.Sunday) {
				return 0;
			}
			var monday = now.Date.AddDays(now.DayOfWeek == DayOfWeek.Saturday ? 2 : 1);
			return (long)(monday - now).TotalSeconds;
		}

		private static List<object> Packs(GameTables tables, string type) {
			var packs = new List<long>();
			foreach (var row in tables.Rows("TB_STORE")) {
				if (PackType(row) == type) {
					packs.Add(row.GetLong("idx"));
				}
			}
			packs.Sort((a, b) => b.CompareTo(a));
			return packs.ConvertAll(x => (object)x);
		}

		// The order id of a good receipt, else null.
		private static string CheckReceipt(CallContext c, string storeProductId, string productId, string purchaseData) {
			if (c.String("market") != "g" || string.IsNullOrEmpty(storeProductId) || productId != storeProductId) {
				c.Log("game server: inapp_payment: product " + productId + " is not TB_STORE's " + storeProductId);
				return null;
			}
			string expected;
			using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(c.Settings.PublicKeyAndroid))) {
				expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(purchaseData)));
			}
			if (c.Settings.PublicKeyAndroid.Length == 0 || c.String("signature") != expected) {
				c.Log("game server: inapp_payment: the receipt's signature does not check");
				return null;
			}
			var data = Json.ParseObject(purchaseData);
			object orderId;
			object dataProduct;
			object state;
			if (data == null || !data.TryGetValue("orderId", out orderId) || !(orderId is string) || ((string)orderId).Length == 0
				|| !data.TryGetValue("productId", out dataProduct) || (dataProduct as string) != productId
				|| !data.TryGetValue("purchaseState", out state) || !(state is long) || (long)state != 0) {
				c.Log("game server: inapp_payment: the purchase data is not a paid purchase of " + productId);
				return null;
			}
			if (c.Player.PaidOrders.Contains((string)orderId)) {
				c.Log("game server: inapp_payment: order " + orderId + " was paid out already");
				return null;
			}
			return (string)orderId;
		}
	}
}
