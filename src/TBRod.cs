/// <summary>
/// Row of the rod table; NextIdx points to the rod this one upgrades to.
/// </summary>
public class TBRod
{

    public long Idx { get; set; }   //Idx
    public long Rare { get; set; }  //희귀도
    public long MaxLevel { get; set; }  //최대 강화수치
    public string UnityFileRod { get; set; }    //파일 몸통
    public string UnityTextureRod { get; set; } //텍스쳐 몸통
    public string UnityFileGrip { get; set; }   //파일 손잡이
    public string UnityTextureGrip { get; set; }    //텍스쳐 손잡이
    public string NameCode { get; set; }    //이름
    public long NextIdx { get; set; }   //업그레이드 타입

}
