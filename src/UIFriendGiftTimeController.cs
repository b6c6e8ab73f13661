/*
 * Counts a gift cooldown down per frame into a formatted label. Once it goes negative, it hides
 * the timer, shows the hook and gift and enables sending.
 */
using UnityEngine;

public class UIFriendGiftTimeController : MonoBehaviour
{
	public UISprite		m_uiHook;
	public UILabel		m_uiGift;

	public UILabel		m_uiTime;
	public UIButton		m_uiSendGiftButton;

	public float		m_diffTime;
	public bool			m_isCheckTimeUpdate;

	private void Update()
	{
		if (m_isCheckTimeUpdate == true)
		{
			m_diffTime -= Time.smoothDeltaTime;
			// The int cast truncates, so 0.9 s left displays as zero.
			m_uiTime.text = Util.GetFormatTime((int)m_diffTime);

			if (m_diffTime < 0.0f)
			{
				m_isCheckTimeUpdate = false;

				m_uiHook.gameObject.SetActive(true);
				m_uiGift.gameObject.SetActive(true);

				m_uiTime.gameObject.SetActive(false);

				m_uiSendGiftButton.isEnabled = true;
			}
		}
	}
}
