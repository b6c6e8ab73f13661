// Stand-in for the Prime31 Google IAB plug-in (billing stand-in: purchases answer unpaid; see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Prime31 {
	/// <summary>
	/// The store of a phone whose user does not pay: init reports billing supported, queryInventory
	/// lists every product asked for (with a made-up USD price), and purchaseProduct answers
	/// purchaseFailedEvent (response 1, the user cancelled). Only a test's own call to
	/// TestApprovePurchases(true) makes purchases go through: then purchaseSucceededEvent fires with a
	/// Purchased GooglePurchase, and consumeProduct consumes it. Every answer comes on a later frame.
	/// </summary>
	public static class GoogleIAB {
		// Google Play billing response codes carried by purchaseFailedEvent.
		private const int RESPONSE_USER_CANCELED = 1;
		private const int RESPONSE_BILLING_UNAVAILABLE = 3;
		private const int RESPONSE_ITEM_UNAVAILABLE = 4;
		private const int RESPONSE_ITEM_ALREADY_OWNED = 7;

		// Made-up price tiers in cents; each product gets one, chosen from its id.
		private static readonly int[] PRICE_TIERS_CENTS = { 99, 199, 299, 499, 999, 1999, 4999, 9999 };

		internal sealed class State {
			public bool m_logging;
			public bool m_initialized;
			public string m_publicKey = string.Empty;
			public bool m_approvePurchases;
			public readonly List<GooglePurchase> m_owned = new List<GooglePurchase>();
		}

		private static State Current {
			get { return EngineServices.State<State>(); }
		}

		/// <summary>The handlers the game attached to GoogleIABManager's events in this run.</summary>
		private static GoogleIABManager.Handlers Events {
			get { return GoogleIABManager.Current; }
		}

		/// <summary>
		/// FOR TESTS ONLY (nothing in the game or the Player calls it): true makes the following
		/// purchases paid, false (the default) makes them answer unpaid again. Cleared when the engine
		/// drops every object (EngineHost.Reset), so call it after the reset.
		/// </summary>
		public static void TestApprovePurchases(bool approve) {
			Current.m_approvePurchases = approve;
			Debug.Log("GoogleIAB (stand-in): purchases " + (approve ? "approved by the test" : "answer unpaid"));
		}

		public static void enableLogging(bool shouldEnable) {
			Current.m_logging = shouldEnable;
		}

		public static void setAutoVerifySignatures(bool shouldVerify) {
			LogCall("setAutoVerifySignatures(" + shouldVerify + ")");
		}

		public static void init(string publicKey) {
			State state = Current;
			state.m_publicKey = publicKey ?? string.Empty;
			LogCall("init");
			EngineServices.Later(() => {
				if (string.IsNullOrEmpty(state.m_publicKey)) {
					Events.billingNotSupported?.Invoke("Billing not set up: no public key was given to init");
					return;
				}
				state.m_initialized = true;
				Events.billingSupported?.Invoke();
			});
		}

		public static void queryInventory(string[] skus) {
			State state = Current;
			var asked = new List<string>(skus ?? new string[0]);
			LogCall("queryInventory(" + string.Join(", ", asked) + ")");
			EngineServices.Later(() => {
				if (!state.m_initialized) {
					Events.queryInventoryFailed?.Invoke("Billing not set up: call init first");
					return;
				}
				var skuInfos = new List<GoogleSkuInfo>();
				foreach (string sku in asked) {
					if (!string.IsNullOrEmpty(sku)) {
						skuInfos.Add(MakeSkuInfo(sku));
					}
				}
				// Paid purchases that were not consumed yet are still owned.
				var purchases = new List<GooglePurchase>(state.m_owned);
				Events.queryInventorySucceeded?.Invoke(purchases, skuInfos);
			});
		}

		public static void purchaseProduct(string sku) {
			State state = Current;
			LogCall("purchaseProduct(" + sku + ")");
			EngineServices.Later(() => {
				if (!state.m_initialized) {
					Fail("Billing not set up: call init first", RESPONSE_BILLING_UNAVAILABLE);
				} else if (string.IsNullOrEmpty(sku)) {
					Fail("Item unavailable: no product id", RESPONSE_ITEM_UNAVAILABLE);
				} else if (FindOwned(state, sku) != null) {
					Fail("Item already owned: " + sku, RESPONSE_ITEM_ALREADY_OWNED);
				} else if (!state.m_approvePurchases) {
					Fail("Purchase not paid: the user cancelled (billing stand-in) for " + sku, RESPONSE_USER_CANCELED);
				} else {
					GooglePurchase purchase = MakePurchase(state, sku);
					state.m_owned.Add(purchase);
					LogCall("purchase paid: " + purchase.orderId);
					Events.purchaseSucceeded?.Invoke(purchase);
				}
			});
		}

		public static void consumeProduct(string sku) {
			State state = Current;
			LogCall("consumeProduct(" + sku + ")");
			EngineServices.Later(() => {
				GooglePurchase purchase = FindOwned(state, sku);
				if (purchase == null) {
					Events.consumePurchaseFailed?.Invoke("Item not owned: " + sku);
					return;
				}
				state.m_owned.Remove(purchase);
				Events.consumePurchaseSucceeded?.Invoke(purchase);
			});
		}

		private static void Fail(string message, int response) {
			LogCall("purchase failed: " + message + " (response " + response + ")");
			Events.purchaseFailed?.Invoke(message, response);
		}

		private static GooglePurchase FindOwned(State state, string sku) {
			foreach (GooglePurchase purchase in state.m_owned) {
				if (purchase.productId == sku) {
					return purchase;
				}
			}
			return null;
		}

		private static GoogleSkuInfo MakeSkuInfo(string sku) {
			// A stable choice from the id (string.GetHashCode changes between processes).
			byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes(sku));
			int cents = PRICE_TIERS_CENTS[digest[0] % PRICE_TIERS_CENTS.Length];
			return new GoogleSkuInfo {
				productId = sku,
				title = sku + " (stand-in store)",
				price = "$" + (cents / 100m).ToString("0.00", CultureInfo.InvariantCulture),
				priceCurrencyCode = "USD",
				priceAmountMicros = cents * 10000L,
			};
		}

		private static GooglePurchase MakePurchase(State state, string sku) {
			string orderId = "GPA." + Guid.NewGuid().ToString("N");
			var data = new Dictionary<string, object>();
			data["orderId"] = orderId;
			data["productId"] = sku;
			data["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			data["purchaseState"] = 0L;
			data["purchaseToken"] = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
			string originalJson = MiniJSON.Json.Serialize(data);
			return new GooglePurchase {
				orderId = orderId,
				productId = sku,
				purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
				originalJson = originalJson,
				signature = Sign(state.m_publicKey, originalJson),
			};
		}

		/// <summary>
		/// Base64 of HMAC-SHA256 over the purchase JSON, keyed with the public key text given to init
		/// (the stand-in's way of signing; there is no store private key here).
		/// </summary>
		private static string Sign(string publicKey, string originalJson) {
			using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(publicKey))) {
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(originalJson)));
			}
		}

		private static void LogCall(string call) {
			if (Current.m_logging) {
				Debug.Log("GoogleIAB: " + call);
			}
		}
	}
}
