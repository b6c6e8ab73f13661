/*
 * Drains a grow timer each frame at m_growSpeed seconds per second, showing the remaining time and
 * a fill gauge. When the gauge fills or the time drops below zero, it disables the grow button and
 * shows the max marker.
 */
using UnityEngine;

public class UIFishGrowTimeController : MonoBehaviour
{
	public UISprite		m_uiGuage;
	public UISprite		m_uiMax;
	public UILabel		m_uiTime;
	public UIButton		m_uiGrowupFishButton;

	public long			m_fishGradeGold;
	public long			m_fishGradeGrowthValue;

	public bool			m_isCheckTimeUpdate;

	public float		m_fillAmountTime	= 1000.0f;
	public float		m_maxGrowTime		= 1000.0f;
	public float		m_growSpeed			= 1.0f;

	private void Update()
	{
		// While the max marker is visible, nothing updates. This is why it marks completion.
		if (m_uiMax.gameObject.activeSelf == false && m_isCheckTimeUpdate == true)
		{
			m_fillAmountTime -= m_growSpeed * Time.smoothDeltaTime;

			m_uiTime.text = Util.GetFormatTime((int)m_fillAmountTime);

			float timeAmount = m_maxGrowTime - m_fillAmountTime;

			// Example: with max 1000 and 250 remaining, the fill is 750 / 1000 = 0.75.
			m_uiGuage.fillAmount = timeAmount / m_maxGrowTime;

			if (m_fillAmountTime < 0.0f || m_uiGuage.fillAmount >= 1.0f)
			{
				m_isCheckTimeUpdate = false;

				m_uiGrowupFishButton.isEnabled = false;

				m_uiMax.gameObject.SetActive(true);

				m_uiTime.text = Util.GetFormatTime(0);

				m_uiGuage.fillAmount = 1.0f;
			}
		}
	}
}
