/*
 * Builds the scene backdrop and keeps the sky in step with the device's local clock. Create or
 * CreateWorld instantiates the land and world prefabs once, and Update checks the time every
 * frame, switching between Dawn, Day, Sunset and Night when the period changes. Each state's Enter
 * loads its sky; the first is simply kept, and later ones cross-fade from the current sky while
 * ambient intensity moves to the state's level.
 */
using UnityEngine;
using System.Collections;

public class EnvironmentController : Brateto.StateMachine.StateBehaviour {

	public enum States {
		Load,
		Dawn,
		Day,
		Sunset,
		Night,
		Max
	}

	public OceanCS					m_ocean		= null;
	GameObject 						m_land		= null;
	GameObject 						m_world		= null;
	GameObject 						m_curSky	= null;

	GameRootViewController 			GameRootViewController
	{
		get; set;
	}

	private PvpGameRootViewController PvpGameRootViewController
	{
		get; set;
	}

	void Awake()
	{
		Initialize<States>();
		ChangeState(States.Load);
	}

	public void Create(string landName, string worldName)
	{
		// A second call, or one after CreateWorld, does nothing.
		if(m_land == null && m_world == null)
		{
			Object landPrefab 	= ResourceManager.Instance.Load("Land/"  + landName);
			GameObject land 	= Instantiate(landPrefab) as GameObject;
			Object worldPrefab 	= ResourceManager.Instance.Load("World/" + worldName);
			GameObject world 	= Instantiate(worldPrefab) as GameObject;
			m_land 				= land;
			m_world 			= world;
			CheckTimeAndChange();
		}
	}

	public void CreateWorld(string worldName)
	{
		if(m_world == null)
		{
			Object worldPrefab 	= ResourceManager.Instance.Load("World/" + worldName);
			GameObject world 	= Instantiate(worldPrefab) as GameObject;
			m_world 			= world;
			CheckTimeAndChange();
		}
	}

	private void CheckTimeAndChange()
	{
		// No state exists before Awake runs Initialize.
		if(GetState () == null)
		{
			return;
		}
		System.TimeSpan currentTime 	= System.DateTime.Now.TimeOfDay;
		// Comparisons are strict, so the exact times 06:30, 09:00, 18:30 and 20:00 match no branch
		// and give Day; 19:15 gives Sunset, 05:00 gives Night.
		States state 					= States.Day;
		if(currentTime > System.TimeSpan.Parse ("06:30:00") && currentTime < System.TimeSpan.Parse ("09:00:00"))
		{
			state 						= States.Dawn;
		}
		else if(currentTime > System.TimeSpan.Parse ("09:00:00") && currentTime < System.TimeSpan.Parse ("18:30:00"))
		{
			state 						= States.Day;
		}
		else if(currentTime > System.TimeSpan.Parse ("18:30:00") && currentTime < System.TimeSpan.Parse ("20:00:00"))
		{
			state 						= States.Sunset;
		}
		else if(currentTime > System.TimeSpan.Parse ("20:00:00") || currentTime < System.TimeSpan.Parse ("06:30:00"))
		{
			state 						= States.Night;
		}
			
		// From Load this always differs, so the first call enters a sky state.
		if(state != (States) GetState())
		{
			ChangeState(state);
			m_nextChangeTime			= Time.time + 30f;
		}
	}

	float 							m_nextChangeTime 					= 0f;
	/// <summary>
	/// Steps states on a 30-second timer instead of the clock; numbers above 5 wrap to 1, Dawn.
	/// </summary>
	private void CheckElapseTimeAndChange()
	{
		if(m_nextChangeTime < Time.time)
		{
			States curState				= (States) GetState ();
			int nextStateNum			= (int) curState + 1;
			if(nextStateNum > 5)
			{
				nextStateNum 			= 1;
			}
			// Stops a cross-fade still running before the next state starts its own.
			StopAllCoroutines();
			ChangeState((States) nextStateNum);
			m_nextChangeTime			= Time.time + 30f;
		}
	}

	void Update()
	{
		CheckTimeAndChange();
	}

	/// <summary>
	/// Target ambient intensity is 0.8 at dawn and sunset, 1 by day, 0.5 at night.
	/// </summary>
	void Dawn_Enter()
	{
		GameObject nextSky 				= LoadSky("sky_dawn");
		if(m_curSky != null)
		{
			StartCoroutine(coChangeSky(m_curSky, nextSky, 0.8f));
		}
		else
		{
			m_curSky					= nextSky;	
		}
	}

	void Day_Enter()
	{
		GameObject nextSky 				= LoadSky("sky_day");
		if(m_curSky != null)
		{
			StartCoroutine(coChangeSky(m_curSky, nextSky, 1f));
		}
		else
		{
			m_curSky					= nextSky;	
		}
	}

	void Sunset_Enter()
	{
		GameObject nextSky 				= LoadSky("sky_sunset");
		if(m_curSky != null)
		{
			StartCoroutine(coChangeSky(m_curSky, nextSky, 0.8f));
		}
		else
		{
			m_curSky					= nextSky;
		}
	}

	void Night_Enter()
	{
		GameObject nextSky 				= LoadSky("sky_night");
		if(m_curSky != null)
		{
			StartCoroutine(coChangeSky(m_curSky, nextSky, 0.5f));
		}
		else
		{
			m_curSky					= nextSky;
		}
	}

	GameObject LoadSky(string skyName)
	{
		Object skyPrefab 				= ResourceManager.Instance.Load("Sky/" + skyName);
		GameObject sky 					= Instantiate(skyPrefab) as GameObject;
		return sky;
	}

	IEnumerator coChangeSky(GameObject curSky, GameObject nextSky, float nextAmbientIntensity)
	{
		Renderer[] curRenderers 			= curSky.GetComponentsInChildren<Renderer>();
		Renderer[] nextRenderers 			= nextSky.GetComponentsInChildren<Renderer>();
		float curAlpha 						= 1f;
		float nextAlpha 					= 0f;
		// At 0.3 per second, a full cross-fade takes about 3.3 seconds.
		float speed 						= 0.3f;
		float curAmbientIntensity 			= RenderSettings.ambientLight.a;
		while(true)
		{
			for(int i=0; i<curRenderers.Length; i++)
			{
				curRenderers[i].material.color 	= new Color(curRenderers[i].material.color.r, curRenderers[i].material.color.g, curRenderers[i].material.color.b, curAlpha);
			}

			for(int i=0; i<nextRenderers.Length; i++)
			{
				nextRenderers[i].material.color = new Color(nextRenderers[i].material.color.r, nextRenderers[i].material.color.g, nextRenderers[i].material.color.b, nextAlpha);
			}

			RenderSettings.ambientIntensity 	= Mathf.Lerp (curAmbientIntensity, nextAmbientIntensity, nextAlpha);
			// Checked after writing values, so the last frame applies the final alphas and
			// intensity.
			if(curAlpha <= 0f && nextAlpha >= 1f)
			{
				break;
			}

			curAlpha 							-= Time.deltaTime * speed;
			curAlpha 							= Mathf.Clamp(curAlpha, 0f, 1f);
			nextAlpha							+= Time.deltaTime * speed;
			nextAlpha 							= Mathf.Clamp(nextAlpha, 0f, 1f);
			yield return null;
		}

		// Destroys whichever sky is current when the fade ends, then adopts the new one.
		if(m_curSky != null)
		{
			DestroyImmediate(m_curSky);
			m_curSky							= null;
		}
		m_curSky								= nextSky;

		yield return null;
	}
}
