// Stand-in for NGUI's UIButton (plug-in stand-in; see README).
using System.Collections.Generic;

// A clickable button. NGUI's UICamera sends the message "OnClick" to the object under the touch; here
// whoever clicks (the Player's `click` command, a test) sends that message: OnClick sets
// UIButton.current to this button, runs onClick when the button is enabled, then restores current.
public class UIButton : UIButtonColor {
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Stands for the button's collider: a disabled button takes no clicks.
	bool m_clickable = true;

	public bool isEnabled {
		get { return enabled && m_clickable; }
		set {
			if (isEnabled == value) {
				return;
			}
			m_clickable = value;
			if (value && !enabled) {
				enabled = true;
			}
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick() {
		if (!isEnabled) {
			return;
		}
		UIButton previous = current;
		current = this;
		try {
			EventDelegate.Execute(onClick);
		} finally {
			current = previous;
		}
	}
}
