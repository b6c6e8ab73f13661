// Stand-in for Unity's UnityEngine.Random (engine stand-in; see README).
namespace UnityEngine {
	public sealed class Random {
		static System.Random s_random = new System.Random();

		public static void InitState(int seed) {
			s_random = new System.Random(seed);
		}

		public static float value { get { return (float)s_random.NextDouble(); } }

		// min inclusive, max exclusive (returns min when max <= min)
		public static int Range(int min, int max) {
			if (max <= min) {
				return min;
			}
			return s_random.Next(min, max);
		}

		// min <= result < max (Unity's may also return max)
		public static float Range(float min, float max) {
			return min + (float)s_random.NextDouble() * (max - min);
		}

		public static Vector3 onUnitSphere {
			get {
				while (true) {
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					float sqr = v.sqrMagnitude;
					if (sqr > 1E-06f && sqr <= 1f) {
						return v / Mathf.Sqrt(sqr);
					}
				}
			}
		}

		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) {
						return v;
					}
				}
			}
		}
	}
}
