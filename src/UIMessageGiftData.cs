/*
 * Component carrying a gift index with the item's count, index, name and type.
 */
using UnityEngine;

public class UIMessageGiftData : MonoBehaviour 
{
	public long m_giftIdx = 0;
	public long m_itemCount = 0;
	public long m_itemIdx = 0;
	public string m_itemName = string.Empty;
	public string m_itemType = string.Empty;
}
