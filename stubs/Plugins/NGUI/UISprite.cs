// Stand-in for NGUI's UISprite (plug-in stand-in; see README).
using UnityEngine;

// A sprite of an atlas, named by spriteName. There is no atlas art here: every named sprite counts as
// present, so isValid is true whenever a sprite name is set.
public class UISprite : UIBasicSprite {
	[SerializeField] string m_spriteName = "";

	public string spriteName {
		get { return m_spriteName; }
		set { m_spriteName = value ?? ""; }
	}

	public bool isValid {
		get { return !string.IsNullOrEmpty(m_spriteName); }
	}
}
