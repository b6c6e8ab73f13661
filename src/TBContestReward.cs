/// <summary>
/// Property-only record of one reward entry, tied to a contest group through ContestGroupIdx, with
/// a type, an index and a count.
/// </summary>
public class TBContestReward
{
    public long Idx { get; set; }

    public long ContestGroupIdx { get; set; }

    public long RewardClass { get; set; }

    public string RewardType { get; set; }

    public long RewardIdx { get; set; }

    public long RewardCount { get; set; }

}
