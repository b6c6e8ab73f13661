// Stand-in for NGUI's UIButtonColor (plug-in stand-in; see README).

// The visual state of a button (normal, hover, pressed, disabled). Nothing is drawn, so setting it shows
// nothing, and it does not change whether the button can be clicked (that is UIButton.isEnabled).
public class UIButtonColor : UIWidgetContainer {
	public enum State {
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public virtual void SetState(State state, bool immediate) {
	}
}
