/*
 * Component carrying a fish book index and a grade, both starting at zero.
 */
using UnityEngine;

public class UIFishBookRewardData : MonoBehaviour 
{
	public long m_fishBookIdx = 0;
	public long m_grade = 0;
}
