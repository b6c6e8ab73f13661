/// <summary>
/// Property-only record whose values other than Idx are int; LoadItemIcon loads its UnityFile under
/// Icon/Item/fishline/.
/// </summary>
public class TBFishLine
{
    public long Idx { get; set; }

    public int Rare { get; set; }

    public int Damage { get; set; }

    public int Length { get; set; }

    public int Durability { get; set; }

    public int SellPrice { get; set; }

    public string UnityFile { get; set; }    

    public string NameCode { get; set; }
}
