// Stand-in for Unity's UnityEngine.MonoBehaviour (engine stand-in; see README).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		// Lifecycle state kept by the player loop.
		internal bool m_awoken;
		internal bool m_onEnableCalled;
		internal bool m_started;
		internal bool m_startQueued;

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) {
				throw new NullReferenceException("routine is null");
			}
			return StartRoutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo method = EngineCore.FindMethod(GetType(), methodName, value != null);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine = EngineCore.Invoke(this, method, args) as IEnumerator;
			if (routine == null) {
				return null;
			}
			return StartRoutine(routine, methodName);
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName) {
			if (m_destroyed || (object)m_gameObject == null || !m_gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineCore.StartCoroutine(this, routine, methodName);
		}

		/// <summary>
		/// Only routines started by method name can be stopped one at a time here, unlike Unity,
		/// which also has overloads taking the IEnumerator or the Coroutine.
		/// </summary>
		public void StopCoroutine(string methodName) {
			EngineCore.StopCoroutines(this, c => c.m_methodName != null && c.m_methodName == methodName);
		}

		public void StopAllCoroutines() {
			EngineCore.StopCoroutines(this, c => true);
		}
	}
}
