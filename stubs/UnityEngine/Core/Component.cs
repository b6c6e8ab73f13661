// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour (engine stand-in; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_gameObject;

		public Component() {
		}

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

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public bool CompareTag(string tag) {
			return gameObject.CompareTag(tag);
		}

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { gameObject.GetComponents<T>(results); }
		public Component GetComponentInChildren(Type t) { return gameObject.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return gameObject.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return gameObject.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return gameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(List<T> results) { gameObject.GetComponentsInChildren<T>(results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { gameObject.GetComponentsInChildren<T>(includeInactive, result); }
		public Component GetComponentInParent(Type t) { return gameObject.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public Component[] GetComponentsInParent(Type t) { return gameObject.GetComponentsInParent(t); }
		public Component[] GetComponentsInParent(Type t, bool includeInactive) { return gameObject.GetComponentsInParent(t, includeInactive); }
		public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component {
		internal bool m_enabled = true;

		public Behaviour() {
		}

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
