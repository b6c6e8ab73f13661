// Stand-in for the Prime31 Google IAB plug-in's purchase record (billing stand-in: purchases answer unpaid; see README).

namespace Prime31 {
	/// <summary>A purchase as the store reports it.</summary>
	public class GooglePurchase {
		public enum GooglePurchaseState {
			Purchased,
		}

		public string orderId { get; set; }
		public string productId { get; set; }
		public GooglePurchaseState purchaseState { get; set; }
		/// <summary>The purchase data as JSON text: orderId, productId, purchaseTime, purchaseState, purchaseToken.</summary>
		public string originalJson { get; set; }
		public string signature { get; set; }

		public override string ToString() {
			return string.Format("<GooglePurchase> orderId: {0}, productId: {1}, purchaseState: {2}, originalJson: {3}, signature: {4}",
			                     orderId, productId, purchaseState, originalJson, signature);
		}
	}
}
