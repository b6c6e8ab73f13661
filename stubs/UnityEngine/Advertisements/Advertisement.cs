// Stand-in for Unity Ads (UnityEngine.Advertisements: Advertisement, ShowOptions, ShowResult) (engine stand-in; see README): the ads stand-in: supported, ready once initialized, and a shown ad reports Finished on a later frame.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Failed = 0,
		Skipped = 1,
		Finished = 2
	}

	public class ShowOptions {
		public ShowOptions() {
		}

		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		public enum DebugLevel {
			None = 0,
			Error = 1,
			Warning = 2,
			Info = 4,
			Debug = 8
		}

		private sealed class AdsState {
			public bool m_initialized;
			public bool m_showing;
			public DebugLevel m_debugLevel = DebugLevel.Error;
		}

		public static DebugLevel debugLevel {
			get { return EngineServices.State<AdsState>().m_debugLevel; }
			set { EngineServices.State<AdsState>().m_debugLevel = value; }
		}

		public static bool isSupported {
			get { return true; }
		}

		public static bool isInitialized {
			get { return EngineServices.State<AdsState>().m_initialized; }
		}

		public static void Initialize(string gameId, bool testMode) {
			Debug.Log("Advertisement.Initialize(" + gameId + ", " + testMode + ")");
			EngineServices.State<AdsState>().m_initialized = true;
		}

		/// <summary>Every placement is ready once the SDK is initialized, except while an ad is showing.</summary>
		public static bool IsReady(string placementId) {
			AdsState state = EngineServices.State<AdsState>();
			return state.m_initialized && !state.m_showing;
		}

		/// <summary>Shows the ad; it is watched to the end, so the callback gets Finished on a later frame.</summary>
		public static void Show(string placementId, ShowOptions showOptions) {
			Debug.Log("Advertisement.Show(" + placementId + ")");
			AdsState state = EngineServices.State<AdsState>();
			if (!state.m_initialized || state.m_showing) {
				Answer(showOptions, ShowResult.Failed);
				return;
			}
			state.m_showing = true;
			EngineServices.Later(() => {
				EngineServices.State<AdsState>().m_showing = false;
				Answer(showOptions, ShowResult.Finished);
			});
		}

		private static void Answer(ShowOptions showOptions, ShowResult result) {
			if (showOptions != null && showOptions.resultCallback != null) {
				showOptions.resultCallback(result);
			}
		}
	}
}
