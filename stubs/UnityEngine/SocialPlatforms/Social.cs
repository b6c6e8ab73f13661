// Stand-in for Unity's UnityEngine.Social (engine stand-in; see README): the sign-in stand-in's front; reports and platform screens are logged and answered on a later frame.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		private sealed class SocialState {
			public ISocialPlatform m_active;
		}

		/// <summary>The platform in use: the device's own (Local, as on Android) until a plug-in activates another.</summary>
		public static ISocialPlatform Active {
			get {
				SocialState state = EngineServices.State<SocialState>();
				if (state.m_active == null) {
					state.m_active = new Local();
				}
				return state.m_active;
			}
			set { EngineServices.State<SocialState>().m_active = value; }
		}

		public static ILocalUser localUser {
			get { return Active.localUser; }
		}

		/// <summary>Answers success (on a later frame) when the user is signed in.</summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Debug.Log("Social.ReportProgress(" + achievementID + ", " + progress + ")");
			AnswerLater(callback);
		}

		/// <summary>Answers success (on a later frame) when the user is signed in.</summary>
		public static void ReportScore(long score, string board, Action<bool> callback) {
			Debug.Log("Social.ReportScore(" + score + ", " + board + ")");
			AnswerLater(callback);
		}

		public static void ShowAchievementsUI() {
			Debug.Log("Social.ShowAchievementsUI()");
		}

		public static void ShowLeaderboardUI() {
			Debug.Log("Social.ShowLeaderboardUI()");
		}

		private static void AnswerLater(Action<bool> callback) {
			ILocalUser user = localUser;
			bool success = user != null && user.authenticated;
			if (callback != null) {
				EngineServices.Later(() => callback(success));
			}
		}
	}
}
