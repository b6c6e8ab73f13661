/*
 * Places a target marker over a hooked fish's mouth in the UI and shows its state icon, HP bar,
 * damage number, distance and line length. Create binds the fish and starts chasing; LateUpdate
 * projects the mouth into the UI camera each frame until StopChaseEvent hides the marker.
 * SetDamage pops the damage label and animates the HP bar down with a coroutine.
 */
using UnityEngine;
using System.Collections;

public class FishTargetController : MonoBehaviour
{
	private FishController m_fishController;
	
	public Camera m_uiCamera;

	public GameObject m_uiTargetRoot;
	public UISprite m_uiTargetState;
	public UISprite m_uiTargetHp;
	public UISprite m_uiFishState;
	public UILabel m_uiTargetDistance;
	public UILabel m_uiTargetDamage;
	public UILabel m_uiFishLineLength;

	private bool m_isChase;

	private float m_addHeight = 1.6f;
	void Start () 
	{
		m_uiTargetRoot.SetActive(false);
	}
	
	void LateUpdate ()
	{
		if (m_fishController != null && m_isChase)
		{
			Vector3 temp = m_fishController.GetMouth().position;
			temp.y += m_addHeight;
			// Projects a point 1.6 above the mouth through the main camera's viewport into the UI
			// camera's world space, keeping the marker's own z.
			Vector3 result = m_uiCamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(temp));
			result.z = m_uiTargetRoot.transform.position.z;
			m_uiTargetRoot.transform.position = result;

			FishController.States nowState = (FishController.States)m_fishController.GetState();
			FishController.States oldState = (FishController.States)m_fishController.GetState();

			// Icons update only for states ordered before MaxFighting, e.g. Run gives
			// icon_fishfeel_run; later states keep the last icon shown.
			if((int)oldState < (int)FishController.States.MaxFighting)
			{
				string spriteName = "icon_fishfeel_" + nowState.ToString().ToLower();
				m_uiFishState.spriteName = spriteName;
			}
		}
	}

	public void StopChaseEvent()
	{
		m_isChase = false;
		m_uiTargetRoot.SetActive(false);
	}

	public void Create(FishController fishController, int fishLineLength)
	{
		m_fishController = fishController;
		m_uiFishLineLength.text = "Max " + fishLineLength.ToString() + "m";

		m_isChase = true;
		m_uiTargetRoot.SetActive(true);
		m_uiTargetHp.fillAmount = (float)m_fishController.Hp / (float)m_fishController.MaxHp;
	}

	public void SetDistance(string distance, bool danger = false)
	{
		// Danger shows the text in red and enables its tween; otherwise it is white with the tween
		// off.
		UITweener tempTweener = m_uiTargetDistance.GetComponent<UITweener>();
		if (!danger)
		{
			m_uiTargetDistance.color = Color.white;
			m_uiTargetDistance.text = distance;
			if (tempTweener != null)
			{
				tempTweener.enabled = false;
			}
		}
		else 
		{
			m_uiTargetDistance.color = Color.red;
			m_uiTargetDistance.text = distance;
			if (tempTweener != null)
			{
				tempTweener.enabled = true;
			}
		}
	}

	/// <summary>
	/// Drains the bar at 0.3 per second down to the target, e.g. 1.0 to 0.6 takes about 1.3 s; a
	/// bar already below the target is left as it is.
	/// </summary>
	IEnumerator coIncHp(float nextAmount)
	{
		float speed = 0.3f;
		while (m_uiTargetHp.fillAmount >= nextAmount)
		{
			m_uiTargetHp.fillAmount -= Time.deltaTime * speed;
			if (m_uiTargetHp.fillAmount <= nextAmount)
			{
				m_uiTargetHp.fillAmount = nextAmount;
				break;
			}
			yield return null;
		}
		yield return null;
	}

	public void SetDamage(string damage)
	{
		// Skipped once the fish is Groggy; the label needs both a TweenScale and a TweenAlpha.
		if ((FishController.States)m_fishController.GetState() != FishController.States.Groggy)
		{
			m_uiTargetDamage.text = damage;
			TweenScale tempScale = m_uiTargetDamage.GetComponent<TweenScale>();
			TweenAlpha tempAlpha = m_uiTargetDamage.GetComponent<TweenAlpha>();
			tempScale.enabled = true;
			tempAlpha.enabled = true;

			tempScale.ResetToBeginning();
			tempAlpha.ResetToBeginning();

			tempScale.PlayForward();
			tempAlpha.PlayForward();

			float nextAmount = (float)m_fishController.Hp / (float)m_fishController.MaxHp;
			// Stopping by name first keeps only one drain running when hits come quickly.
			StopCoroutine("coIncHp");
			StartCoroutine("coIncHp", nextAmount);
		}
	}
}
