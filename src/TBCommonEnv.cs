/// <summary>
/// Property-only record pairing an index and a string code with a number.
/// </summary>
public class TBCommonEnv
{
    public long Idx { get; set; }

    public string Code { get; set; }

    public long Value { get; set; }
}
