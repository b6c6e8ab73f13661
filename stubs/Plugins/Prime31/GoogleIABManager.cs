// Stand-in for the Prime31 Google IAB plug-in's event manager (billing stand-in: purchases answer unpaid; see README).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	/// <summary>
	/// The billing events. Handlers belong to the current run of the app (they are dropped when the
	/// engine drops every object), and fire on a later frame than the GoogleIAB call they answer.
	/// </summary>
	public class GoogleIABManager : MonoBehaviour {
		internal sealed class Handlers {
			public Action billingSupported;
			public Action<string> billingNotSupported;
			public Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceeded;
			public Action<string> queryInventoryFailed;
			public Action<string, string> purchaseCompleteAwaitingVerification;
			public Action<GooglePurchase> purchaseSucceeded;
			public Action<string, int> purchaseFailed;
			public Action<GooglePurchase> consumePurchaseSucceeded;
			public Action<string> consumePurchaseFailed;
		}

		internal static Handlers Current {
			get { return EngineServices.State<Handlers>(); }
		}

		public static event Action billingSupportedEvent {
			add { Current.billingSupported += value; }
			remove { Current.billingSupported -= value; }
		}

		public static event Action<string> billingNotSupportedEvent {
			add { Current.billingNotSupported += value; }
			remove { Current.billingNotSupported -= value; }
		}

		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent {
			add { Current.queryInventorySucceeded += value; }
			remove { Current.queryInventorySucceeded -= value; }
		}

		public static event Action<string> queryInventoryFailedEvent {
			add { Current.queryInventoryFailed += value; }
			remove { Current.queryInventoryFailed -= value; }
		}

		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent {
			add { Current.purchaseCompleteAwaitingVerification += value; }
			remove { Current.purchaseCompleteAwaitingVerification -= value; }
		}

		public static event Action<GooglePurchase> purchaseSucceededEvent {
			add { Current.purchaseSucceeded += value; }
			remove { Current.purchaseSucceeded -= value; }
		}

		public static event Action<string, int> purchaseFailedEvent {
			add { Current.purchaseFailed += value; }
			remove { Current.purchaseFailed -= value; }
		}

		public static event Action<GooglePurchase> consumePurchaseSucceededEvent {
			add { Current.consumePurchaseSucceeded += value; }
			remove { Current.consumePurchaseSucceeded -= value; }
		}

		public static event Action<string> consumePurchaseFailedEvent {
			add { Current.consumePurchaseFailed += value; }
			remove { Current.consumePurchaseFailed -= value; }
		}
	}
}
