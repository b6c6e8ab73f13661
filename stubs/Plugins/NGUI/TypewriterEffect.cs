// Stand-in for NGUI's TypewriterEffect (plug-in stand-in; see README).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

// Reveals the text of the UILabel on its object charsPerSecond characters a second (unscaled time),
// writing the part shown so far into the label's text; NGUI colour/style codes such as [ff0000], [-],
// [b] appear whole. When the whole text shows it runs onFinished (TypewriterEffect.current set).
// Finish() shows it all at once; ResetToBeginning() (and enabling the object) starts over with the
// label's text: a text set by the game since the last step is taken as the new text to type.
public class TypewriterEffect : MonoBehaviour {
	static readonly Regex s_code = new Regex(
		@"\G\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]",
		RegexOptions.CultureInvariant);

	public static TypewriterEffect current;

	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel m_label;
	string m_fullText = "";
	string m_written;
	int m_shown;
	float m_carry;
	bool m_active;

	UILabel label {
		get {
			if (m_label == null) {
				m_label = GetComponent<UILabel>();
			}
			return m_label;
		}
	}

	void OnEnable() {
		ResetToBeginning();
	}

	public void ResetToBeginning() {
		UILabel l = label;
		if (l == null) {
			return;
		}
		TakeLabelText(l);
		m_shown = 0;
		m_carry = 0f;
		m_active = true;
		Write(l);
	}

	public void Finish() {
		UILabel l = TypingLabel();
		if (l != null) {
			Complete(l);
		}
	}

	void Update() {
		UILabel l = TypingLabel();
		if (l == null) {
			return;
		}
		if (charsPerSecond <= 0) {
			m_shown = m_fullText.Length;
		} else {
			m_carry += Time.unscaledDeltaTime * charsPerSecond;
			// (The small margin absorbs float sums of the frame times.)
			while (m_carry >= 1f - 1e-4f && m_shown < m_fullText.Length) {
				m_carry -= 1f;
				m_shown = NextStop(m_shown);
			}
		}
		if (m_shown >= m_fullText.Length) {
			Complete(l);
		} else {
			Write(l);
		}
	}

	// While typing: the label, its text taken; else null.
	UILabel TypingLabel() {
		UILabel l = m_active ? label : null;
		if (l != null) {
			TakeLabelText(l);
		}
		return l;
	}

	// The label's text is the text to type unless it is still what this effect last wrote there.
	void TakeLabelText(UILabel l) {
		if (m_written == null || l.text != m_written) {
			m_fullText = l.text ?? "";
			m_shown = System.Math.Min(m_shown, m_fullText.Length);
		}
	}

	// The end of the next visible character, with any codes before it.
	int NextStop(int index) {
		index = SkipCodes(index);
		if (index < m_fullText.Length) {
			index++;
		}
		return SkipCodes(index);
	}

	int SkipCodes(int index) {
		while (index < m_fullText.Length && m_fullText[index] == '[') {
			Match m = s_code.Match(m_fullText, index);
			if (!m.Success) {
				break;
			}
			index += m.Length;
		}
		return index;
	}

	void Write(UILabel l) {
		m_written = m_fullText.Substring(0, m_shown);
		l.text = m_written;
	}

	void Complete(UILabel l) {
		m_shown = m_fullText.Length;
		Write(l);
		m_active = false;
		TypewriterEffect previous = current;
		current = this;
		try {
			EventDelegate.Execute(onFinished);
		} finally {
			current = previous;
		}
	}
}
