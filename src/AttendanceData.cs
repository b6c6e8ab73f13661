/*
 * Component holding an attendance login count with an item index and item type.
 */
using UnityEngine;

public class AttendanceData : MonoBehaviour 
{
	public long m_attendanceLoginCount = 0;
	public long m_itemIdx = 0;
	public string m_itemType = string.Empty;
}
