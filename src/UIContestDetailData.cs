/*
 * Component carrying a contest's group and contest indices, group type, start and end times as
 * strings, target fish index, minimum and maximum level, and weekly type.
 */
using UnityEngine;

public class UIContestDetailData : MonoBehaviour 
{
	public long m_contestGroupIdx = 0;
	public long m_contestIdx = 0;
	public string m_groupType = string.Empty;
	public string m_startTime = string.Empty;
	public string m_endTime = string.Empty;
	
	public long m_targetFishIdx = 0;
	public long m_minLevel = 0;
	public long m_maxLevel = 0;
	
	public long m_weeklyType = 0;
}
