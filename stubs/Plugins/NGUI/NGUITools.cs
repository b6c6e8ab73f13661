// Stand-in for NGUI's NGUITools helpers (plug-in stand-in; see README).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools {
	// A copy of prefab (Object.Instantiate, so it wakes up) put under parent with zero local position
	// and rotation, unit scale and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Destroys at once (as NGUI does in the editor, where the game was made and tried).
	public static void DestroyImmediate(Object obj) {
		if (obj != null) {
			Object.DestroyImmediate(obj);
		}
	}

	// The transforms in ordinal order of their names, equal names keeping their order (as NGUI's grids sort).
	internal static List<Transform> SortedByName(List<Transform> list) {
		return list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
	}
}
