/*
 * Component carrying a user item index, an item index, a count, a type string and an item-state
 * enum value.
 */
using UnityEngine;


public class ReadyEquipData : MonoBehaviour 
{
	public long m_userItemIdx = 0;
	public long m_itemIdx = 0;
	public long m_itemCount = 0;
	public string m_itemType = string.Empty;
	public Global.ItemType m_itemState;
}
