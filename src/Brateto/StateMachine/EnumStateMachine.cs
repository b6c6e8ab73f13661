using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Brateto.StateMachine {
	/// <summary>
	/// The state machine of one behaviour: each value of an enum is a state whose handlers are the
	/// owner's methods named &lt;State&gt;_Enter, _Update, _LateUpdate and _Exit (any visibility,
	/// found on the owner's runtime type). An _Enter returning IEnumerator runs as a coroutine of
	/// the owner and is left behind (stops at its next step) once the state changes.
	/// </summary>
	public class EnumStateMachine {
		private class State {
			public Enum m_value;
			public Action m_enter;
			public Func<IEnumerator> m_enterRoutine;
			public Action m_update;
			public Action m_lateUpdate;
			public Action m_exit;
		}

		/// <summary>
		/// Raised with the new state each time the state changes, before its _Enter runs.
		/// </summary>
		public event Action<Enum> Changed;

		private readonly MonoBehaviour m_owner;
		private Type m_stateType = null;
		private Dictionary<Enum, State> m_states = null;
		private State m_current = null;
		// Counts entered states, so an enter coroutine can tell that its state is over.
		private int m_enterCount = 0;
		// While an _Exit runs, a new request only sets where the transition goes.
		private bool m_isExiting = false;
		private State m_destination = null;

		public EnumStateMachine(MonoBehaviour owner)
		{
			m_owner = owner;
		}

		public MonoBehaviour Owner {
			get { return m_owner; }
		}

		/// <summary>
		/// Binds the handlers of every value of TState. The current state is kept if it is of
		/// the same enum.
		/// </summary>
		public void Initialize<TState>() where TState : struct, Enum
		{
			m_stateType = typeof(TState);
			m_states = new Dictionary<Enum, State>();
			foreach (TState value in Enum.GetValues(typeof(TState))) {
				Enum key = value;
				if (m_states.ContainsKey(key)) {
					continue;
				}
				string name = key.ToString();
				State state = new State();
				state.m_value = key;
				MethodInfo enter = FindMethod(name + "_Enter");
				if (enter != null) {
					if (enter.ReturnType == typeof(IEnumerator)) {
						state.m_enterRoutine = (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), m_owner, enter);
					}
					else {
						state.m_enter = (Action)Delegate.CreateDelegate(typeof(Action), m_owner, enter);
					}
				}
				state.m_update = BindAction(name + "_Update");
				state.m_lateUpdate = BindAction(name + "_LateUpdate");
				state.m_exit = BindAction(name + "_Exit");
				m_states.Add(key, state);
			}
			if (m_current != null) {
				m_current = m_states.ContainsKey(m_current.m_value) ? m_states[m_current.m_value] : null;
			}
		}

		/// <summary>
		/// The current state, or null before the first ChangeState.
		/// </summary>
		public Enum GetState()
		{
			return m_current != null ? m_current.m_value : null;
		}

		/// <summary>
		/// Runs the current state's _Exit, then makes newState current and runs its _Enter.
		/// Safe ignores a change to the state that is already current and, asked from inside an
		/// _Exit, keeps the change already under way; Overwrite always re-enters and, from inside
		/// an _Exit, redirects the change. A change asked from inside an _Enter is a new change.
		/// </summary>
		public void ChangeState(Enum newState, StateTransition transition)
		{
			if (m_states == null) {
				throw new InvalidOperationException(m_owner.GetType().Name + ": Initialize<States>() must run before ChangeState(" + newState + ").");
			}
			if (newState == null || newState.GetType() != m_stateType || m_states.ContainsKey(newState) == false) {
				throw new ArgumentException(m_owner.GetType().Name + ": " + newState + " is not a state of " + m_stateType.Name + ".");
			}
			State next = m_states[newState];

			if (m_isExiting) {
				if (transition == StateTransition.Overwrite) {
					m_destination = next;
				}
				return;
			}
			if (transition == StateTransition.Safe && next == m_current) {
				return;
			}

			if (m_current != null && m_current.m_exit != null) {
				m_isExiting = true;
				m_destination = next;
				try {
					m_current.m_exit();
				}
				finally {
					m_isExiting = false;
				}
				next = m_destination;
				m_destination = null;
			}

			m_current = next;
			m_enterCount++;
			if (Changed != null) {
				Changed(next.m_value);
			}
			if (next.m_enterRoutine != null) {
				m_owner.StartCoroutine(RunEnter(next.m_enterRoutine(), m_enterCount));
			}
			else if (next.m_enter != null) {
				next.m_enter();
			}
		}

		public void Update()
		{
			if (m_current != null && m_current.m_update != null) {
				m_current.m_update();
			}
		}

		public void LateUpdate()
		{
			if (m_current != null && m_current.m_lateUpdate != null) {
				m_current.m_lateUpdate();
			}
		}

		private IEnumerator RunEnter(IEnumerator routine, int enterCount)
		{
			while (enterCount == m_enterCount && routine.MoveNext()) {
				if (enterCount != m_enterCount) {
					yield break;
				}
				yield return routine.Current;
			}
		}

		private Action BindAction(string methodName)
		{
			MethodInfo method = FindMethod(methodName);
			if (method == null) {
				return null;
			}
			return (Action)Delegate.CreateDelegate(typeof(Action), m_owner, method);
		}

		private MethodInfo FindMethod(string methodName)
		{
			for (Type type = m_owner.GetType(); type != null; type = type.BaseType) {
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null) {
					return method;
				}
			}
			return null;
		}
	}
}
