// Stand-in for Unity's UnityEngine.Transform (engine stand-in; see README).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal Transform() {
		}

		public Vector3 localPosition {
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_localRotation; }
			set { m_localRotation = Quaternion.Normalize(value); }
		}

		public Vector3 localScale {
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position {
			get {
				if (m_parent == null) {
					return m_localPosition;
				}
				return m_parent.TransformPoint(m_localPosition);
			}
			set {
				localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
			}
		}

		public Quaternion rotation {
			get {
				if (m_parent == null) {
					return m_localRotation;
				}
				return m_parent.rotation * m_localRotation;
			}
			set {
				localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
			}
		}

		public Vector3 lossyScale {
			get {
				if (m_parent == null) {
					return m_localScale;
				}
				return Vector3.Scale(m_parent.lossyScale, m_localScale);
			}
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return m_localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Transform parent {
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return m_children.Count; } }

		public void SetParent(Transform parent, bool worldPositionStays) {
			if (ReferenceEquals(parent, m_parent)) {
				return;
			}
			for (Transform t = parent; t != null; t = t.m_parent) {
				if (ReferenceEquals(t, this)) {
					Debug.LogError("Can't set the parent of '" + name + "' to one of its own children.");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			GameObject go = m_gameObject;
			bool wasActive = go.activeInHierarchy;
			if (m_parent != null) {
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (parent != null) {
				parent.m_children.Add(this);
			}
			if (worldPositionStays) {
				position = worldPos;
				rotation = worldRot;
				if (m_parent != null) {
					Vector3 ps = m_parent.lossyScale;
					m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
				} else {
					m_localScale = worldScale;
				}
			}
			EngineCore.ParentChanged(go, wasActive);
		}

		static float Div(float a, float b) {
			return b == 0f ? 0f : a / b;
		}

		public Transform GetChild(int index) {
			if (index < 0 || index >= m_children.Count) {
				throw new UnityException("Transform child out of bounds");
			}
			return m_children[index];
		}

		public bool IsChildOf(Transform parent) {
			for (Transform t = this; t != null; t = t.m_parent) {
				if (ReferenceEquals(t, parent)) {
					return true;
				}
			}
			return false;
		}

		// Finds a child by name or by a path of names ("a/b/c"), inactive ones included.
		public Transform Find(string n) {
			if (n == null) {
				return null;
			}
			if (n.Length == 0) {
				return this;
			}
			string[] parts = n.Split('/');
			Transform current = this;
			foreach (string part in parts) {
				if (part.Length == 0) {
					continue;
				}
				if (part == "..") {
					current = current.m_parent;
					if (current == null) {
						return null;
					}
					continue;
				}
				Transform next = null;
				foreach (Transform child in current.m_children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				current = next;
			}
			return current;
		}

		public Vector3 TransformPoint(Vector3 position) {
			Vector3 p = rotation * Vector3.Scale(lossyScale, position) + this.position;
			return p;
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(rotation) * (position - this.position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void LookAt(Transform target) {
			if (target != null) {
				LookAt(target.position, Vector3.up);
			}
		}

		public void LookAt(Vector3 worldPosition) {
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1E-10f) {
				rotation = Quaternion.LookRotation(dir, worldUp);
			}
		}

		public IEnumerator GetEnumerator() {
			return m_children.ToArray().GetEnumerator();
		}
	}
}
