// Stand-in for NGUI's UITexture (plug-in stand-in; see README).
using UnityEngine;

// A widget that draws one texture; mainTexture keeps the texture the code gives it.
public class UITexture : UIBasicSprite {
	[SerializeField] Texture m_texture;

	public override Texture mainTexture {
		get { return m_texture; }
		set { m_texture = value; }
	}
}
