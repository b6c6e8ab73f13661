/*
 * Component that pairs an owned item's indices, type, equipped string, level and count with the
 * level gauge sprite, level and damage labels, and the two 3D objects linked to it.
 */
using UnityEngine;

public class UIMyBagDetailData : MonoBehaviour 
{
	public long m_userItemIdx = 0;
	public long m_idx = 0;
	public string m_type = string.Empty;
	public string m_equipped = string.Empty;
	public long m_level = 0;
	public long m_count = 0;
	public UISprite m_uiLevelGauge = null;
	public UILabel m_uiLevel = null;
	public UILabel m_uiLevelGaugePercent = null;		//레벨 대이프 알려줌.
	public UILabel m_uiDamageValue = null;				//대미지 수치 텍스트
	
	public GameObject m_root3DMyBag = null;
	public GameObject m_Rod3DMyBag = null;
}
