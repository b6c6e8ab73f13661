// Stand-in for Unity's UnityEngine.Gizmos (engine stand-in; see README): editor drawing; nothing is drawn.
namespace UnityEngine {
	public sealed class Gizmos {
		private static Color m_color = Color.white;

		public static Color color {
			get { return m_color; }
			set { m_color = value; }
		}

		public static void DrawLine(Vector3 from, Vector3 to) {
		}

		public static void DrawWireSphere(Vector3 center, float radius) {
		}
	}
}
