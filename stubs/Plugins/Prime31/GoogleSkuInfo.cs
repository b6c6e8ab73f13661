// Stand-in for the Prime31 Google IAB plug-in's product record (billing stand-in: products are listed with a made-up price; see README).

namespace Prime31 {
	/// <summary>A product as the store lists it.</summary>
	public class GoogleSkuInfo {
		public string productId { get; set; }
		public string title { get; set; }
		public string price { get; set; }
		public string priceCurrencyCode { get; set; }
		public long priceAmountMicros { get; set; }

		public override string ToString() {
			return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}, priceCurrencyCode: {3}",
			                     productId, title, price, priceCurrencyCode);
		}
	}
}
