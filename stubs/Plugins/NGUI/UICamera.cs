// Stand-in for NGUI's UICamera (plug-in stand-in; see README).
using UnityEngine;

// Marks the camera that draws the UI (the game parents its views to this object). The last touch is
// kept in lastEventPosition (screen) and lastWorldPosition (world); the host or a test sets them when
// it plays a touch or a swipe.
public class UICamera : MonoBehaviour {
	public static Vector3 lastWorldPosition = Vector3.zero;

	static Vector2 s_lastEventPosition = Vector2.zero;

	public static Vector2 lastEventPosition {
		get { return s_lastEventPosition; }
		set { s_lastEventPosition = value; }
	}
}
