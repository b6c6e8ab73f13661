/*
 * Component that records one shop entry's index, item, count, price and price type, plus sale,
 * level and VIP limit fields; UICurrencyHookController fills only the first six.
 */
using UnityEngine;

public class UIItemShopDetailData : MonoBehaviour 
{
	public long m_shopIdx = 0;
	public string m_itemType = string.Empty;
	public long m_itemIdx = 0;
	public long m_itemCount = 0;
	public string m_priceType = string.Empty;
	public long m_price = 0;
	public long m_salePoint = 0;
	public long m_salePrice = 0;
	public long m_limitLevel = 0;
	public bool m_checkVip = false;
	public long m_limitVipLevel = 0;
}
