// Stand-in for Unity's UnityEngine.GameObject (engine stand-in; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal Transform m_transform;
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal string m_tag = "Untagged";
		internal int m_layer;
		// In the world (a scene or DontDestroyOnLoad), as opposed to a prefab asset or one being built.
		internal bool m_live;
		internal bool m_dontDestroyOnLoad;

		public GameObject(string name) : this(name, true) {
		}

		internal GameObject(string name, bool live) {
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (live) {
				EngineCore.MakeLive(this);
			}
		}

		internal void CheckAlive() {
			if (m_destroyed) {
				throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			}
		}

		public Transform transform {
			get {
				CheckAlive();
				return m_transform;
			}
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy { get { return m_live && ActiveInTree; } }

		// Active when it and all its parents are active (regardless of being in the world).
		internal bool ActiveInTree {
			get {
				Transform t = m_transform;
				while (t != null) {
					if (!t.m_gameObject.m_activeSelf) {
						return false;
					}
					t = t.m_parent;
				}
				return true;
			}
		}

		public string tag {
			get { return m_tag; }
			// Any non-empty string is accepted as a tag here, and null or empty becomes
			// "Untagged", unlike Unity, which throws a UnityException for a tag that is not
			// defined in its tag list.
			set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer {
			get { return m_layer; }
			// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
			// error for other values.
			set { m_layer = value; }
		}

		public bool CompareTag(string tag) {
			// This is a plain string comparison, so a tag that is not defined just gives false,
			// unlike Unity, which also logs an error for it.
			return m_tag == tag;
		}

		public void SetActive(bool value) {
			CheckAlive();
			if (m_activeSelf == value) {
				return;
			}
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			EngineCore.ActiveChanged(this, wasActive);
		}

		// ---- components ----

		public Component AddComponent(Type componentType) {
			CheckAlive();
			return EngineCore.AddComponent(this, componentType);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		// The object's first (live) component of the type, or null.
		static Component FirstOf(GameObject go, Type type) {
			foreach (Component c in go.m_components) {
				if (!c.m_destroyed && type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		// Adds the object's (live) components of the type to the list.
		static void AllOf(GameObject go, Type type, List<Component> list) {
			foreach (Component c in go.m_components) {
				if (!c.m_destroyed && type.IsInstanceOfType(c)) {
					list.Add(c);
				}
			}
		}

		public Component GetComponent(Type type) {
			CheckAlive();
			return FirstOf(this, type);
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type) {
			CheckAlive();
			var list = new List<Component>();
			AllOf(this, type, list);
			return list.ToArray();
		}

		public T[] GetComponents<T>() {
			return Cast<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type, bool includeInactive) {
			CheckAlive();
			return FindInChildren(this, type, includeInactive);
		}

		static Component FindInChildren(GameObject go, Type type, bool includeInactive) {
			if (!includeInactive && !go.ActiveInTree) {
				return null;
			}
			Component own = FirstOf(go, type);
			if (own != null) {
				return own;
			}
			foreach (Transform child in go.m_transform.m_children.ToArray()) {
				Component found = FindInChildren(child.m_gameObject, type, includeInactive);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() {
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive) {
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			CheckAlive();
			var list = new List<Component>();
			if (includeInactive || ActiveInTree) {
				CollectInChildren(this, type, includeInactive, list);
			}
			return list.ToArray();
		}

		static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list) {
			AllOf(go, type, list);
			foreach (Transform child in go.m_transform.m_children) {
				if (includeInactive || child.m_gameObject.m_activeSelf) {
					CollectInChildren(child.m_gameObject, type, includeInactive, list);
				}
			}
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component GetComponentInParent(Type type) {
			CheckAlive();
			Transform t = m_transform;
			while (t != null) {
				GameObject go = t.m_gameObject;
				Component c = go.ActiveInTree ? FirstOf(go, type) : null;
				if (c != null) {
					return c;
				}
				t = t.m_parent;
			}
			return null;
		}

		public T GetComponentInParent<T>() {
			return (T)(object)GetComponentInParent(typeof(T));
		}

		internal static T[] Cast<T>(Component[] components) {
			var result = new T[components.Length];
			for (int i = 0; i < components.Length; i++) {
				result[i] = (T)(object)components[i];
			}
			return result;
		}

		// ---- messages ----

		public void SendMessage(string methodName) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			CheckAlive();
			bool received = EngineCore.SendMessageTo(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- finding ----

		public static GameObject FindGameObjectWithTag(string tag) {
			// A tag that is not defined gives null in this stub, unlike Unity, which throws a
			// UnityException.
			foreach (GameObject go in EngineCore.LiveObjects()) {
				if (go.m_tag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}
	}

	public enum SendMessageOptions {
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
