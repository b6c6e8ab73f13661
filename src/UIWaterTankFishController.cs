/*
 * Steers a tank fish through a state machine. CreateEvent works only in Load: it attaches, sizes
 * and scales the fish, places its parent ahead, and switches to NormalMove. Each frame, Update
 * turns the parent toward m_targetPosition and moves it forward. Every 2.5–3.5 seconds,
 * CheckChangeState picks a new target and a swim state. TouchEvent switches swimming to FearMove,
 * which falls back to SpeedUpMove once "struggle" stops playing.
 */
using System;
using UnityEngine;

public class UIWaterTankFishController : Brateto.StateMachine.StateBehaviour
{
	private Animation m_animation;
	public Vector3 m_targetPosition = new Vector3();
	private float m_nextTimeChangeTarget = 0f;
	private float m_rotationSpeed = 1.5f;
	private float m_moveSpeed = 3f;

	/// <summary>
	/// Depth of the renderer bounds, set in CreateEvent; move speeds and target distances scale by
	/// it.
	/// </summary>
	private float m_meshSizeZ = 1.5f;

	/// <summary>
	/// Static, so it is shared by every fish.
	/// </summary>
	private static float m_boundingRadius = 1.5f;

	private void Awake() 
	{
		m_animation = this.gameObject.GetComponentInChildren<Animation>();

		m_animation["move_slow"].wrapMode = WrapMode.Loop;

		this.Initialize<States>();

		this.ChangeState(States.Load);
	}

	private void NormalMove_Enter()
	{
		m_moveSpeed = 0.5f * m_meshSizeZ;
		m_rotationSpeed = 1.0f;

		m_animation["move_slow"].speed = 2.0f;
		m_animation.Blend("move_slow");
	}

	private void SpeedUpMove_Enter()
	{
		m_moveSpeed = 0.75f * m_meshSizeZ;
		m_rotationSpeed = 2.0f;

		m_animation["move_slow"].speed = 3.0f;
		m_animation.Blend("move_slow");
	}

	private void FearMove_Enter()
	{
		m_moveSpeed = 1.0f * m_meshSizeZ;
		m_rotationSpeed = 2.0f;

		m_animation.Blend("struggle");
	}

	private void FearMove_Update()
	{
		if (m_animation.IsPlaying("struggle") == false)
		{
			this.ChangeState(States.SpeedUpMove);
		}
	}

	void Update() 
	{
		Vector3 dir = m_targetPosition - this.transform.parent.position;
		float magni = dir.magnitude;

		// LookRotation needs a non-zero direction, so near-zero offsets keep the current heading.
		if (magni > 0.001f)
		{
			Quaternion targetRot = Quaternion.LookRotation(dir);
			// Eases toward the target over several frames rather than snapping to it.
			this.transform.parent.rotation = Quaternion.Slerp(this.transform.parent.rotation, targetRot, Time.deltaTime * m_rotationSpeed);
		}

		// Moves along the current facing, so the fish curves toward its target.
		transform.parent.position += transform.parent.forward * Time.deltaTime * m_moveSpeed;
		
		CheckChangeState();
	}

	void CheckChangeState()
	{
		if (m_nextTimeChangeTarget < Time.time)
		{
			m_nextTimeChangeTarget = Time.time + UnityEngine.Random.Range(2.5f, 3.5f);
			
			// Example: with m_meshSizeZ 2, the target lies 10–30 units ahead, offset up to 3 units
			// in any direction.
			m_targetPosition = (UnityEngine.Random.onUnitSphere * m_boundingRadius * m_meshSizeZ) + (Vector3.forward * UnityEngine.Random.Range(5f, 15f) * m_meshSizeZ);

			int rand = UnityEngine.Random.Range(0, 1000);

			// 801–999 gives NormalMove (about 20%); 0–800 gives SpeedUpMove.
			if (rand > 800)
			{
				this.ChangeState(States.NormalMove);
			}
			else
			{
				this.ChangeState(States.SpeedUpMove);
			}
		}
	}

	public void TouchEvent()
	{
		// Load and FearMove ignore touches.
		if ((States)this.GetState() == States.NormalMove || (States)this.GetState() == States.SpeedUpMove)
		{
			this.ChangeState(States.FearMove);
		}
	}

	public enum States
	{
		Load = 0,
		NormalMove,
		SpeedUpMove,
		FearMove,
	}

	public void CreateEvent(Transform parent, long fishGradeIdx)
	{
		if ((States)this.GetState() == States.Load)
		{
			this.transform.parent = parent;
			this.transform.position = parent.position;
			this.transform.localEulerAngles = new Vector3(0, 180, 0);


            Renderer tempRenderer = this.GetComponentInChildren<Renderer>();

			if (tempRenderer != null)
			{
			    m_meshSizeZ = tempRenderer.bounds.size.z;
			}

            TBFishGrade fg = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIdx);
            if (fg != null)
            {
                TBFish f = SingletonMonoBehaviour<TableManager>.Instance.GetFish(fg.FishIdx);
                if (f != null)
                {
					// UnityScale is a percentage: 150 multiplies the current scale by 1.5.
					float scale = f.UnityScale / 100f;
                    this.transform.localScale = new Vector3(this.transform.localScale.x * scale, 
															this.transform.localScale.y * scale, 
															this.transform.localScale.z * scale);
                }
            }


			transform.parent.position = (UnityEngine.Random.insideUnitSphere * m_boundingRadius) + (Vector3.forward * 10f * m_meshSizeZ);

			m_nextTimeChangeTarget = Time.time + UnityEngine.Random.Range(2.5f, 3.5f);
			m_targetPosition = (UnityEngine.Random.onUnitSphere * m_boundingRadius * m_meshSizeZ) + (Vector3.forward * 10f * m_meshSizeZ);

			SphereCollider collider = gameObject.AddComponent<SphereCollider>();
			collider.radius = collider.radius * 1.5f;

			Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
			// Kinematic, so physics won't move the body while the code drives the transform.
			rigidbody.isKinematic = true;

			this.ChangeState(States.NormalMove);
		}
	}
}
