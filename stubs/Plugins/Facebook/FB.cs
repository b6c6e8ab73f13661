// Stand-in for the Facebook SDK for Unity's FB API (sign-in stand-in: signed out at first start, a login signs in a stand-in user of this device and is remembered; no friends; see README).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	/// <summary>
	/// Facebook as seen from a phone with no Facebook service: Init completes; the user is signed out
	/// until LogInWithReadPermissions, which signs in a stand-in user whose id and access token come
	/// from the device id and are kept in PlayerPrefs (so a later run starts signed in); the Graph API
	/// answers "/me" and an empty "/me/friends"; dialogs answer success. Answers come on a later frame.
	/// </summary>
	public static class FB {
		private const string PREFS_USER_ID = "facebook_standin_user_id";
		private const string PREFS_ACCESS_TOKEN = "facebook_standin_access_token";

		internal sealed class State {
			public bool m_initialized;
			public string m_userId = string.Empty;
			public string m_accessToken = string.Empty;
			public int m_requestCount;
		}

		private static State Current {
			get { return EngineServices.State<State>(); }
		}

		public static bool IsInitialized {
			get { return Current.m_initialized; }
		}

		public static bool IsLoggedIn {
			get {
				State state = Current;
				return state.m_initialized && !string.IsNullOrEmpty(state.m_accessToken);
			}
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) {
			// The stand-in shows no UI of its own, so onHideUnity is never called.
			EngineServices.Later(() => {
				State state = Current;
				state.m_initialized = true;
				// A user who signed in on an earlier run is still signed in.
				state.m_userId = PlayerPrefs.GetString(PREFS_USER_ID, string.Empty);
				state.m_accessToken = PlayerPrefs.GetString(PREFS_ACCESS_TOKEN, string.Empty);
				if (string.IsNullOrEmpty(state.m_userId)) {
					state.m_accessToken = string.Empty;
				}
				if (onInitComplete != null) {
					onInitComplete();
				}
			});
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			var granted = new List<object>();
			if (permissions != null) {
				foreach (string permission in permissions) {
					granted.Add(permission);
				}
			}
			EngineServices.Later(() => {
				State state = Current;
				StandInResult result;
				if (!state.m_initialized) {
					result = StandInResult.Failure("FB.Init has not completed");
				} else {
					state.m_userId = "fb_" + EngineServices.DeviceHash("facebook-user", 16);
					state.m_accessToken = "standin_" + EngineServices.DeviceHash("facebook-token", 32);
					PlayerPrefs.SetString(PREFS_USER_ID, state.m_userId);
					PlayerPrefs.SetString(PREFS_ACCESS_TOKEN, state.m_accessToken);
					PlayerPrefs.Save();
					var answer = new Dictionary<string, object>();
					answer["user_id"] = state.m_userId;
					answer["access_token"] = state.m_accessToken;
					answer["granted_permissions"] = granted;
					answer["declined_permissions"] = new List<object>();
					result = StandInResult.Success(answer);
					Debug.Log("Facebook (stand-in): signed in as " + state.m_userId);
				}
				if (callback != null) {
					callback(result);
				}
			});
		}

		/// <summary>Graph API: "/me" (id, name, picture) and "/me/friends" (no friends).</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
			EngineServices.Later(() => {
				StandInResult result = Graph(query ?? string.Empty);
				if (callback != null) {
					callback(result);
				}
			});
		}

		private static StandInResult Graph(string query) {
			State state = Current;
			if (!IsLoggedIn) {
				return StandInResult.Failure("An active access token is needed to query the current user (not logged in)");
			}
			string path = query;
			int queryStart = path.IndexOf('?');
			if (queryStart >= 0) {
				path = path.Substring(0, queryStart);
			}
			path = path.Trim('/');
			var answer = new Dictionary<string, object>();
			if (path == "me") {
				var pictureData = new Dictionary<string, object>();
				pictureData["url"] = string.Format("http://graph.facebook.com/{0}/picture", state.m_userId);
				var picture = new Dictionary<string, object>();
				picture["data"] = pictureData;
				answer["id"] = state.m_userId;
				answer["name"] = "Player " + state.m_userId.Substring(3, 6).ToUpperInvariant();
				answer["picture"] = picture;
				return StandInResult.Success(answer);
			}
			if (path == "me/friends") {
				var summary = new Dictionary<string, object>();
				summary["total_count"] = 0L;
				answer["data"] = new List<object>();
				answer["summary"] = summary;
				return StandInResult.Success(answer);
			}
			return StandInResult.Failure("Unsupported Graph API request: /" + path);
		}

		/// <summary>Game request dialog: answers the request id and the ids it was sent to.</summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) {
			var recipients = new List<object>();
			if (to != null) {
				foreach (string id in to) {
					recipients.Add(id);
				}
			}
			AnswerSignedIn(callback, answer => {
				answer["request"] = NextId("request");
				answer["to"] = recipients;
			});
		}

		/// <summary>Share dialog: answers the id of the post made.</summary>
		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) {
			AnswerSignedIn(callback, answer => answer["postId"] = Current.m_userId + "_" + NextId("post"));
		}

		// A dialog's answer on a later frame: filled in by `fill` when the user is signed in, else "Not logged in".
		private static void AnswerSignedIn<T>(FacebookDelegate<T> callback, Action<Dictionary<string, object>> fill) where T : IResult {
			EngineServices.Later(() => {
				StandInResult result;
				if (!IsLoggedIn) {
					result = StandInResult.Failure("Not logged in");
				} else {
					var answer = new Dictionary<string, object>();
					fill(answer);
					result = StandInResult.Success(answer);
				}
				if (callback != null) {
					callback((T)(IResult)result);
				}
			});
		}

		private static string NextId(string kind) {
			State state = Current;
			state.m_requestCount++;
			return EngineServices.DeviceHash("facebook-" + kind + "-" + DateTime.UtcNow.Ticks + "-" + state.m_requestCount, 15);
		}

		public static class Mobile {
			/// <summary>App invite dialog: answers that it completed.</summary>
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null) {
				AnswerSignedIn(callback, answer => answer["didComplete"] = true);
			}

			/// <summary>No app link opened this install, so the answer carries no link.</summary>
			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null) {
				EngineServices.Later(() => {
					if (callback != null) {
						callback(StandInResult.Success(new Dictionary<string, object>()));
					}
				});
			}
		}
	}
}
