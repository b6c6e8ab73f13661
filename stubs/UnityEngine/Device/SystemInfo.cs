// Stand-in for Unity's UnityEngine.SystemInfo (engine stand-in; see README): the device id is a GUID kept in
// a file of the persistent data folder, so each data folder is one device.
using System;
using System.IO;

namespace UnityEngine {
	public sealed class SystemInfo {
		static string s_deviceId;
		static readonly object s_lock = new object();

		public static string deviceUniqueIdentifier {
			get {
				lock (s_lock) {
					if (s_deviceId == null) {
						string dir = EngineHost.PersistentDataPath;
						Directory.CreateDirectory(dir);
						string file = Path.Combine(dir, "device_id.txt");
						if (File.Exists(file)) {
							s_deviceId = File.ReadAllText(file).Trim();
						}
						if (string.IsNullOrEmpty(s_deviceId)) {
							s_deviceId = Guid.NewGuid().ToString("N");
							File.WriteAllText(file, s_deviceId);
						}
					}
					return s_deviceId;
				}
			}
		}

		internal static void ClearCache() {
			lock (s_lock) {
				s_deviceId = null;
			}
		}
	}
}
