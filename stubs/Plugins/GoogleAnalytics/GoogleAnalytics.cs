// Stand-in for the Google Analytics plug-in (analytics stand-in: each hit is logged; see README).
using System.Globalization;
using UnityEngine;

/// <summary>The plug-in's entry point: the one client that sends the hits.</summary>
public static class GoogleAnalytics {
	private static GoogleAnalyticsClient m_client;

	public static GoogleAnalyticsClient Client {
		get {
			if (m_client == null) {
				m_client = new GoogleAnalyticsClient();
			}
			return m_client;
		}
	}
}

/// <summary>Sends hits; here each hit is written to the log with the settings it would carry.</summary>
public class GoogleAnalyticsClient {
	public void SendEventHit(string category, string action, string label = null, int value = -1) {
		string text = "event category=" + category + " action=" + action;
		if (label != null) {
			text += " label=" + label;
		}
		if (value >= 0) {
			text += " value=" + value;
		}
		LogHit(text);
	}

	public void SendItemHit(string transactionId, string name, string sku, float price, int quantity, string category, string currencyCode) {
		LogHit("item transaction=" + transactionId + " name=" + name + " sku=" + sku
		       + " price=" + price.ToString(CultureInfo.InvariantCulture) + " quantity=" + quantity
		       + " category=" + category + " currency=" + currencyCode);
	}

	private static void LogHit(string text) {
		GoogleAnalyticsSettings settings = GoogleAnalyticsSettings.Instance;
		Debug.Log("GoogleAnalytics: " + text + " (app version " + settings.AppVersion + (settings.IsTestingModeEnabled ? ", testing" : "") + ")");
	}
}
