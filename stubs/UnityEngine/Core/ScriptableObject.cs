// Stand-in for Unity's UnityEngine.ScriptableObject (engine stand-in; see README).
using System;
using System.Reflection;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public ScriptableObject() {
		}

		public static ScriptableObject CreateInstance(string className) {
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				foreach (Type t in SafeTypes(assembly)) {
					if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) {
						return CreateInstance(t);
					}
				}
			}
			return null;
		}

		static Type[] SafeTypes(Assembly assembly) {
			try {
				return assembly.GetTypes();
			} catch (ReflectionTypeLoadException e) {
				return Array.FindAll(e.Types, t => t != null);
			}
		}

		// Awake and OnEnable run at once, as in Unity.
		public static ScriptableObject CreateInstance(Type type) {
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) {
				return null;
			}
			var obj = (ScriptableObject)Activator.CreateInstance(type, true);
			Message(obj, "Awake");
			Message(obj, "OnEnable");
			return obj;
		}

		public static T CreateInstance<T>() where T : ScriptableObject {
			return (T)CreateInstance(typeof(T));
		}

		static void Message(ScriptableObject obj, string name) {
			for (Type t = obj.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType) {
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) {
					try {
						m.Invoke(obj, null);
					} catch (TargetInvocationException e) {
						Debug.LogException(e.InnerException ?? e);
					}
					return;
				}
			}
		}
	}
}
