// Stand-in for Unity's UnityEngine.Rigidbody, Collider, SphereCollider, Physics and RaycastHit (engine stand-in; see README): there is no physics simulation; bodies and colliders keep the values set and a raycast hits nothing.
namespace UnityEngine {
	public class Rigidbody : Component {
		// Unity's default physics step (s) and mass (kg).
		private const float m_step = 0.02f;
		private const float m_mass = 1f;

		private Vector3 m_velocity;
		private Vector3 m_angularVelocity;
		[SerializeField] private bool m_isKinematic;

		public Vector3 velocity {
			get { return m_velocity; }
			set { m_velocity = value; }
		}

		public Vector3 angularVelocity {
			get { return m_angularVelocity; }
			set { m_angularVelocity = value; }
		}

		public bool isKinematic {
			get { return m_isKinematic; }
			set { m_isKinematic = value; }
		}

		/// <summary>No simulation runs, so a force only changes the stored velocity (one physics step of Unity's default size, unit mass).</summary>
		public void AddForce(Vector3 force) {
			if (!m_isKinematic) {
				m_velocity = m_velocity + force * (m_step / m_mass);
			}
		}

		public void AddTorque(Vector3 torque) {
			if (!m_isKinematic) {
				m_angularVelocity = m_angularVelocity + torque * (m_step / m_mass);
			}
		}
	}

	public class Collider : Component {
	}

	public class SphereCollider : Collider {
		[SerializeField] private float m_radius = 0.5f;

		public float radius {
			get { return m_radius; }
			set { m_radius = value; }
		}
	}

	public struct RaycastHit {
		private Collider m_collider;

		public Transform transform {
			get { return m_collider != null ? m_collider.transform : null; }
		}
	}

	public class Physics {
		/// <summary>Nothing is simulated, so no collider is hit.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) {
			return new RaycastHit[0];
		}
	}
}
