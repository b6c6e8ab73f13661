// Stand-in for NGUI's UILabel (plug-in stand-in; see README).
using UnityEngine;

// A text widget: text keeps the string shown (never null). A TypewriterEffect on the same object
// reveals it a few characters at a time by setting text.
public class UILabel : UIWidget {
	[SerializeField] string m_text = "";

	public string text {
		get { return m_text; }
		set { m_text = value ?? ""; }
	}
}
