// Stand-in for NGUI's NGUITools helpers (plug-in stand-in; see README).
using UnityEngine;

public static class NGUITools {
	// A copy of prefab (Object.Instantiate, so it wakes up) put under parent with zero local position
	// and rotation, unit scale and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) {
			Attach(parent, go);
		}
		return go;
	}

	// Destroys at once (as NGUI does in the editor, where the game was made and tried).
	public static void DestroyImmediate(Object obj) {
		if (obj != null) {
			Object.DestroyImmediate(obj);
		}
	}

	static void Attach(GameObject parent, GameObject go) {
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}
}
