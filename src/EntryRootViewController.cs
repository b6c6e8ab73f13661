/*
 * Runs the first scene. On start it sets the app language from the device's system language, then
 * fades a logo in, holds it and loads the "Intro" level. Start sets AppSettings.Instance.Language
 * before the coroutine begins, so the language is chosen before any later scene loads.
 */
using System.Collections;
using UnityEngine;

public class EntryRootViewController : MonoBehaviour
{
	/// <summary>
	/// coLogo uses this texture with no null check, so it has to be assigned in the inspector.
	/// </summary>
	public UITexture m_uiBlendingLogo;

	void Start()
	{
		AppSettings.Instance.Language = GetDeviceLanguage();

		// logo 처리
		StartCoroutine(coLogo());
	}

	IEnumerator coLogo()
	{
		m_uiBlendingLogo.gameObject.SetActive(true);
		m_uiBlendingLogo.alpha = 0f;
		while(true)
		{
			// Alpha rises by each frame's elapsed time, so the fade to full opacity takes about
			// one second at any frame rate.
			m_uiBlendingLogo.alpha += Time.deltaTime;
			if(m_uiBlendingLogo.alpha >= 1f)
				break;
			yield return null;
		}
		// Keeps the fully shown logo up for 1.2 seconds before hiding it and switching scenes.
		yield return new WaitForSeconds(1.2f);
		m_uiBlendingLogo.gameObject.SetActive(false);
		AppController.Instance.LoadLevel("Intro");
		
		yield return null;
	}

	// 시작시 current language 설정
	SupportLanguage GetDeviceLanguage()
	{
		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			return SupportLanguage.kr;
		}
		else if(Application.systemLanguage == SystemLanguage.English)
		{
			return SupportLanguage.en;
		}
		else if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			return SupportLanguage.jp;
		}
		else if(Application.systemLanguage == SystemLanguage.ChineseSimplified)
		{
			return SupportLanguage.cn;
		}
		else if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
		{
			return SupportLanguage.tw;
		}
		else if(Application.systemLanguage == SystemLanguage.Vietnamese)
		{
			return SupportLanguage.vn;
		}
		else if(Application.systemLanguage == SystemLanguage.Thai)
		{
			return SupportLanguage.th;
		}
		else if(Application.systemLanguage == SystemLanguage.Russian)
		{
			return SupportLanguage.ru;
		}
		else if(Application.systemLanguage == SystemLanguage.Indonesian)
		{
			return SupportLanguage.id;
		}
		else if(Application.systemLanguage == SystemLanguage.Spanish)
		{
			return SupportLanguage.es;
		}
		else if(Application.systemLanguage == SystemLanguage.Portuguese)
		{
			return SupportLanguage.pt;
		}
		else if(Application.systemLanguage == SystemLanguage.Turkish)
		{
			return SupportLanguage.tr;
		}
		else
		{
			// Any system language not matched above falls back to English, including Chinese
			// reported without a simplified or traditional variant.
			return SupportLanguage.en;
		}		
	}
}
