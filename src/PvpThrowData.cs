using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// State of a versus match, not serializable unlike the other throw data.
/// </summary>
public class PvpThrowData
{
	public int m_pvpMatchUserNetId;											//상대방 접속 UID
	public long m_pvpMatchedUserUidx;										//매칭된 상대 ID
	public string m_pvpMatchUserName = string.Empty;						//매칭된 상대 이름
	public string m_pvpMatchUserImageUrl = string.Empty;					//매칭된 상대 URL
	public int m_pvpMatchUserLevel;											//매칭된 상대의 레벨
	public long m_pvpMatchUserRodEnchantIdx = 1;							//매칭된 상대의 낚시대 강화수치
	public long m_pvpMatchUserReelEnchantIdx = 1;							//매칭된 상대의 릴 강화수치
	public long m_pvpMatchUserFishlineIdx = 1;								//매칭된 상대의 흔들찌
	public int m_targetFishListIndex;										//물고기 조회값
	public List<long> m_pvpMatchPrevRecordList = new List<long>();			//매칭된 상대 지난 10경기 기록
	/// <summary>
	/// -1 means no match log yet.
	/// </summary>
	public long m_pvpLogIdx = -1;											//로그 idx
	public long m_pvpLimitTime;												//대전 남은 시간
	public long m_pvpTargetFishGradeIdx = 1;								//매칭용 공용 물고기
	/// <summary>
	/// Defaults to lose until a result is received.
	/// </summary>
	public string m_pvpResultState = Global.PvpStateType.lose.ToString();	//대전 승패 (win: 승, lose: 패, all: 결과 없음)
	public long m_pvpWinerUserUidx;											//대전 승리자 UID
	/// <summary>
	/// -1 marks a record that is not yet known; 0 can be a real value.
	/// </summary>
	public long m_pvpMatchedUserBestRecord = -1;							//목표어 최고 기록
	public long m_pvpMatchedUserCurrentRecord = -1;							//목표어 현재 기록
	public long m_pvpUserCurrentRecord = -1;								//내 현재 기록
	public long m_pvpUserBestRecord = -1;									//내 최고 기록
}
