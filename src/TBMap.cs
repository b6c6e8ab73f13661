using System.Collections.Generic;


/// <summary>
/// Row of the map table, one per fishing map.
/// </summary>
public class TBMap
{

    public long Idx { get; set; }   //Idx
    public long FishBaitIdx { get; set; }   //미끼타입
    public long BossFish { get; set; }  //보스 타입
    public long BossFishGrade { get; set; } //보스 희귀도
    public long LimitLevel { get; set; }    //제한레벨
    /// <summary>
    /// Each entry pairs a reward type string with an item index and a count.
    /// </summary>
    public List<Reward> Rewards { get; set; }   //보상
    public string NameCode { get; set; }    //이름
    public string UnityWorldFile { get; set; }  //월드파일
    public string MapFaraway { get; set; }      //맵 원경
    public string MapLand { get; set; }     //맵 지형
    public string InfoCode { get; set; }        //정보


    /// <summary>
    /// One reward line of a map; RewardType tells which table RewardIdx refers to.
    /// </summary>
    public class Reward
    {
        public string RewardType { get; set; }  //보상타입
        public long RewardIdx { get; set; } //보상 인덱스
        public long RewardCount { get; set; }   //보상 수량
    }
}
