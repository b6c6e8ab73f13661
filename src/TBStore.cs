using UnityEngine;


/// <summary>
/// Row of the store table; each store platform has its own product id.
/// </summary>
public class TBStore
{

    public long Idx { get; set; }   //Idx
    public string NameCode { get; set; }    //이름
    /// <summary>
    /// Bonus is held apart from ItemCount.
    /// </summary>
    public long ItemCount { get; set; } //아이템 수량
    public long Bonus { get; set; } //보너스
    public long PackageIdx { get; set; }    //패키지 idx
    public string InfoCode { get; set; }    //인포
    public string GoogleProductId { get; set; } //구글 프로덕트 아이디
    public string IosProductId { get; set; }    //IOS 프로덕트 아이디

}
