// Stand-in for NGUI's UIInput (plug-in stand-in; see README).
using UnityEngine;

// A text field drawn by its label. value keeps the typed text and shows it on the label (the game
// reads the label); an empty value shows again the text the label had when the first value was set
// (the hint).
public class UIInput : MonoBehaviour {
	public UILabel label;

	string m_value = "";
	string m_defaultText;
	bool m_hasDefault;

	public string value {
		get { return m_value; }
		set {
			CaptureDefault();
			m_value = value ?? "";
			if (label != null) {
				label.text = m_value.Length > 0 ? m_value : m_defaultText;
			}
		}
	}

	void CaptureDefault() {
		if (m_hasDefault) {
			return;
		}
		if (label == null) {
			label = GetComponentInChildren<UILabel>();
		}
		if (label != null) {
			m_hasDefault = true;
			m_defaultText = label.text;
		}
	}
}
