// Stand-in for NGUI's UIRect, the base of widgets and panels (plug-in stand-in; see README).
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	public abstract float alpha { get; set; }
}
