/*
 * Shows a float that hangs on the fishing line end and bobs until a strike. Create parents the
 * float to the line end and moves it from Load to Idle, where its renderer is hidden. ReadyEvent,
 * taken only from Idle, shows the float, spawns a wave effect and starts a looping tween;
 * HookStartEvent, taken only from Ready, removes the wave and deactivates the object after a
 * second.
 */
using System.Collections;
using Brateto.StateMachine;
using UnityEngine;

public class FloatController : StateBehaviour {
	private enum States {
		Load,
		Idle,
		Ready,
		Hook,
	}
	
	private GameRootViewController GameRootViewController { get; set; }
	private PvpGameRootViewController PvpGameRootViewController { get; set; }

	private Transform m_fishLineEnd;

	private GameObject m_waveEffect;

	void Awake() {
		Initialize<States> ();
		ChangeState (States.Load);
	}

	void Idle_Enter() {
		Renderer floatRenderer = GetComponentInChildren<Renderer>();
		if (floatRenderer != null) {
			floatRenderer.enabled = false;
		}
	}

	void Ready_Enter() {
		Renderer floatRenderer = GetComponentInChildren<Renderer>();
		if (floatRenderer != null) {
			floatRenderer.enabled = true;
		}

		// The wave sits at the line end's x and z, just above water height 0.
		m_waveEffect = SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect( 
		                                                                                     "water_wave",
		                                                                                     new Vector3( m_fishLineEnd.position.x, 0.001f, m_fishLineEnd.position.z),
		                                                                                     Quaternion.identity,
		                                                                                     false);

		Hashtable param = new Hashtable ();
		param.Add ("time", 2.0f);
		param.Add ("y", -0.03f);
		param.Add ("easttype", iTween.EaseType.linear);
		param.Add ("looptype", iTween.LoopType.pingPong);
		// The tween moves the line end itself 0.03 down over 2 s and back, ping-ponging; the float
		// follows because it is parented to that end.
		iTween.MoveBy (m_fishLineEnd.gameObject, param);
	}

	IEnumerator Hook_Enter() {
		if (m_waveEffect != null) {
			SingletonMonoBehaviour<ResourceManager>.Instance.DespawnPoolEffect("water_wave", m_waveEffect);
		}

		// Keeps the float visible for one second after the wave is removed, then hides the whole
		// object.
		yield return new WaitForSeconds(1.0f);

		gameObject.SetActive (false);
		yield return null;
	}

	public void Create (ViewController rootViewController, Transform fishLineEnd) {
		// Chooses by the exact runtime type name; for any other type both properties keep their
		// previous values.
		if ( rootViewController.GetType().ToString() == "GameRootViewController") {
			GameRootViewController = rootViewController as GameRootViewController;		
			PvpGameRootViewController = null;
		} else if ( rootViewController.GetType().ToString() == "PvpGameRootViewController") {
			GameRootViewController = null;		
			PvpGameRootViewController = rootViewController as PvpGameRootViewController;
		}

		m_fishLineEnd = fishLineEnd;
		transform.parent = m_fishLineEnd;
		transform.position = m_fishLineEnd.position;

		ChangeState(States.Idle);
	}

	public void ReadyEvent() {
		if ((States)GetState() == States.Idle) {
			ChangeState(States.Ready);
		}
	}

	public void HookStartEvent() {
		if ((States)GetState() == States.Ready) {
			ChangeState(States.Hook);
		}
	}
}
