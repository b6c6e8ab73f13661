/*
 * Shows the loading background and indicator backdrop when the view is built. If
 * m_isIndicatorBackBG is true, both are shown; otherwise m_isShowIndicator decides both.
 */
using UnityEngine;

public class UIIndicatorController : ViewController
{
	public UISprite				m_uiIndicatorBackBG;
	public UISprite				m_uiLoadingBG;

	public bool					m_isShowIndicator;
	public bool					m_isIndicatorBackBG;

	public override void CreateContents()
	{
		if (m_isIndicatorBackBG == true)
		{
			m_uiLoadingBG.gameObject.SetActive(m_isIndicatorBackBG);
			m_uiIndicatorBackBG.gameObject.SetActive(m_isIndicatorBackBG);
		}
		else
		{
			m_uiLoadingBG.gameObject.SetActive(m_isShowIndicator);
			m_uiIndicatorBackBG.gameObject.SetActive(m_isShowIndicator);
		}
	}

	public override void DestroyContents()
	{
	}
}
