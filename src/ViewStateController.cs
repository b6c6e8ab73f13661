using System;
using UnityEngine;
using Brateto.StateMachine;

/// <summary>
/// A screen driven by an enum of states, with the same state machine as StateBehaviour:
/// Initialize&lt;States&gt;(), ChangeState, GetState, and StateMachine.Changed.
/// </summary>
public class ViewStateController : ViewController
{
	[NonSerialized] private EnumStateMachine m_stateMachine = null;
	[NonSerialized] private StateMachineDriver m_driver = null;

	/// <summary>
	/// The machine; its Changed event reports each new state.
	/// </summary>
	public EnumStateMachine StateMachine {
		get {
			if (m_stateMachine == null || m_stateMachine.Owner != this) {
				m_stateMachine = new EnumStateMachine(this);
			}
			return m_stateMachine;
		}
	}

	protected void Initialize<TState>() where TState : struct, Enum
	{
		StateMachine.Initialize<TState>();
		if (m_driver == null) {
			m_driver = gameObject.AddComponent<StateMachineDriver>();
			m_driver.Machine = StateMachine;
		}
	}

	public void ChangeState(Enum newState, StateTransition transition = StateTransition.Safe)
	{
		StateMachine.ChangeState(newState, transition);
	}

	/// <summary>
	/// The current state, or null before the first ChangeState.
	/// </summary>
	public Enum GetState()
	{
		return StateMachine.GetState();
	}
}
