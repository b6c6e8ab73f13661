using UnityEngine;

/// <summary>
/// Matched PVP opponent data. The index defaults are 1, not 0.
/// </summary>
public class UIPVPWorldData : MonoBehaviour 
{
	//PVP 월드에서 모든 데이터값 한방에 관리하게.
	
	public long m_pvpIdx = 1;						//PVP 대상 유저가 사용중인 PVP 테이블 인덱스.
	public string m_matchUserName = string.Empty;	//PVP 대상 유저닉네임.
	public long m_matchUserLevel;					//PVP 대상 유저 레벨.
	public long m_pvpMatchUserRodEnchantIdx = 1;	//낚시대 강화 단계
	public long m_pvpMatchUserReelEnchantIdx = 1;	//릴 강화 단계
	public long m_pvpMatchUserFishlineIdx = 1;		//낚시줄 종류
}
