/*
 * Property-only record holding an index and a list of fish indices.
 */
using System.Collections.Generic;

public class TBFishRare
{
    public long Idx { get; set; }

    /// <summary>
    /// fishRareListSplit
    /// </summary>
    public List<long> FishIdxList { get; set; }
}
