/*
 * Simulates and draws a fishing line as a chain of verlet particles from the rod tip to a moving
 * end point, with a state machine deciding how that end moves. Create builds the chain and has to
 * run before any Idle, Fly, Hook, Fight, Landing or ResultFail update, because those updates call
 * UpdateAndDraw, which does not null-check the composite or the pins. The public event methods
 * change state only from certain states: Idle to Fly on a throw, Hook to Fight, Hook or Fight to
 * ResultFail, and Fight to Landing or PvpResultLose. Each update copies the start and end
 * transforms into the pin constraints, steps the simulation and rewrites the LineRenderer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Brateto.StateMachine;

public class FishLineController : StateBehaviour {
	public enum States {
		Load,
		Idle,
		Fly,
		Hook,
		Fight,
		Landing,
		ResultFail,
		PvpResultLose,
	}

	private TackleController TackleController { get; set; }

	private LineRenderer m_lineRenderer;

	private Transform m_start;
	private Transform m_end;

	[SerializeField]
	private List<Vector3> m_flyPoints = new List<Vector3> ();
	/// <summary>
	/// Index of the segment of m_flyPoints being walked; m_elapsedInterpolateTime is the progress
	/// within it, from 0 to 1.
	/// </summary>
	private int m_flyPointsIndex;
	private float m_elapsedInterpolateTime;

	private int m_length;
	public int Length {
		get {
			return m_length;
		}
	}

	private Transform m_castingPosition;
	private float m_flyElapsedTime;

	private Transform m_rodEnd;

	public Transform GetEnd() {
		return m_end;
	}

	public Vector3 StartPosition {
		get {
			return m_start.position;
		}
		set {
			m_start.position = value;
		}
	}
	
	private VerletComposite m_verletComposite;

	private PinConstraint m_pinStart;
	private PinConstraint m_pinEnd;

	private GameObject m_waterWaveEffect;

	void Awake() {
		m_lineRenderer = GetComponent<LineRenderer> ();

		Initialize<States> ();
		ChangeState (States.Load);
	}

	void Load_Enter() {
		if (m_lineRenderer != null) {
			// Alpha fades from 0.4 at the rod end to 0.1 at the far end, and zero vertices keep
			// the line invisible until the first draw.
			m_lineRenderer.SetColors (new Color (1, 1, 1, 0.4f), new Color (1, 1, 1, 0.1f));
			m_lineRenderer.SetWidth (0.0025f, 0.003f);
			m_lineRenderer.SetVertexCount(0);
		}
	}

	void Idle_Enter() {
		// 미끼채비 미준비시 상태
	}

	void Idle_Update() {
		// 미끼채비 챙기기 전까지 낚시줄은 갱신.
		UpdateAndDraw ();
	}

	public void ThrowStartEvent() {
		if ((States)GetState() == States.Idle) {
			ChangeState(States.Fly);
		}
	}

	void Fly_Enter() {
		// Aims slightly below the casting point, then forces a 45 degree pitch; an euler x of 315
		// tilts m_end upward, and the helper derives the launch velocity from this orientation.
		var targetPosition = m_castingPosition.position + Vector3.down * 0.03f;
		float angle = 45;
		
		m_end.LookAt( targetPosition );
		var changeEuler = new Vector3( 360 - angle, m_end.eulerAngles.y, m_end.eulerAngles.z);
		m_end.eulerAngles = changeEuler;
		
		var velocity = HelperTrajectory.GetVelocityWithAngleAndTarget( m_end, targetPosition, angle );
		var duration = HelperTrajectory.TimeToReachTarget ( velocity, angle, m_end.position.y, targetPosition.y);
		
		m_flyPoints = HelperTrajectory.GetTrajectoryPath( velocity, m_end.position, 30, duration);
		m_flyPointsIndex = 0;
		m_elapsedInterpolateTime = 0;
		
		// The rotation only mattered for the velocity calculation, so it is cleared once the path
		// is sampled.
		m_end.rotation = Quaternion.identity;
		
		m_flyElapsedTime = 0;
	}

	void Fly_Update() {
		if ((m_flyPoints != null) && (m_flyPoints.Count > 2)) {
			m_end.position = Vector3.Lerp( m_flyPoints[m_flyPointsIndex], m_flyPoints[m_flyPointsIndex + 1], m_elapsedInterpolateTime );
			// Each segment takes about 1/14 s, so a path of 30 points (29 segments) takes roughly
			// 2.1 s of flight.
			m_elapsedInterpolateTime += Time.deltaTime * 14;

			if (m_elapsedInterpolateTime >= 1) {
				m_elapsedInterpolateTime = 0;

				m_flyPointsIndex++;

				// After the last segment the index and time are clamped so the Lerp indices stay
				// in range, and the end snaps to the casting point just under the water.
				if (m_flyPointsIndex > m_flyPoints.Count - 2) {
					m_flyPointsIndex = m_flyPoints.Count - 2;
					m_elapsedInterpolateTime = 1;

					// 낚시줄 업데이트 끝을 채비의 착지 위치
					m_end.position = new Vector3(m_castingPosition.position.x, -0.008f, m_castingPosition.position.z);

					SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect( 
					                                                                 "water_plop",
					                                                                 new Vector3( m_castingPosition.position.x, 0, m_castingPosition.position.z),
					                                                                 Quaternion.identity,
					                                                                 false);

					ChangeState(States.Hook);
				}
			}
		}
		UpdateAndDraw ();
	}

	void Hook_Enter() {
		// Hands the landed end transform to the tackle controller.
		TackleController.FlyEndFishLineEvent (m_end);
	}

	void Hook_Update() {
		UpdateAndDraw ();
	}

	public void FightingStartEvent() {
		if ((States)GetState() == States.Hook) {
			ChangeState(States.Fight);
		}
	}

	void Fight_Enter() {
		// Zero gravity and a higher stiffness keep the line taut while fighting.
		m_verletComposite.Gravity = new Vector3( 0, 0, 0);
		m_verletComposite.SetStiffness(200);
		m_verletComposite.Friction = 10;

		// The effect is spawned far to the side and hidden; Fight_Update places it and shows it.
		m_waterWaveEffect = SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect( 
		                                                                                     "water_move",
		                                                                                     new Vector3( transform.position.x + 1000, 0, transform.position.z),
		                                                                                     Quaternion.identity,
		                                                                                     true);
		m_waterWaveEffect.SetActive (false);
	}

	void Fight_Update() {
		UpdateAndDraw ();
		if (m_verletComposite.particles.Count > 5) {
			VerletParticle waveParticle = null;

			// Walks from the rod end and keeps the last particle at or above y = 0, which is where
			// the line meets the water; if the first particle is already below 0, no wave is
			// shown.
			for (int i = 0 ; i < m_verletComposite.particles.Count ; i++) {
				if (m_verletComposite.particles[i].pos.y < 0) {
					break;
				}

				waveParticle = m_verletComposite.particles[i];
			}

			if (waveParticle != null) {
				m_waterWaveEffect.SetActive(true);
				Vector3 pos = waveParticle.pos;
				m_waterWaveEffect.transform.position = new Vector3(pos.x, -0.2f, pos.z);
			} else {
				m_waterWaveEffect.SetActive(false);
			}
		}
	}

	void Fight_Exit() {
		SingletonMonoBehaviour<ResourceManager>.Instance.DespawnPoolEffect ("water_move", m_waterWaveEffect);

		m_waterWaveEffect = null;
	}

	public void ResultFailEvent() {
		if (((States)GetState () == States.Hook) ||
			((States)GetState () == States.Fight)) {
			ChangeState(States.ResultFail);
		}
	}

	void ResultFail_Enter() {
		if (m_pinEnd != null) {
			// Lifts the end particle 30 units before taking its pin out of the constraint list, so
			// the released line jumps up and then falls under the restored gravity.
			m_pinEnd.a.pos = new Vector3(m_pinEnd.a.pos.x, m_pinEnd.a.pos.y + 30, m_pinEnd.a.pos.z);

			m_verletComposite.constraints.Remove(m_pinEnd);
			m_verletComposite.Gravity = new Vector3( 0, -1, 0);
			m_verletComposite.SetStiffness(40);
			m_verletComposite.Friction = 1;
		}
	}

	void ResultFail_Update() {
		UpdateAndDraw ();
	}

	public void LandingEvent() {
		if ((States)GetState () == States.Fight) {
			ChangeState(States.Landing);
		}
	}

	public void Landing_Update() {
		UpdateAndDraw ();
	}

	public void PvpResultLoseEvent() {
		if ((States)GetState () == States.Fight) {
			ChangeState(States.PvpResultLose);
		}
	}

	public void PvpResultLose_Enter() {
		if (AppSettings.Instance.IsDebug) {
			Debug.Log("FishLineController PvpResultLose_Enter");
		}
	}

	public void Create( TackleController tackleController, Transform rodEnd, int length, Transform castingPosition ) {
		TackleController = tackleController;
		m_rodEnd = rodEnd;
		m_length = length;
		m_castingPosition = castingPosition;

		var verletComposite = new VerletComposite();
		
		// 미니멀 모드 start -
		var position = m_rodEnd.position;

		// Twelve particles spaced 0.5 apart along -z give a starting chain 5.5 units long; only
		// the first and last particles are pinned, and each neighbour pair is joined by a
		// DistanceConstraint with 55.0f as its third argument.
		var maxLength = 55.0f;
		var dist = 0.5f;
		var particleMax = 12;

		VerletParticle last = null;

		for ( int i = 0; i < particleMax; ++i ) {
			var target = new VerletParticle( position + new Vector3( 0, 0, -dist * i) );

			verletComposite.particles.Add(target);
			
			if (last != null) {
				verletComposite.constraints.Add( new DistanceConstraint( last, target, maxLength) );
			} else {
				m_pinStart = new PinConstraint( target );
				verletComposite.constraints.Add( m_pinStart );
			}
			
			last = target;
		}
		
		m_pinEnd = new PinConstraint(last);
		verletComposite.constraints.Add(m_pinEnd);
		// 미니멀 모드 end -

		m_verletComposite = verletComposite;

		m_start = new GameObject("fishLine_start").transform;
		// Parenting to the rod tip makes the start follow the rod; UpdateAndDraw copies its
		// position into the start pin every frame.
		m_start.parent = m_rodEnd;
		m_start.position = m_rodEnd.position;
		m_pinStart.pos = m_start.position;

		m_end = new GameObject("fishline_end").transform;
		// The end pin follows this transform, so whatever moves it drags the line end along.
		m_end.parent = TackleController.transform;
		m_end.position = m_pinEnd.pos;

		m_verletComposite.Friction = 1;
		m_verletComposite.Gravity = new Vector3(0, -1, 0);
		m_verletComposite.Friction = 1;
		m_verletComposite.SetStiffness(55);

		ChangeState(States.Idle);
	}

	private void DrawVerletPosition () {
		if ( m_verletComposite != null ) {
			// The vertex count is reset from the particle count on every draw, so the renderer
			// always matches the chain.
			m_lineRenderer.SetVertexCount(m_verletComposite.particles.Count);
			for ( var i = 0; i < m_verletComposite.particles.Count; ++i ) {
				m_lineRenderer.SetPosition(i, m_verletComposite.particles[i].pos);
			}
		}
	}
	
	private void UpdateAndDraw () {
		if ( m_start != null ) {
			// The pins are set before stepping so the drawn line matches this frame's rod and end
			// positions.
			m_pinStart.pos = m_start.position;
		}
		
		if ( m_end != null ) {
			m_pinEnd.pos = m_end.position;
		}
		
		m_verletComposite.ForceUpdate ( Time.deltaTime );

		DrawVerletPosition ();
	}
	
	void OnDrawGizmos() {
		// fly trace line
		for ( int i = 0; i < m_flyPoints.Count - 1; i++ ) {
			Gizmos.color = Color.white;
			Gizmos.DrawLine( m_flyPoints[ i ], m_flyPoints[ i + 1 ] );
		}
		
		// 낚시줄입자...
		// 미니멀 모드
		if (m_verletComposite != null) {
			for ( int i = 0; i < m_verletComposite.particles.Count; ++i ) {
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere( m_verletComposite.particles[i].pos, 0.01f );
			}
		}
	}
}
