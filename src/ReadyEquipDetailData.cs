/*
 * Component carrying user item and item indices, a count, a price with its price type, and an item
 * type.
 */
using UnityEngine;

public class ReadyEquipDetailData : MonoBehaviour 
{
	public long m_userItemIdx = 0;
	public long m_itemIdx = 0;
	public long m_itemCount = 0;
	public long m_itemPrice = 0;
	public string m_itemPriceType = string.Empty;
	public string m_itemType = string.Empty;
}
