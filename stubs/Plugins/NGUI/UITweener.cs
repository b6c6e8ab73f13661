// Stand-in for NGUI's UITweener, the base of the Tween* components (plug-in stand-in; see README).
using System;
using System.Collections.Generic;
using UnityEngine;

// Plays a value from `from` to `to` over `duration` seconds after `delay`, driven by the engine's frames
// (Update; unscaled time when ignoreTimeScale). Style Once stops at the end: the last value is applied,
// the tween disables itself and runs onFinished with UITweener.current set; Loop starts over; PingPong
// turns back at each end. PlayForward/PlayReverse choose the direction, ResetToBeginning rewinds to the
// start of the current direction, Sample applies a factor at once.
public abstract class UITweener : MonoBehaviour {
	public enum Method {
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style {
		Once,
		Loop,
		PingPong,
	}

	public static UITweener current;

	const float Margin = 1e-5f;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool m_started;
	float m_delayLeft;
	float m_factor;
	float m_direction = 1f;

	// Where the tween is between from (0) and to (1).
	public float tweenFactor {
		get { return m_factor; }
		set { m_factor = Mathf.Clamp01(value); }
	}

	protected virtual void OnDisable() {
		m_started = false;
	}

	protected virtual void Update() {
		Advance(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	void Advance(float delta) {
		if (!m_started) {
			m_started = true;
			m_delayLeft = delay;
		}
		if (m_delayLeft > 0f) {
			m_delayLeft -= delta;
			if (m_delayLeft > 0f) {
				return;
			}
			delta = -m_delayLeft;
			m_delayLeft = 0f;
		}

		if (duration > 0f) {
			m_factor += m_direction * delta / duration;
		} else {
			m_factor = m_direction > 0f ? 1f : 0f;
			if (style != Style.Once) {
				Sample(m_factor, false);
				return;
			}
		}

		if (style == Style.Loop) {
			if (m_factor > 1f || m_factor < 0f) {
				m_factor -= Mathf.Floor(m_factor);
			}
		} else if (style == Style.PingPong) {
			if (m_factor > 1f || m_factor < 0f) {
				// Fold the overshoot back; each end passed turns the direction.
				float u = m_factor % 2f;
				if (u < 0f) {
					u += 2f;
				}
				int turns = (int)Math.Abs(Math.Floor(m_factor));
				if (m_factor < 0f) {
					turns = (int)Math.Ceiling(-m_factor);
				}
				m_factor = u <= 1f ? u : 2f - u;
				if (turns % 2 == 1) {
					m_direction = -m_direction;
				}
			}
		}

		// (The small margin absorbs float sums, so 30 frames of 1/30 s end a 1 s tween.)
		bool finished = style == Style.Once
			&& ((m_direction > 0f && m_factor >= 1f - Margin) || (m_direction < 0f && m_factor <= Margin));
		if (finished) {
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);
			enabled = false;
			UITweener previous = current;
			current = this;
			try {
				EventDelegate.Execute(onFinished);
			} finally {
				current = previous;
			}
		} else {
			Sample(m_factor, false);
		}
	}

	public void Sample(float factor, bool isFinished) {
		float t = Mathf.Clamp01(factor);
		OnUpdate(Ease(t), isFinished);
	}

	float Ease(float t) {
		switch (method) {
		case Method.EaseIn:
			return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
		case Method.EaseOut:
			return Mathf.Sin(t * Mathf.PI * 0.5f);
		case Method.EaseInOut:
			return 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
		case Method.BounceIn:
			return 1f - Bounce(1f - t);
		case Method.BounceOut:
			return Bounce(t);
		default:
			return t;
		}
	}

	// The bounce-out curve (iTween's easeOutBounce too).
	internal static float Bounce(float t) {
		const float n = 7.5625f;
		const float d = 2.75f;
		if (t < 1f / d) {
			return n * t * t;
		}
		if (t < 2f / d) {
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / d) {
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}

	public void Play(bool forward) {
		m_direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void Play() {
		Play(true);
	}

	public void PlayForward() {
		Play(true);
	}

	public void PlayReverse() {
		Play(false);
	}

	// Rewinds to the start of the current direction (factor 0 forward, 1 in reverse) and applies it;
	// the delay counts again.
	public void ResetToBeginning() {
		m_started = false;
		m_factor = m_direction < 0f ? 1f : 0f;
		Sample(m_factor, false);
	}

	// Applies the eased factor (0 = from, 1 = to).
	protected abstract void OnUpdate(float factor, bool isFinished);

	// Adds the tween to go (or takes the one it has) and sets it to play forward once over duration.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T comp = go.GetComponent<T>();
		if (comp == null) {
			comp = go.AddComponent<T>();
		}
		comp.m_started = false;
		comp.m_factor = 0f;
		comp.m_direction = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
