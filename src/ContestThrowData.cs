using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Result data for a contest throw; fish and grade indices default to 1, not 0.
/// </summary>
[Serializable]
public class ContestThrowData
{
	#region  Class
	public class ContestBest
	{
		public long UserIdx { get; set; }			// user uidx
		public long Size { get; set; }				// fish size
		public long Count { get; set; }				// fish count
		public string PfName { get; set; }			// platform user name
		public string PfImg { get; set; }			// platform user image url
		public long Level { get; set; }				// level
	}
	#endregion

	public long m_exp;                          // exp money
    public long m_gold;                         // get gold
	public long m_growTime;						// grow time
    public long m_fishIdx = 1;                  // fish index ( default 1 )
	public long m_fishGradeIdx = 1;				// fish grade index
	public string m_fishType = "n";				// fish type (first name[jewel])
    public long m_grade = 1;                    // fish grade
    public long m_size;                         // fish size
	public long m_powerSkill;					// item bonus power
	public long m_feverSkill;					// item bonus fever
	/// <summary>
	/// 1 means the contest can be entered; it defaults to 1 until the server says otherwise.
	/// </summary>
	public long m_isOpen = 1;					// 참여 가능 여부
	public long m_mySize;						// my size
	public long m_myCount;						// my count
	/// <summary>
	/// Top-ranked entries, most likely in server order; empty until filled.
	/// </summary>
	public List<ContestBest> m_contestBest = new List<ContestBest>();	// Top 랭커 리스트
}
