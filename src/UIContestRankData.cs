/*
 * Component holding one contest group's display strings, the viewer's own size, count and rank,
 * and a list of result rows, one per user.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIContestRankData : MonoBehaviour 
{
	public long m_contestGroupIdx = 0;
	public string m_contestName = string.Empty;
	public string m_contestType = string.Empty;
	public string m_levelLimit = string.Empty;
	public string m_time = string.Empty;
	public long m_meSize = 0;
	public long m_meCount = 0;
	/// <summary>
	/// Starts at -1, unlike the other numeric fields, which start at zero.
	/// </summary>
	public long m_meRank = -1;
	
	public List<ContestResultRank> m_contestRankList = new List<ContestResultRank>();
	
	/// <summary>
	/// One row of the rank list: a user index, profile name and image, level, size and count.
	/// </summary>
	public class ContestResultRank
	{
		public long UserIdx { get; set; }
		public string PfName { get; set; }
		public string PfImg { get; set; }
		public long Level { get; set; }
		public long Size { get; set; }
		public long Count { get; set; }
	}
}
