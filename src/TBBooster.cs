/// <summary>
/// Property-only record; LoadItemIcon loads its UnityFile from the Icon/Item/boost/ folder.
/// </summary>
public class TBBooster
{
    public long Idx { get; set; }

    public long Type { get; set; }

    public long Value { get; set; }

    public long SellPrice { get; set; }

    public string UnityFile { get; set; }

    public string NameCode { get; set; }
}
