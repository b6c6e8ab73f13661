/*
 * Property-only record of a level number, its needed and VIP experience values, and its rewards.
 */
using System.Collections.Generic;

public class TBGameLevel
{
    public long Idx { get; set; }

    public long Lv { get; set; }

    public long NeedExp { get; set; }

    public long VipExp { get; set; }

    public List<LevelUpReward> LevelUpRewardList { get; set; }

    /// <summary>
    /// One reward entry of a level, giving a type, an index and a count.
    /// </summary>
    public class LevelUpReward
    {
        public string RewardType { get; set; }

        public long RewardIdx { get; set; }

        public long RewardCount { get; set; }
    }
}
