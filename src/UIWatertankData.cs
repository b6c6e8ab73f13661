/*
 * Component carrying a user aquarium index, an aquarium index, scale and current scale, and a
 * master flag string.
 */
using UnityEngine;

public class UIWatertankData : MonoBehaviour 
{
	public long m_userAquariumIdx = 0;
	public long m_aquariumIdx = 0;
	public long m_scale = 0;
	public long m_curScale = 0;
	public string m_isMaster = string.Empty;
}
