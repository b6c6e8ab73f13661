// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour (engine stand-in; see README).
namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_gameObject;

		internal void CheckAlive() {
			if (m_destroyed || (object)m_gameObject == null) {
				throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
			}
		}

		public GameObject gameObject {
			get {
				CheckAlive();
				return m_gameObject;
			}
		}

		public Transform transform {
			get {
				CheckAlive();
				return m_gameObject.m_transform;
			}
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		internal bool m_enabled = true;

		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value) {
					return;
				}
				m_enabled = value;
				EngineCore.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled {
			get { return m_enabled && !m_destroyed && (object)m_gameObject != null && m_gameObject.activeInHierarchy; }
		}
	}
}
