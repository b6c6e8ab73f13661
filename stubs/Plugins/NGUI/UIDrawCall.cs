// Stand-in for NGUI's UIDrawCall (plug-in stand-in; see README).
using UnityEngine;

// The batch a panel draws its widgets with; here one per panel, living on the panel's object.
public class UIDrawCall : MonoBehaviour {
	// NGUI's panels start their draw calls at the transparent queue.
	public const int TransparentQueue = 3000;

	int m_renderQueue = TransparentQueue;

	public int renderQueue {
		get { return m_renderQueue; }
		set { m_renderQueue = value; }
	}

	// A fresh material as NGUI's widgets draw with (transparent queue).
	internal static Material NewMaterial(string name) {
		Material m = new Material();
		m.name = name;
		m.renderQueue = TransparentQueue;
		return m;
	}
}
