// Stand-in for NGUI's UIWrapContent (plug-in stand-in; see README).
using System.Collections.Generic;
using UnityEngine;

// A list whose children stand in a row (or a column, when the UIScrollView above moves vertically),
// itemSize apart. SortAlphabetically orders the children by name, places them and calls
// onInitializeItem(child, wrapIndex, realIndex) for each. minIndex/maxIndex bound the real index when
// items wrap while scrolling (no wrapping happens here: there is no drag).
public class UIWrapContent : MonoBehaviour {
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	List<Transform> m_children = new List<Transform>();

	public void SortAlphabetically() {
		m_children.Clear();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++) {
			m_children.Add(t.GetChild(i));
		}
		List<Transform> original = new List<Transform>(m_children);
		m_children.Sort((a, b) => {
			int c = string.CompareOrdinal(a.name, b.name);
			return c != 0 ? c : original.IndexOf(a).CompareTo(original.IndexOf(b));
		});
		ResetChildPositions();
	}

	void ResetChildPositions() {
		UIScrollView scroll = GetComponentInParent<UIScrollView>();
		bool horizontal = scroll == null || scroll.movement != UIScrollView.Movement.Vertical;
		for (int i = 0; i < m_children.Count; i++) {
			Transform child = m_children[i];
			float z = child.localPosition.z;
			child.localPosition = horizontal ? new Vector3(i * itemSize, 0f, z) : new Vector3(0f, -i * itemSize, z);
			if (onInitializeItem != null) {
				onInitializeItem(child.gameObject, i, i);
			}
		}
	}
}
