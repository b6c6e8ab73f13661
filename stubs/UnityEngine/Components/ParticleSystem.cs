// Stand-in for Unity's UnityEngine.ParticleSystem (engine stand-in; see README): nothing is emitted; like a default (play-on-awake) system it is alive for its duration plus its particles' lifetime, and a system that died plays again when it is next looked at (a re-spawned pooled effect).
namespace UnityEngine {
	public class ParticleSystem : Component {
		// Unity's defaults: a 5 s emission whose last particles live 5 s more.
		private const float m_duration = 5f;
		private const float m_startLifetime = 5f;

		[SerializeField] private int m_maxParticles = 1000;
		// Game time the current play started; NaN: it starts when the system is next looked at.
		private float m_started = float.NaN;

		public int maxParticles {
			get { return m_maxParticles; }
			set { m_maxParticles = value; }
		}

		/// <summary>True while it emits or particles remain; an inactive system is not alive.</summary>
		public bool IsAlive() {
			if (!gameObject.activeInHierarchy) {
				return false;
			}
			if (float.IsNaN(m_started)) {
				m_started = Time.time;
			}
			if (Time.time < m_started + m_duration + m_startLifetime) {
				return true;
			}
			m_started = float.NaN;
			return false;
		}
	}
}
