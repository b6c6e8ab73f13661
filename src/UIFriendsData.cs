/*
 * Component carrying one friend's index, profile name and image, level, last login, platform, time
 * difference and friend count.
 */
using UnityEngine;

public class UIFriendsData : MonoBehaviour 
{
	public long m_friendIdx = 0;
	public string m_pfName = string.Empty;
	public string m_pfImg = string.Empty;
	public long m_level = 0;
	public string m_lastLogin = string.Empty;
	public string m_platform = string.Empty;
	public long m_diffTime = 0;
	public long m_friendCount = 0;
}
