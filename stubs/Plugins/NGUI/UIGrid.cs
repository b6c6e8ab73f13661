// Stand-in for NGUI's UIGrid (plug-in stand-in; see README).
using System.Collections.Generic;
using UnityEngine;

// Lays its children out in cells: Horizontal fills rows left to right (x grows, a new row goes down by
// cellHeight after maxPerLine cells; 0 = one line), Vertical fills columns top to bottom. Inactive
// children are skipped when hideInactive is set; sorting Alphabetic orders them by name.
public class UIGrid : UIWidgetContainer {
	public enum Arrangement {
		Horizontal,
		Vertical,
	}

	public enum Sorting {
		None,
		Alphabetic,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	void Start() {
		Reposition();
	}

	List<Transform> GetChildList() {
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++) {
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) {
				list.Add(child);
			}
		}
		if (sorting == Sorting.Alphabetic) {
			list = NGUITools.SortedByName(list);
		}
		return list;
	}

	public void Reposition() {
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++) {
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int cell = maxPerLine > 0 ? i % maxPerLine : i;
			Transform child = children[i];
			float z = child.localPosition.z;
			if (arrangement == Arrangement.Horizontal) {
				child.localPosition = new Vector3(cellWidth * cell, -cellHeight * line, z);
			} else {
				child.localPosition = new Vector3(cellWidth * line, -cellHeight * cell, z);
			}
		}
	}
}
