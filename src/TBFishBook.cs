/*
 * Property-only record that groups a list of fish indices under a map index, with per-fish rewards
 * and a name code.
 */
using System.Collections.Generic;

public class TBFishBook
{
    public long Idx { get; set; }

    public long MapIdx { get; set; }
    
    public List<long> FishIdxs { get; set; }

    public List<Reward> Rewards { get; set; }
    
    public string NameCode { get; set; }

    /// <summary>
    /// Each reward is keyed by the fish index it belongs to.
    /// </summary>
    public class Reward
    {
        public long FishIdx { get; set; }

        public string RewardType { get; set; }

        public long RewardIdx { get; set; }

        public long RewardCount { get; set; }
    }

}
