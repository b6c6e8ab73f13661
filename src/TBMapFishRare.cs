using System;


/// <summary>
/// Links a map and a level group to a fish rarity row; keyed by MapIdx plus GroupLevel.
/// </summary>
public class TBMapFishRare
{

    public long MapIdx { get; set; }    //Map Table Index
    public string GroupLevel { get; set; }  //레벨 그룹
    public long FishRareIdx { get; set; }   //희귀도 Idx

}
