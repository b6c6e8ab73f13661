/*
 * Component carrying one user fish's indices, grade, size, map index and flow time, all starting
 * at zero.
 */
using UnityEngine;

public class UIWatertankEnterData : MonoBehaviour 
{
	public long m_userFishIdx 	= 0;
	public long m_fishGradeIdx 	= 0;
	public long m_fishIdx 	= 0;
	public long m_grade 	= 0;
	public long m_size 	= 0;
	public long m_mapIdx = 0;
	public long m_flowTime = 0;
}
