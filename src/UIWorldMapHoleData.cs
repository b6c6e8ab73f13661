/*
 * Component carrying a fishing spot's boss fish index, name, level limit, map index and caught
 * count, plus a list of reward entries that starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWorldMapHoleData : MonoBehaviour 
{
	public long m_bossFishIdx = 0;
	public string m_fishingHoleName = string.Empty;
	public long m_levelLimit = 0;
	public long m_mapIdx = 0;
	public long m_mapCaught = 0;
	public List<WorldMapReward> m_rewardList = new List<WorldMapReward>();
	
	/// <summary>
	/// One reward entry: a type string, an index and a count.
	/// </summary>
	public class WorldMapReward
	{
		public string WorldMapRewardType { get; set;}
		public long WorldMapRewardIdx { get; set;}
		public long WorldMapRewardCount { get; set;}
	}
}
