/*
 * Shows a fast-swimming fish with a bubble trail: Awake loops move_slow and enters its single Idle
 * state, whose entry plays the clip at double speed and takes a pooled bubble effect, moving it
 * and all its children onto the UI layer. Each update keeps the bubbles on the fish, and disabling
 * the object returns them to the pool.
 */
using UnityEngine;

public class FishRunController : Brateto.StateMachine.StateBehaviour
{
	public enum States
	{
		Idle,
	}

	private Animation m_animation;
	private GameObject m_bubbleEffect;

	private void Awake()
	{
		m_animation = gameObject.GetComponentInChildren<Animation>();
		m_animation["move_slow"].clip.wrapMode = WrapMode.Loop;

		Initialize<States>();
		ChangeState(States.Idle);
	}

	void Idle_Enter()
	{
		m_animation["move_slow"].speed = 2.0f;
		m_animation.Play("move_slow");

		m_bubbleEffect = SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("fish_run_bubble", transform.position, Quaternion.identity, true);
		m_bubbleEffect.layer = LayerMask.NameToLayer("UI");

		Transform[] temp = m_bubbleEffect.GetComponentsInChildren<Transform>();
		for (int i = 0; i <= temp.Length - 1; ++i) 
		{
			temp[i].gameObject.layer = LayerMask.NameToLayer("UI");
		}
	}

	void Idle_Update()
	{
		if(m_bubbleEffect != null)
		{
			m_bubbleEffect.transform.position = transform.position;
		}
	}

	void OnDisable()
	{
		if(m_bubbleEffect != null)
		{
			SingletonMonoBehaviour<ResourceManager>.Instance.DespawnPoolEffect("fish_run_bubble", m_bubbleEffect);
			m_bubbleEffect = null;
		}
	}
}
