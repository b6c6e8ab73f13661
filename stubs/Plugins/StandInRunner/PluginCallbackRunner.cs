// Stand-in helper shared by the SDK stand-ins (Facebook, Google Play Games, Prime31 IAB, AdColony, IgaWorks): a hidden object that answers their calls on a later frame, as the real SDKs' native callbacks arrive (see README).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace PluginStandIns {
	/// <summary>
	/// Created on demand (kept across scenes). Each frame it runs the answers queued on an earlier
	/// frame, in the order they were queued.
	/// </summary>
	public sealed class PluginCallbackRunner : MonoBehaviour {
		private struct Pending {
			public int m_frame;
			public Action m_action;
		}

		private readonly List<Pending> m_pending = new List<Pending>();

		internal void Enqueue(Action action) {
			m_pending.Add(new Pending { m_frame = Time.frameCount, m_action = action });
		}

		void Update() {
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
	/// The stand-ins' state for one run of the engine. The state lives as long as the runner object:
	/// when the engine drops every object (EngineHost.Reset, i.e. a new run of the app), the next
	/// plug-in call finds the runner destroyed and starts from a blank state, as a restarted app would.
	/// </summary>
	internal static class PluginSession {
		private static PluginCallbackRunner m_runner;
		private static readonly Dictionary<Type, object> m_states = new Dictionary<Type, object>();

		private static PluginCallbackRunner Runner {
			get {
				if ((object)m_runner != null && m_runner == null) {
					// Destroyed with the rest of the objects: a new run.
					m_runner = null;
					m_states.Clear();
				}
				if ((object)m_runner == null) {
					var go = new GameObject("PluginCallbacks");
					UnityEngine.Object.DontDestroyOnLoad(go);
					m_runner = go.AddComponent<PluginCallbackRunner>();
				}
				return m_runner;
			}
		}

		/// <summary>The state object of type T for this run (made blank at the start of each run).</summary>
		internal static T State<T>() where T : class, new() {
			PluginCallbackRunner runner = Runner;
			object state;
			if (!m_states.TryGetValue(typeof(T), out state)) {
				state = new T();
				m_states[typeof(T)] = state;
			}
			return (T)state;
		}

		/// <summary>Runs the answer on a later frame.</summary>
		internal static void Later(Action action) {
			Runner.Enqueue(action);
		}

		internal static void Log(string message) {
			Debug.Log(message);
		}

		/// <summary>A stable id for the stand-in user of this device: hex of SHA-256 over purpose and device id.</summary>
		internal static string DeviceHash(string purpose, int length) {
			byte[] bytes = Encoding.UTF8.GetBytes(purpose + ":" + SystemInfo.deviceUniqueIdentifier);
			string hex = Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();
			return hex.Substring(0, Math.Min(length, hex.Length));
		}
	}
}
