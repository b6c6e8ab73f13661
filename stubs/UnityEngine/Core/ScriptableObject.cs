// Stand-in for Unity's UnityEngine.ScriptableObject (engine stand-in; see README).
using System;
using System.Reflection;

namespace UnityEngine {
	public class ScriptableObject : Object {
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
			MethodInfo m = EngineCore.FindMethodWithParams(obj.GetType(), name, 0);
			if (m != null) {
				EngineCore.Invoke(obj, m, null);
			}
		}
	}
}
