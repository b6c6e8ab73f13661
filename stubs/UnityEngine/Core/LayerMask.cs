// Stand-in for Unity's UnityEngine.LayerMask (engine stand-in; see README): Unity's built-in layers, and each
// other name gets the next free user layer (8..31) on first use.

namespace UnityEngine {
	public struct LayerMask {
		static readonly string[] s_names = new string[32];
		static readonly object s_lock = new object();

		static LayerMask() {
			s_names[0] = "Default";
			s_names[1] = "TransparentFX";
			s_names[2] = "Ignore Raycast";
			s_names[4] = "Water";
			s_names[5] = "UI";
		}

		public static int NameToLayer(string layerName) {
			if (string.IsNullOrEmpty(layerName)) {
				return -1;
			}
			lock (s_lock) {
				for (int i = 0; i < 32; i++) {
					if (s_names[i] == layerName) {
						return i;
					}
				}
				for (int i = 8; i < 32; i++) {
					if (s_names[i] == null) {
						s_names[i] = layerName;
						return i;
					}
				}
				return -1;
			}
		}
	}
}
