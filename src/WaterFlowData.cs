/*
 * Component holding four GameObject lists named for light fish, dark fish, low tide and high tide,
 * each starting empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterFlowData : MonoBehaviour 
{
	public List<GameObject> LightFishList = new List<GameObject>();
	public List<GameObject> DarkFishList = new List<GameObject>();
	public List<GameObject> LowTideList = new List<GameObject>();
	public List<GameObject> HighTideList = new List<GameObject>();
}
