// Stand-in for NGUI's UICenterOnChild (plug-in stand-in; see README).
using UnityEngine;

// Centres the scroll view on a child after a drag. There is no drag here, so the game only stores its
// callbacks: onCenter (the child centred on) and onFinished (the centring spring has stopped).
public class UICenterOnChild : MonoBehaviour {
	public delegate void OnCenterCallback(GameObject centeredObject);
	public delegate void OnFinished();

	public OnCenterCallback onCenter;
	public OnFinished onFinished;
}
