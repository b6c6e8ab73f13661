/*
 * Component carrying an item's indices, count, type, price and price type, along with a sell count
 * and a user fish index.
 */
using UnityEngine;

public class UIWaterTankBoostData : MonoBehaviour 
{
	public long m_userItemIdx = 0;
	public long m_itemIdx = 0;
	public long m_itemCount = 0;
	public string m_itemType = string.Empty;
	public string m_priceType = string.Empty;
	public long m_price = 0;
	public long m_sellCount = 0;
	public long m_userFishIdx = 0;
}
