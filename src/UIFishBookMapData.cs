/*
 * Component carrying a map index and a fish count, both starting at zero.
 */
using UnityEngine;

public class UIFishBookMapData : MonoBehaviour 
{
	public long m_mapIdx = 0;
	public long m_fishCount = 0;
}
