// Stand-in for Unity's UnityEngine.Object (engine stand-in; see README).
using System;
using System.Threading;

namespace UnityEngine {
	public class Object {
		static int s_nextInstanceId;

		int m_instanceId;
		string m_name = "";
		// Set once the object is destroyed: from then on it compares equal to null.
		internal bool m_destroyed;
		// Set by Destroy() until the end of the frame destroys it.
		internal bool m_destroyPending;

		public Object() {
			m_instanceId = Interlocked.Increment(ref s_nextInstanceId);
		}

		// A component's name is its GameObject's name.
		public string name {
			get {
				Component component = this as Component;
				if (component != null && (object)component.m_gameObject != null) {
					return component.m_gameObject.m_name;
				}
				return m_name;
			}
			set {
				Component component = this as Component;
				if (component != null && (object)component.m_gameObject != null) {
					component.m_gameObject.m_name = value ?? "";
					return;
				}
				m_name = value ?? "";
			}
		}

		// A copy of a plain asset (texture, material, ...): same field values, new identity.
		internal Object CloneShallow() {
			Object copy = (Object)MemberwiseClone();
			copy.m_instanceId = Interlocked.Increment(ref s_nextInstanceId);
			copy.m_destroyed = false;
			copy.m_destroyPending = false;
			return copy;
		}

		public override string ToString() {
			if (m_destroyed) {
				return "null";
			}
			return name + " (" + GetType().FullName + ")";
		}

		public override int GetHashCode() {
			return m_instanceId;
		}

		public override bool Equals(object other) {
			Object obj = other as Object;
			if (obj == null && other != null && !(other is Object)) {
				return false;
			}
			return CompareBaseObjects(this, obj);
		}

		static bool CompareBaseObjects(Object lhs, Object rhs) {
			bool lhsNull = (object)lhs == null;
			bool rhsNull = (object)rhs == null;
			if (lhsNull && rhsNull) {
				return true;
			}
			if (rhsNull) {
				return lhs.m_destroyed;
			}
			if (lhsNull) {
				return rhs.m_destroyed;
			}
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y) {
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y) {
			return !CompareBaseObjects(x, y);
		}

		public static implicit operator bool(Object exists) {
			return !CompareBaseObjects(exists, null);
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original) {
			return EngineCore.Instantiate(original, Vector3.zero, Quaternion.identity, false);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return EngineCore.Instantiate(original, position, rotation, true);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Instantiate((Object)original, position, rotation);
		}

		// ---- Destroy ----

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			if (obj == null) {
				return;
			}
			EngineCore.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			DestroyImmediate(obj, false);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
			if (obj == null) {
				return;
			}
			// The allowDestroyingAssets flag is ignored, so assets are destroyed like scene
			// objects, unlike Unity, which refuses to destroy an asset unless the flag is true.
			EngineCore.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			EngineCore.DontDestroyOnLoad(target);
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type) {
			foreach (Object obj in EngineCore.FindObjects(type)) {
				return obj;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}
	}

	public class UnityException : SystemException {
		public UnityException(string message) : base(message) {
		}
	}

	public class MissingReferenceException : SystemException {
		public MissingReferenceException(string message) : base(message) {
		}
	}
}
