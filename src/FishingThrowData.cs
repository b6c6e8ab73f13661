using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Result data for a normal fishing throw, with the map and ranking info for the tour board.
/// </summary>
[Serializable]
public class FishingThrowData
{
	#region  Class
	public class TourBest
	{
		public long UserIdx { get; set; }			// user uidx
		public long FishIdx { get; set; }			// fish index
		public long Grade { get; set; }				// fish grade
		public long FishGradeIdx { get; set; }		// fish grade index
		public long Size { get; set; }				// fish size
		public string Updated { get; set; }			// date
		public string PfName { get; set; }			// platform user name
		public string PfImg { get; set; }			// platform user image url
		public long Level { get; set; }				// level
	}
	#endregion

	public long m_exp;							// exp money
	public long m_gold;							// get gold
	public long m_growTime;						// grow time
	public long m_fishIdx = 1;					// fish index ( default 1 )
	public long m_fishGradeIdx = 1;				// fish grade index
	public string m_fishType = "n";				// fish type (first name[jewel])
	public long m_grade = 1;					// fish grade
	public long m_size;							// fish size
	public long m_mapIdx = 1;					// map reference index
	public long m_powerSkill;					// item bonus power
	public long m_feverSkill;					// item bonus fever
	/// <summary>
	/// These flags are stored as numbers, not bools, in the same form the server sends.
	/// </summary>
	public long m_new;							// new record
	public long m_newRecord;					// new fish record
	public long m_best;							// best fish
	public List<TourBest> m_tourBest = new List<TourBest>();	// Top 랭커 리스트
}
