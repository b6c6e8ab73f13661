/*
 * Component carrying one message's index, the sender's index, name and image, a title, a body, a
 * read string and a time difference.
 */
using UnityEngine;

public class UIMessageRequestData : MonoBehaviour 
{
	public long m_messageIdx = 0;
	public long m_senderIdx = 0;
	public string m_senderName = string.Empty;
	public string m_senderImg = string.Empty;
	public string m_title = string.Empty;
	public string m_message = string.Empty;
	public string m_read = string.Empty;
	public long m_diffTime = 0;
}
