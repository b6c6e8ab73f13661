// Stand-in for NGUI's UIWidgetContainer, the base of buttons, toggles and grids (plug-in stand-in; see README).
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour {
}
