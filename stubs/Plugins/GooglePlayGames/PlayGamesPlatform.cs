// Stand-in for the Google Play Games plug-in (sign-in stand-in: signed out at first start; a login call signs in a stand-in player of this device, remembered on the device; see README).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames {
	/// <summary>Play Games as Unity's social platform: Activate makes it Social.Active.</summary>
	public class PlayGamesPlatform : ISocialPlatform {
		internal sealed class State {
			public PlayGamesPlatform m_instance;
			public bool m_signedIn;
			public bool m_triedSignIn;
		}

		private readonly PlayGamesLocalUser m_localUser = new PlayGamesLocalUser();

		private PlayGamesPlatform() {
		}

		internal static State Current {
			get { return EngineServices.State<State>(); }
		}

		public ILocalUser localUser {
			get { return m_localUser; }
		}

		public static PlayGamesPlatform InitializeInstance(PlayGamesClientConfiguration configuration) {
			State state = Current;
			if (state.m_instance == null) {
				state.m_instance = new PlayGamesPlatform();
			}
			Debug.Log("GooglePlayGames: InitializeInstance()");
			return state.m_instance;
		}

		/// <summary>Makes Play Games the platform behind Unity's Social API; the next Authenticate is the silent start-up sign-in.</summary>
		public static PlayGamesPlatform Activate() {
			State state = Current;
			if (state.m_instance == null) {
				state.m_instance = new PlayGamesPlatform();
			}
			state.m_triedSignIn = false;
			Social.Active = state.m_instance;
			Debug.Log("GooglePlayGames: Activate()");
			return state.m_instance;
		}
	}

	/// <summary>A Play Games player.</summary>
	public class PlayGamesUserProfile : IUserProfile {
		internal PlayGamesUserProfile() {
		}

		public virtual string id {
			get { return string.Empty; }
		}

		public virtual string userName {
			get { return string.Empty; }
		}

		/// <summary>The player's picture; "" when the player has none (as the stand-in player).</summary>
		public virtual string AvatarURL {
			get { return string.Empty; }
		}
	}

	/// <summary>
	/// The signed-in player. Signed out at the start of each run until Authenticate succeeds; the
	/// player (id from the device id) is kept in PlayerPrefs, so a later sign-in gives the same player.
	/// </summary>
	public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser {
		private const string PREFS_PLAYER_ID = "googleplaygames_standin_player_id";

		internal PlayGamesLocalUser() {
		}

		public bool authenticated {
			get { return PlayGamesPlatform.Current.m_signedIn; }
		}

		public bool underage {
			get { return false; }
		}

		/// <summary>"" while signed out.</summary>
		public override string id {
			get { return authenticated ? PlayerPrefs.GetString(PREFS_PLAYER_ID, string.Empty) : string.Empty; }
		}

		/// <summary>"" while signed out.</summary>
		public override string userName {
			get {
				string playerId = id;
				return playerId.Length == 0 ? string.Empty : "Player " + playerId.Substring(2, 6).ToUpperInvariant();
			}
		}

		/// <summary>
		/// Answers on a later frame. The first call after Activate is the silent sign-in at start-up (also
		/// after the game restarts itself): it signs in only a player this device signed in before. A later
		/// call is the user's sign-in: it signs in the device's stand-in player and remembers it.
		/// </summary>
		public void Authenticate(Action<bool> callback) {
			Debug.Log("GooglePlayGames: Authenticate()");
			bool silent = !PlayGamesPlatform.Current.m_triedSignIn;
			PlayGamesPlatform.Current.m_triedSignIn = true;
			EngineServices.Later(() => {
				if (silent && string.IsNullOrEmpty(PlayerPrefs.GetString(PREFS_PLAYER_ID, string.Empty))) {
					Debug.Log("GooglePlayGames: not signed in");
					if (callback != null) {
						callback(false);
					}
					return;
				}
				if (string.IsNullOrEmpty(PlayerPrefs.GetString(PREFS_PLAYER_ID, string.Empty))) {
					PlayerPrefs.SetString(PREFS_PLAYER_ID, "g_" + EngineServices.DeviceHash("googleplaygames-player", 16));
					PlayerPrefs.Save();
				}
				PlayGamesPlatform.Current.m_signedIn = true;
				Debug.Log("GooglePlayGames: signed in as " + id);
				if (callback != null) {
					callback(true);
				}
			});
		}
	}
}
