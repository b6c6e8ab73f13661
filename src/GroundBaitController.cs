/*
 * Throws a ground bait object along a sampled ballistic arc toward a point below and ahead of the
 * casting position, then reports the landing. Create places the object at the start, stores the
 * casting point and moves from Load to Fly. Fly_Enter samples the path, Fly_Update walks it, and
 * reaching the end enters FlyEnd, which notifies the game root and spawns a splash. UnLoad hands
 * the object back to the resource manager.
 */
using System.Collections.Generic;

using UnityEngine;

using Brateto.StateMachine;

/// <summary>
/// Ground bait controller.
/// </summary>
public class GroundBaitController : StateBehaviour {
	/// <summary>
	/// The state of the controller.
	/// </summary>
	public enum States {
		Load,
		Fly,
		FlyEnd,
	}

	private GameRootViewController GameRootViewController { get; set; }

	[SerializeField]
	private List<Vector3> m_flyPoints = new List<Vector3> ();
	private int m_flyPointsIndex;
	private float m_elapsedInterpolateTime;

	private Transform m_castingPosition;

	void Awake() {
		Initialize<States> ();
		ChangeState (States.Load);
	}
	
	void Fly_Enter() {
		// The target is 1 unit down and 2 units forward of the casting point; the 45 degree pitch
		// set on the transform is what the velocity helper reads.
		var targetPosition = m_castingPosition.position + Vector3.down * 1.0f + m_castingPosition.forward * 2.0f;
		float angle = 45;
		
		transform.LookAt (targetPosition);
		var changeEuler = new Vector3 (360 - angle, transform.eulerAngles.y, transform.eulerAngles.z);
		transform.eulerAngles = changeEuler;
		
		var velocity = HelperTrajectory.GetVelocityWithAngleAndTarget (transform, targetPosition, angle);
		var duration = HelperTrajectory.TimeToReachTarget (velocity, angle, transform.position.y, targetPosition.y);
		
		m_flyPoints = HelperTrajectory.GetTrajectoryPath (velocity, transform.position, 30, duration);
	}
	
	void Fly_Update() {
		if ((m_flyPoints != null) && (m_flyPoints.Count > 2)) {
			transform.position = Vector3.Lerp (m_flyPoints [m_flyPointsIndex], m_flyPoints [m_flyPointsIndex + 1], m_elapsedInterpolateTime);
			// Each segment takes 1/20 s, so 29 segments take about 1.45 s.
			m_elapsedInterpolateTime += Time.deltaTime * 20;
			
			if (m_elapsedInterpolateTime >= 1) {
				m_elapsedInterpolateTime = 0;
				
				++ m_flyPointsIndex;

				// The clamp keeps the Lerp indices valid for any update that runs before the state
				// change.
				if (m_flyPointsIndex > m_flyPoints.Count - 2) {
					m_flyPointsIndex = m_flyPoints.Count - 2;
					m_elapsedInterpolateTime = 1;

					ChangeState(States.FlyEnd);
				}
			}
		}
	}
	
	void FlyEnd_Enter() {
		// GameRootViewController has to be set by Create before the bait lands.
		GameRootViewController.GroundBaitFlyEndEvent ();	
		
		SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect( 
		                                                                 "water_plop",
		                                                                 new Vector3( transform.position.x, 0, transform.position.z),
		                                                                 Quaternion.identity,
		                                                                 false);
	}
		
	public void Create(GameRootViewController gameRootViewController, Transform start, Transform castingPosition) {		
		GameRootViewController = gameRootViewController;
		transform.position = start.position;
		m_castingPosition = castingPosition;

		// Only the first call starts a throw; later calls just move the object and replace the
		// casting point.
		if ((States)GetState () == States.Load) {
			ChangeState(States.Fly);
		}
	}

	public void UnLoad() {
		SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad( gameObject );
	}
}
