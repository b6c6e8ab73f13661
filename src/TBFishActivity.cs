/// <summary>
/// Property-only record holding an index, a map index and two numbers.
/// </summary>
public class TBFishActivity
{
    public long Idx { get; set; }

    public long MapIdx { get; set; }

    public long Mul { get; set; }

    public long Activity { get; set; }
}
