using System.Collections.Generic;

/// <summary>
/// Row of the PvP table for one channel and level range.
/// </summary>
public class TBPvp
{
    public long Idx { get; set; }   //Idx
    public long Channel { get; set; }   //체널
    public long MinLv { get; set; }     //최저레벨
    public long MaxLv { get; set; }     //최고레벨
    public long Admission { get; set; } //입장료
    public long LimitTime { get; set; } //제한시간
    public long LimitLength { get; set; }   //제한길이
    /// <summary>
    /// Fish that must be caught in this PvP channel, one index per entry.
    /// </summary>
    public List<TargetFish> TargetFishes { get; set; }  //잡아야 할 물고기 인덱스


    public class TargetFish
    {
        public long TargetFishIdx { get; set; } //잡아야 할 물고기 Idx
    }
}
