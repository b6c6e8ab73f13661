/// <summary>
/// One item line of a package; rows sharing PackageIdx make up one package.
/// </summary>
public class TBPackage
{

    public long Idx { get; set; }   //Idx
    public long PackageIdx { get; set; }    //패키지구성 Idx
    public string ItemType { get; set; }    //아이템종류
    public long ItemIdx { get; set; }   //아이템 Idx
    public long ItemCount { get; set; } //아이템 수량

}
