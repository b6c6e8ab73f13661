/*
 * Drives camera and screen effects on request: iTween camera moves and shakes, target following
 * through the camera root's SmoothLookAt, short overlay flashes, device vibration, rain on screen,
 * and a blur that hides fish layers from the main camera. Awake enters Load; Create must then run
 * to record the owning view controller, cache the SmoothLookAt and enter Idle, which turns
 * following off. Tweens from one call may still be running on the camera root when the next
 * starts; only Casting and ResultSuccess clear them first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectController : Brateto.StateMachine.StateBehaviour {
	public 	enum 		States {
		Load,
		Idle,
	}

	public 	Transform		m_mainRootCamera		= null;
	public 	GameObject		m_mainCamera			= null;
	public 	GameObject		m_nearCamera			= null;
	public 	Transform		m_uiCamera				= null;
	public 	GameObject 		m_rootWhiteFadeIn		= null;
	public 	GameObject 		m_rootFocus				= null;
	public 	GameObject 		m_rootWarning			= null;
	public 	GameObject 		m_rootRainCamera		= null;

	/// <summary>
	/// Start snaps to the intro position, then tweens to the start position, which differs only in
	/// z (-2.86 to -2.16).
	/// </summary>
	Vector3					m_introPosition			= new Vector3(0.35f, 1.68f, -2.86f);
	Vector3					m_startPosition			= new Vector3(0.35f, 1.68f, -2.16f);
	Vector3					m_startAngles			= new Vector3(10f, 0.53f, 0.5f);
	Vector3					m_resultSuccessPostion	= new Vector3(0.054f, 2.32f, -2.092f);
	Vector3					m_resultSuccessAngles	= new Vector3(20.354f, 7.09f, 1.31f);
	/// <summary>
	/// Set by Create; the chase methods and Idle_Enter need Create to have run first.
	/// </summary>
	SmoothLookAt 			m_mainCameraSmoothLookAt = null;

	Transform				m_target 				= null;
	float 					m_chaseEndTime			= 0f;

	GameRootViewController GameRootViewController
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

	void Load_Enter()
	{
	}

	void Idle_Enter()
	{
		m_mainCameraSmoothLookAt.m_target = null;
		m_mainCameraSmoothLookAt.enabled = false;
	}

   	public enum AnimationName {
		Start,
		Casting,
		Normal_failed,
		Landing,
		ResultSuccess,
		FeverSkillShake,
		PowerSkillShake,
	}

	/// <summary>
	/// target is read only by Landing, as the point the camera keeps facing while it moves.
	/// </summary>
	public void CameraAnimation(AnimationName name, Transform target = null)
	{
		if(name == AnimationName.Start)
		{
			m_mainRootCamera.transform.position 	= m_introPosition;
			m_mainRootCamera.transform.eulerAngles 	= m_startAngles;
			Hashtable posiont1ashtable = new Hashtable();
			posiont1ashtable.Add("position", m_startPosition);
			posiont1ashtable.Add("time", 4.0f);
			iTween.MoveTo(m_mainRootCamera.gameObject, posiont1ashtable);
		}
		else if(name == AnimationName.Casting)
		{
			// Removes leftover tweens, such as the Start move, so they don't fight the casting
			// rotation.
			iTween[] iTweenList = m_mainRootCamera.gameObject.GetComponents<iTween>();
			for(int i=0; i<iTweenList.Length; i++)
			{
				iTweenList[i].enabled = false;
				Destroy(iTweenList[i]);
			}
			Hashtable ashtableL = new Hashtable();
			ashtableL.Add("x", -0.03f);
			ashtableL.Add("delay", 0.5f);
			ashtableL.Add("time", 1.5f);
			ashtableL.Add("space", Space.Self);
			iTween.RotateBy(m_mainRootCamera.gameObject, ashtableL);

			// Begins at 2 s, just as the tilt above ends (0.5 s delay plus 1.5 s), so the
			// rotations run one after another and the camera is back at the start angles by 4 s.
			Hashtable ashtableR = new Hashtable();
			ashtableR.Add("rotation", m_startAngles);
			ashtableR.Add("delay", 2f);
			ashtableR.Add("time", 2f);
			iTween.RotateTo(m_mainRootCamera.gameObject, ashtableR);
		}
		else if(name == AnimationName.Normal_failed)
		{
			iTween.ShakePosition(m_mainRootCamera.gameObject, new Vector3(0, 0, 3), 0.3f);
			iTween.ShakeRotation(m_mainRootCamera.gameObject, new Vector3(3, 0, 0), 0.3f);
		}
		else if(name == AnimationName.Landing)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("time", 0.3f);
			hashtable.Add("looktarget", target);
			hashtable.Add("z", 2.4f);
			hashtable.Add("y", 0.5f);
			hashtable.Add("space", Space.Self);
			hashtable.Add("easttype", iTween.EaseType.linear);
			// Range(0, 100) gives 0 to 99: 0-25 moves further, to z 3; 26-50 also moves x by 2;
			// 51-75 by -2; 76-99 keeps the plain 2.4 move.
			int select = UnityEngine.Random.Range(0, 100);
			if(select <= 25)
			{
				hashtable["z"] = 3f;
			}
			else if(select <= 50)
			{
				hashtable.Add("x", 2f);
			}
			else if(select <= 75)
			{
				hashtable.Add("x", -2f);
			}
			iTween.MoveBy(m_mainRootCamera.gameObject, hashtable);
		}
		else if(name == AnimationName.ResultSuccess)
		{
			// Without clearing, a move still in progress would pull the camera off the pose set
			// below.
			iTween[] iTweenList = m_mainRootCamera.gameObject.GetComponents<iTween>();
			for(int i=0; i<iTweenList.Length; i++)
			{
				iTweenList[i].enabled = false;
				Destroy(iTweenList[i]);
			}
			m_mainRootCamera.position 		= m_resultSuccessPostion;
			m_mainRootCamera.eulerAngles 	= m_resultSuccessAngles;
		}
		else if(name == AnimationName.FeverSkillShake)
		{
			iTween.ShakePosition(m_mainRootCamera.gameObject, new Vector3(0, 1, 0), 0.7f);
		}
		else if(name == AnimationName.PowerSkillShake)
		{
			iTween.ShakePosition(m_mainRootCamera.gameObject, new Vector3(2, 0, 0), 0.7f);
		}
	}

	public void ChaseStartEvent(Transform target)
	{
		m_mainCameraSmoothLookAt.enabled = true;
		m_mainCameraSmoothLookAt.m_target = target;
	}

	public void ChaseStopEvent()
	{
		m_mainCameraSmoothLookAt.enabled = false;
		m_mainCameraSmoothLookAt.m_target = null;
	}

	public void StartWhiteFadeIn()
	{
		StartCoroutine(coWhiteFadeIn());
	}

	IEnumerator coWhiteFadeIn()
	{
		// Does nothing if the overlay or its TweenAlpha is missing; the extra 0.1 s lets the fade
		// finish before the overlay is hidden.
		if(m_rootWhiteFadeIn != null)
		{
			TweenAlpha tweenAlpha				= m_rootWhiteFadeIn.GetComponent<TweenAlpha>();
			if(tweenAlpha != null)
			{
				m_rootWhiteFadeIn.SetActive(true);
				tweenAlpha.ResetToBeginning();
				tweenAlpha.PlayForward();
				yield return new WaitForSeconds(tweenAlpha.duration+0.1f);
				m_rootWhiteFadeIn.SetActive(false);
			}
		}
		yield return null;
	}

	public void StartFocus()
	{
		StartCoroutine(coFocus());
	}

	/// <summary>
	/// Same pattern as coWhiteFadeIn, for the focus overlay.
	/// </summary>
	IEnumerator coFocus()
	{
		if(m_rootFocus != null)
		{
			TweenAlpha tweenAlpha				= m_rootFocus.GetComponent<TweenAlpha>();
			if(tweenAlpha != null)
			{
				m_rootFocus.SetActive(true);
				tweenAlpha.ResetToBeginning();
				tweenAlpha.PlayForward();
				yield return new WaitForSeconds(tweenAlpha.duration+0.1f);
				m_rootFocus.SetActive(false);
			}
		}
		yield return null;
	}

	public void StartWarning()
	{
		// Restarting by name makes repeated calls restart the 0.1 s flash; StopCoroutine by name
		// only stops coroutines started by name, so both use the string form.
		StopCoroutine("coWarning");
		StartCoroutine("coWarning");
	}

	IEnumerator coWarning()
	{
		if(m_rootWarning != null)
		{
			m_rootWarning.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			m_rootWarning.SetActive(false);
		}
		yield return null;
	}

	public enum VibrationIntensity
	{
		Low,
		Mid,
		High,
	}

	public void StartVibration(VibrationIntensity intensity)
	{
		if(intensity == VibrationIntensity.High)
		{
			Vibration.Vibrate(150);
		}
		else if(intensity == VibrationIntensity.Mid)
		{
			Vibration.Vibrate(80);
		}
		else	// Low.
		{
			// Any value other than High or Mid lands here.
			Vibration.Vibrate(20);
		}
	}

	public void StartScreenWaterEffect()
	{
		m_rootRainCamera.GetComponent<WaterScreenController>().Refresh();
	}

	public void StopScreenWaterEffect()
	{
		m_rootRainCamera.GetComponent<WaterScreenController>().Stop();
	}

	public void StartBlurEffect()
	{
		m_nearCamera.SetActive(true);
		// Clears one layer bit per line from the main camera's culling mask so it stops drawing
		// those layers.
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer ("Fish"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer ("FishLine"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer ("FishTackle"));
		m_mainCamera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
	}

	public void StopBlurEffect()
	{
		// Sets the same bits back; bits already set stay set.
		Camera.main.cullingMask |= 1 << LayerMask.NameToLayer ("Fish");
		Camera.main.cullingMask |= 1 << LayerMask.NameToLayer ("FishLine");
		Camera.main.cullingMask |= 1 << LayerMask.NameToLayer ("FishTackle");
		m_nearCamera.SetActive(false);
		m_mainCamera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
	}

	public void Create(ViewController gameRootViewController)
	{
		// Matches the exact runtime type name; any other type leaves both properties unchanged.
		if(gameRootViewController.GetType().ToString () == "GameRootViewController")
		{
			this.GameRootViewController 		= (GameRootViewController) gameRootViewController;
			this.PvpGameRootViewController 		= null;
		}
		else if (gameRootViewController.GetType().ToString() == "PvpGameRootViewController")
		{
			this.GameRootViewController 		= null;
			this.PvpGameRootViewController 		= (PvpGameRootViewController) gameRootViewController;
		}
		// Must precede ChangeState, because Idle_Enter dereferences this field.
		m_mainCameraSmoothLookAt = m_mainRootCamera.GetComponent<SmoothLookAt>();

		ChangeState(States.Idle);
	}
}
