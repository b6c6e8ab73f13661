// Stand-in for NGUI's UIBasicSprite, the base of UISprite and UITexture (plug-in stand-in; see README).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget {
	[SerializeField] protected float m_fillAmount = 1f;

	public float fillAmount {
		get { return m_fillAmount; }
		set { m_fillAmount = Mathf.Clamp01(value); }
	}
}
