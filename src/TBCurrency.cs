/// <summary>
/// Property-only record; LoadItemIcon loads its UnityFile directly under the Icon folder.
/// </summary>
public class TBCurrency
{
    public long Idx { get; set; }
 
    public string UnityFile { get; set; }

    public string NameCode { get; set; }
}
