// Stand-in helper shared by the SDK stand-ins (Facebook, Google Play Games, Prime31 IAB, AdColony, IgaWorks): their state for one run of the app and their answers on a later frame, through the engine stand-in's EngineServices (see README).
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace PluginStandIns {
	/// <summary>
	/// The stand-ins' state for one run of the engine, blank again when the engine drops every object
	/// (EngineHost.Reset, i.e. a new run of the app), and their answers, run on a later frame.
	/// </summary>
	internal static class PluginSession {
		internal static T State<T>() where T : class, new() {
			return EngineServices.State<T>();
		}

		internal static void Later(Action action) {
			EngineServices.Later(action);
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
