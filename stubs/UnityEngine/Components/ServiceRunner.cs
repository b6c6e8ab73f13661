// Stand-in helper (no Unity counterpart): a hidden object on which the service stand-ins (the engine's Social sign-in, Unity Ads, UNet and the Android permission answer, and the plug-ins' SDKs) keep their state and answer on a later frame, as the device's callbacks arrive in Unity (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Created on demand and kept across scenes. Each frame it runs the answers queued on an earlier
	/// frame, in the order they were queued.
	/// </summary>
	internal sealed class EngineServiceRunner : MonoBehaviour {
		private struct Pending {
			public int m_frame;
			public Action m_action;
		}

		private readonly List<Pending> m_pending = new List<Pending>();

		internal void Enqueue(Action action) {
			m_pending.Add(new Pending { m_frame = Time.frameCount, m_action = action });
		}

		private void Update() {
			int frame = Time.frameCount;
			var due = new List<Action>();
			for (int i = 0; i < m_pending.Count; ) {
				if (m_pending[i].m_frame < frame) {
					due.Add(m_pending[i].m_action);
					m_pending.RemoveAt(i);
				} else {
					i++;
				}
			}
			foreach (Action action in due) {
				try {
					action();
				} catch (Exception e) {
					// As in Unity, a faulty callback is logged and the others still run.
					Debug.LogError(e.ToString());
				}
			}
		}
	}

	/// <summary>
	/// The services' state for one run of the engine. It lives as long as the runner object: when the
	/// engine drops every object (EngineHost.Reset, a new run of the app), the next call finds the
	/// runner destroyed and starts from a blank state, as a restarted app would.
	/// </summary>
	public static class EngineServices {
		private static EngineServiceRunner m_runner;
		private static readonly Dictionary<Type, object> m_states = new Dictionary<Type, object>();

		private static EngineServiceRunner Runner {
			get {
				if ((object)m_runner != null && m_runner == null) {
					m_runner = null;
					m_states.Clear();
				}
				if ((object)m_runner == null) {
					var go = new GameObject("EngineServices");
					Object.DontDestroyOnLoad(go);
					m_runner = go.AddComponent<EngineServiceRunner>();
				}
				return m_runner;
			}
		}

		/// <summary>The state object of type T for this run (blank at the start of each run).</summary>
		public static T State<T>() where T : class, new() {
			EngineServiceRunner runner = Runner;
			object state;
			if (!m_states.TryGetValue(typeof(T), out state)) {
				state = new T();
				m_states[typeof(T)] = state;
			}
			return (T)state;
		}

		/// <summary>Runs the action on a later frame.</summary>
		public static void Later(Action action) {
			Runner.Enqueue(action);
		}

		/// <summary>A stable id for a stand-in user of this device: the first hex digits of SHA-256 over purpose and device id.</summary>
		public static string DeviceHash(string purpose, int length) {
			byte[] bytes = Encoding.UTF8.GetBytes(purpose + ":" + SystemInfo.deviceUniqueIdentifier);
			string hex = Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();
			return hex.Substring(0, Math.Min(length, hex.Length));
		}
	}
}
