// Stand-in for NGUI's TweenAlpha (plug-in stand-in; see README).
using UnityEngine;

// Tweens the alpha of the UIRect (widget or panel) on the object (else the first one below it).
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	UIRect m_rect;
	float m_alpha = 1f;

	UIRect rect {
		get {
			if (m_rect == null) {
				m_rect = GetComponent<UIRect>();
				if (m_rect == null) {
					m_rect = GetComponentInChildren<UIRect>();
				}
			}
			return m_rect;
		}
	}

	public float value {
		get {
			UIRect r = rect;
			return r != null ? r.alpha : m_alpha;
		}
		set {
			m_alpha = value;
			UIRect r = rect;
			if (r != null) {
				r.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		value = Mathf.LerpUnclamped(from, to, factor);
	}

	// Starts a tween from the current alpha to alpha over duration (at once when duration <= 0).
	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
