// Stand-in for NGUI's EventDelegate (plug-in stand-in; see README).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

// One entry of an NGUI event list (UIButton.onClick, UITweener.onFinished, ...): either a C# callback
// or a MonoBehaviour target plus the name of a method called by reflection.
[Serializable]
public class EventDelegate {
	public delegate void Callback();

	public bool oneShot = false;

	MonoBehaviour m_target;
	string m_methodName;
	[NonSerialized] Callback m_callback;

	public EventDelegate() {
	}

	public EventDelegate(Callback call) {
		Set(call);
	}

	public EventDelegate(MonoBehaviour target, string methodName) {
		Set(target, methodName);
	}

	void Set(Callback call) {
		m_callback = call;
		m_target = call != null ? call.Target as MonoBehaviour : null;
		m_methodName = call != null ? call.Method.Name : null;
	}

	public void Set(MonoBehaviour target, string methodName) {
		m_callback = null;
		m_target = target;
		m_methodName = methodName;
	}

	// Runs the callback (or the target's method); false when there is nothing valid to run.
	public bool Execute() {
		if (m_callback != null) {
			if (!IsAlive(m_callback.Target)) {
				return false;
			}
			m_callback();
			return true;
		}
		if (m_target == null || string.IsNullOrEmpty(m_methodName)) {
			return false;
		}
		MethodInfo method = FindMethod(m_target.GetType(), m_methodName);
		if (method == null) {
			Debug.LogError("EventDelegate: " + m_target.GetType().Name + " has no method " + m_methodName);
			return false;
		}
		ParameterInfo[] parameters = method.GetParameters();
		object[] args = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++) {
			args[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;
		}
		try {
			method.Invoke(m_target, args);
		} catch (TargetInvocationException ex) {
			ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
		}
		return true;
	}

	public override bool Equals(object obj) {
		if (obj == null) {
			return false;
		}
		Callback call = obj as Callback;
		if (call != null) {
			if (m_callback != null) {
				return m_callback.Equals(call);
			}
			return ReferenceEquals(m_target, call.Target) && m_methodName == call.Method.Name;
		}
		EventDelegate other = obj as EventDelegate;
		if (other != null) {
			if (ReferenceEquals(this, other)) {
				return true;
			}
			if (m_callback != null || other.m_callback != null) {
				return m_callback != null && other.m_callback != null && m_callback.Equals(other.m_callback);
			}
			return ReferenceEquals(m_target, other.m_target) && m_methodName == other.m_methodName;
		}
		return false;
	}

	public override int GetHashCode() {
		return m_methodName != null ? m_methodName.GetHashCode() : 0;
	}

	public override string ToString() {
		if (m_target != null && !string.IsNullOrEmpty(m_methodName)) {
			return m_target.GetType().Name + "/" + m_methodName;
		}
		return m_callback != null ? "[delegate]" : "[empty]";
	}

	// Runs every entry of the list that is still in it when its turn comes (a callback may change the
	// list), then drops the one-shot entries.
	public static void Execute(List<EventDelegate> list) {
		if (list == null || list.Count == 0) {
			return;
		}
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; i++) {
			EventDelegate del = copy[i];
			if (del == null || !list.Contains(del)) {
				continue;
			}
			del.Execute();
			if (del.oneShot) {
				list.Remove(del);
			}
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
		return Add(list, callback, false);
	}

	// Adds the callback unless the list already holds it (then that entry is returned).
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
		if (list == null || callback == null) {
			return null;
		}
		for (int i = 0; i < list.Count; i++) {
			EventDelegate existing = list[i];
			if (existing != null && existing.Equals(callback)) {
				return existing;
			}
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	static bool IsAlive(object target) {
		UnityEngine.Object obj = target as UnityEngine.Object;
		if ((object)obj != null) {
			return obj != null;
		}
		return true;
	}

	/// <summary>
	/// Only methods whose every parameter has a default value are found, searching the type and
	/// then each base type, and Execute passes those defaults; NGUI's own EventDelegate can also
	/// call methods whose arguments are set as parameters in the inspector.
	/// </summary>
	static MethodInfo FindMethod(Type type, string name) {
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null; t = t.BaseType) {
			MethodInfo[] methods = t.GetMethods(flags);
			for (int i = 0; i < methods.Length; i++) {
				if (methods[i].Name != name) {
					continue;
				}
				bool callable = true;
				ParameterInfo[] ps = methods[i].GetParameters();
				for (int p = 0; p < ps.Length; p++) {
					if (!ps[p].HasDefaultValue) {
						callable = false;
					}
				}
				if (callable) {
					return methods[i];
				}
			}
		}
		return null;
	}
}
