using System;
using UnityEngine;

namespace Brateto.StateMachine {
	/// <summary>
	/// A behaviour driven by an enum of states: Initialize&lt;States&gt;() binds the private
	/// &lt;State&gt;_Enter/_Update/_LateUpdate/_Exit methods of the subclass, ChangeState runs
	/// the old state's _Exit then the new state's _Enter, and a driver component runs _Update and
	/// _LateUpdate each frame.
	/// </summary>
	public class StateBehaviour : MonoBehaviour {
		[NonSerialized] private EnumStateMachine m_stateMachine = null;
		[NonSerialized] private StateMachineDriver m_driver = null;

		/// <summary>
		/// The machine; its Changed event reports each new state.
		/// </summary>
		public EnumStateMachine stateMachine {
			get {
				if (m_stateMachine == null || m_stateMachine.Owner != this) {
					m_stateMachine = new EnumStateMachine(this);
				}
				return m_stateMachine;
			}
		}

		protected void Initialize<TState>() where TState : struct, Enum
		{
			stateMachine.Initialize<TState>();
			if (m_driver == null) {
				m_driver = gameObject.AddComponent<StateMachineDriver>();
				m_driver.Machine = stateMachine;
			}
		}

		public void ChangeState(Enum newState, StateTransition transition = StateTransition.Safe)
		{
			stateMachine.ChangeState(newState, transition);
		}

		/// <summary>
		/// The current state, or null before the first ChangeState.
		/// </summary>
		public Enum GetState()
		{
			return stateMachine.GetState();
		}
	}
}
