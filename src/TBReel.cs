using UnityEngine;


/// <summary>
/// Row of the reel table; NextIdx points to the reel this one upgrades to.
/// </summary>
public class TBReel
{

    public long Idx { get; set; }   //Idx
    public long Rare { get; set; }  //희귀도
    public string ReelType { get; set; }    //릴타입
    /// <summary>
    /// Highest enchant level, matching Level in TBReelEnchant rows for this reel.
    /// </summary>
    public long MaxLevel { get; set; }  //최대 강화수치
    public string UnityFileReel { get; set; }   //파일 릴
    public string UnityTextureReelBody { get; set; }    //텍스쳐 몸통
    public string UnityTextureReelHandle { get; set; }  //텍스쳐 손잡이
    public string NameCode { get; set; }    //이름
    public long NextIdx { get; set; }   //업그레이드 타입

}
