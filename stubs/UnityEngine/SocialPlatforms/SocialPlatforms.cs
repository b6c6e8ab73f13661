// Stand-in for Unity's UnityEngine.SocialPlatforms (ISocialPlatform, ILocalUser, IUserProfile and the device's own platform Local) (engine stand-in; see README): the sign-in stand-in: signed out at start; Authenticate signs in a stand-in user (id from the device id, remembered on the device) and answers on a later frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms {
	public interface IUserProfile {
		string id { get; }
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile {
		bool authenticated { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
	}

	/// <summary>The device's own platform (Unity's default where there is no Game Center).</summary>
	public class Local : ISocialPlatform {
		private readonly LocalPlayer m_localUser;

		public Local() {
			m_localUser = new LocalPlayer(GetType().Name);
		}

		public ILocalUser localUser {
			get { return m_localUser; }
		}
	}

	/// <summary>
	/// The stand-in user. As in Unity, it is signed out until Authenticate succeeds in this run. The
	/// account is remembered on the device (PlayerPrefs key "standin_social_user_" + platform), so a
	/// later sign-in gives the same user back.
	/// </summary>
	internal sealed class LocalPlayer : ILocalUser {
		private sealed class SignIns {
			public readonly HashSet<string> m_platforms = new HashSet<string>();
		}

		private readonly string m_platform;

		internal LocalPlayer(string platform) {
			m_platform = platform;
		}

		private string PrefsKey {
			get { return "standin_social_user_" + m_platform; }
		}

		public bool authenticated {
			get { return EngineServices.State<SignIns>().m_platforms.Contains(m_platform); }
		}

		public bool underage {
			get { return false; }
		}

		/// <summary>"" while signed out.</summary>
		public string id {
			get { return authenticated ? PlayerPrefs.GetString(PrefsKey, string.Empty) : string.Empty; }
		}

		/// <summary>"" while signed out.</summary>
		public string userName {
			get {
				string userId = id;
				return userId.Length == 0 ? string.Empty : "Player " + userId.Substring(0, 6);
			}
		}

		/// <summary>Signs in the device's stand-in user on a later frame, then calls back with true.</summary>
		public void Authenticate(Action<bool> callback) {
			Debug.Log("Social(" + m_platform + ").localUser.Authenticate()");
			if (string.IsNullOrEmpty(PlayerPrefs.GetString(PrefsKey, string.Empty))) {
				PlayerPrefs.SetString(PrefsKey, EngineServices.DeviceHash(m_platform, 16));
				PlayerPrefs.Save();
			}
			EngineServices.Later(() => {
				EngineServices.State<SignIns>().m_platforms.Add(m_platform);
				if (callback != null) {
					callback(true);
				}
			});
		}
	}
}
