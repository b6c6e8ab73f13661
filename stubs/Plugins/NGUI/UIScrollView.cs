// Stand-in for NGUI's UIScrollView (plug-in stand-in; see README).
using UnityEngine;

// Scrolls the panel on its object by moving the panel and its clip offset in opposite directions. There
// is no drag input and no content bounds here: ResetPosition and SetDragAmount (whatever the amount) put
// the panel back where it was when the view woke (drag amount 0,0 = top-left).
public class UIScrollView : MonoBehaviour {
	public enum Movement {
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public Movement movement = Movement.Horizontal;

	bool m_hasOrigin;
	Vector3 m_originPosition;
	Vector2 m_originClipOffset;

	void Awake() {
		RecordOrigin();
	}

	void RecordOrigin() {
		if (m_hasOrigin) {
			return;
		}
		m_hasOrigin = true;
		m_originPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		m_originClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	public void ResetPosition() {
		SetDragAmount(0f, 0f, false);
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars) {
		RecordOrigin();
		transform.localPosition = m_originPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) {
			panel.clipOffset = m_originClipOffset;
		}
	}
}
