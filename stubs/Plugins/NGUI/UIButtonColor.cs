// Stand-in for NGUI's UIButtonColor (plug-in stand-in; see README).
using UnityEngine;

// Keeps the visual state of a button (normal, hover, pressed, disabled). Changing the state does not
// change whether the button can be clicked (that is UIButton.isEnabled).
public class UIButtonColor : UIWidgetContainer {
	public enum State {
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	protected State m_state = State.Normal;

	public virtual void SetState(State state, bool immediate) {
		m_state = state;
	}
}
