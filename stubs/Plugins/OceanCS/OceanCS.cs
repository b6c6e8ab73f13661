// Stand-in for the OceanCS water script (a plain MonoBehaviour: no water is drawn; see README).
using UnityEngine;

/// <summary>The animated ocean surface of the fishing scenes; the game only holds a reference to it.</summary>
public class OceanCS : MonoBehaviour {
}
