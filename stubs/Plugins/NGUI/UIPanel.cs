// Stand-in for NGUI's UIPanel (plug-in stand-in; see README).
using System;
using UnityEngine;

// Draws the widgets under it: alpha, depth, the clip offset of a clipped (scrolling) panel, and the
// draw call its widgets take (UIWidget.drawCall).
public class UIPanel : UIRect {
	[SerializeField] float m_alpha = 1f;
	[SerializeField] int m_depth = 0;
	[NonSerialized] Vector2 m_clipOffset = Vector2.zero;
	[NonSerialized] UIDrawCall m_drawCall;

	public override float alpha {
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	public int depth {
		get { return m_depth; }
		set { m_depth = value; }
	}

	public Vector2 clipOffset {
		get { return m_clipOffset; }
		set { m_clipOffset = value; }
	}

	public UIDrawCall drawCall {
		get {
			if (m_drawCall == null) {
				m_drawCall = GetComponent<UIDrawCall>();
				if (m_drawCall == null) {
					m_drawCall = gameObject.AddComponent<UIDrawCall>();
				}
			}
			return m_drawCall;
		}
	}

	// Rebuilds the drawing: every active widget this panel draws takes its draw call again.
	public void Refresh() {
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; i++) {
			if (widgets[i].enabled && widgets[i].GetComponentInParent<UIPanel>() == this) {
				widgets[i].drawCall = drawCall;
			}
		}
	}
}
