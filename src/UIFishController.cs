/*
 * Loops the "move_slow" clip of a child Animation through a one-state machine that plays it on
 * entry and on every update.
 */
using UnityEngine;
using Brateto.StateMachine;

public class UIFishController : StateBehaviour 
{
	public enum States
	{
		Idle,
	}

	Animation m_animation;

	void Awake()
	{
		m_animation = this.gameObject.GetComponentInChildren<Animation>();
		// Looping is set before the state change, so the clip repeats once Idle_Enter starts it.
		m_animation["move_slow"].clip.wrapMode = WrapMode.Loop;

		Initialize<States>();
		ChangeState(States.Idle);
	}

	void Idle_Enter()
	{
		m_animation.Play("move_slow");
	}

	void Idle_Update()
	{
		m_animation.Play("move_slow");
	}
}
