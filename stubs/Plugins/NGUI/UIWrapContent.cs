// Stand-in for NGUI's UIWrapContent (plug-in stand-in; see README).
using System.Collections.Generic;
using UnityEngine;

// A list whose children stand in a row (or a column, when the UIScrollView above moves vertically),
// itemSize apart. SortAlphabetically orders the children by name, places them and calls
// onInitializeItem(child, wrapIndex, realIndex) for each. minIndex bounds the real index when items wrap
// while scrolling (no wrapping happens here: there is no drag).
public class UIWrapContent : MonoBehaviour {
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex = 0;
	public OnInitializeItem onInitializeItem;

	List<Transform> m_children = new List<Transform>();

	public void SortAlphabetically() {
		var children = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++) {
			children.Add(t.GetChild(i));
		}
		m_children = NGUITools.SortedByName(children);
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
