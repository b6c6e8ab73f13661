// Stand-in for Unity's UnityEngine.RenderSettings (engine stand-in; see README): nothing is lit; it keeps the scene's ambient settings.
namespace UnityEngine {
	public sealed class RenderSettings : Object {
		private static Color m_ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		private static float m_ambientIntensity = 1f;

		public static Color ambientLight {
			get { return m_ambientLight; }
			set { m_ambientLight = value; }
		}

		public static float ambientIntensity {
			get { return m_ambientIntensity; }
			set { m_ambientIntensity = value; }
		}
	}
}
