/// <summary>
/// Property-only record holding an index, a world index and two text codes.
/// </summary>
public class TBContest
{
    public long Idx { get; set; }

    public long WorldIdx { get; set; }

    public string NameCode { get; set; }

    public string InfoCode { get; set; }
}
