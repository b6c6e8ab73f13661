// Stand-in for NGUI's UIToggle (plug-in stand-in; see README).
using System.Collections.Generic;

// A check box / tab. value set before the toggle has started only records the starting state (applied
// at Start); afterwards it switches the toggle, unchecks the others of its group (group != 0) and runs
// onChange with UIToggle.current set. A click ("OnClick" message) flips it.
public class UIToggle : UIWidgetContainer {
	public static UIToggle current;

	static readonly List<UIToggle> s_live = new List<UIToggle>();

	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool m_isActive;
	bool m_started;

	public bool value {
		get { return m_started ? m_isActive : startsActive; }
		set {
			if (!m_started) {
				startsActive = value;
			} else if (group == 0 || value || optionCanBeNone) {
				Set(value, true);
			}
		}
	}

	void OnEnable() {
		if (!s_live.Contains(this)) {
			s_live.Add(this);
		}
	}

	void OnDisable() {
		s_live.Remove(this);
	}

	void Start() {
		if (m_started) {
			return;
		}
		m_isActive = !startsActive;
		m_started = true;
		Set(startsActive, true);
	}

	void OnClick() {
		if (enabled) {
			value = !value;
		}
	}

	void Set(bool state, bool notify) {
		if (m_isActive == state) {
			return;
		}
		if (state && group != 0) {
			s_live.RemoveAll(t => t == null);
			UIToggle[] others = s_live.ToArray();
			for (int i = 0; i < others.Length; i++) {
				UIToggle other = others[i];
				if (other == this || other.group != group) {
					continue;
				}
				if (!other.m_started) {
					other.startsActive = false;
				} else if (other.m_isActive) {
					other.Set(false, true);
				}
			}
		}
		m_isActive = state;
		if (notify) {
			UIToggle previous = current;
			current = this;
			try {
				EventDelegate.Execute(onChange);
			} finally {
				current = previous;
			}
		}
	}
}
