// Stand-in for the IgaWorks Android plug-in (analytics/push stand-in: each call is logged; the coupon dialog answers that no coupon was redeemed; see README).
using UnityEngine;

namespace IgaworksUnityAOS {
	/// <summary>
	/// IgaWorks sessions, Adbrix events, LiveOps push and popups, promotions and coupons. There is no
	/// IgaWorks service here: every call is written to the log. The coupon dialog has no coupon
	/// service behind it, so it answers through OnSendCouponFailed on a later frame, as the plug-in
	/// does when a coupon is not accepted.
	/// </summary>
	public class IgaworksUnityPluginAOS {
		public delegate void SendCouponSucceed(string msg, int itemKey, string itemName, long quantity);

		public delegate void SendCouponFailed(string msg);

		public static SendCouponSucceed OnSendCouponSucceed;
		public static SendCouponFailed OnSendCouponFailed;

		public static void InitPlugin() {
			LogCall("InitPlugin()");
		}

		private static void LogCall(string call) {
			Debug.Log("IgaWorks: " + call);
		}

		public static class Common {
			public static void startApplication() {
				LogCall("Common.startApplication()");
			}

			public static void startSession() {
				LogCall("Common.startSession()");
			}

			public static void endSession() {
				LogCall("Common.endSession()");
			}

			public static void setUserId(string userId) {
				LogCall("Common.setUserId(" + userId + ")");
			}
		}

		public static class Adbrix {
			public static void firstTimeExperience(string name) {
				LogCall("Adbrix.firstTimeExperience(" + name + ")");
			}

			public static void buy(string name) {
				LogCall("Adbrix.buy(" + name + ")");
			}
		}

		public static class LiveOps {
			public static void initialize() {
				LogCall("LiveOps.initialize()");
			}

			public static void resume() {
				LogCall("LiveOps.resume()");
			}

			public static void enableService(bool enable) {
				LogCall("LiveOps.enableService(" + enable + ")");
			}

			public static void requestPopupResource() {
				LogCall("LiveOps.requestPopupResource()");
			}

			public static void showPopUp(string spaceKey) {
				LogCall("LiveOps.showPopUp(" + spaceKey + ")");
			}

			public static void setNotificationIconStyle(string smallIcon, string largeIcon, string argb) {
				LogCall("LiveOps.setNotificationIconStyle(" + smallIcon + ", " + largeIcon + ", " + argb + ")");
			}

			/// <summary>A local push shown deliveryTime seconds from now (here: only logged).</summary>
			public static void setNormalClientPushEvent(long deliveryTime, string bodyText, int eventId, bool alwaysIsShown) {
				LogCall("LiveOps.setNormalClientPushEvent(in " + deliveryTime + " s, \"" + bodyText + "\", id " + eventId + ", alwaysIsShown " + alwaysIsShown + ")");
			}

			public static void cancelClientPushEvent(int eventId) {
				LogCall("LiveOps.cancelClientPushEvent(" + eventId + ")");
			}
		}

		public static class Promotion {
			public static void showAD(string spaceKey) {
				LogCall("Promotion.showAD(" + spaceKey + ")");
			}
		}

		public static class Coupon {
			public static void showCouponDialog(bool isMessageShow) {
				LogCall("Coupon.showCouponDialog(" + isMessageShow + ")");
				EngineServices.Later(() => {
					LogCall("coupon not accepted (no coupon service)");
					if (OnSendCouponFailed != null) {
						OnSendCouponFailed("The coupon could not be redeemed: no coupon service is available");
					}
				});
			}
		}
	}
}
