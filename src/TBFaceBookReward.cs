/// <summary>
/// Property-only record giving a reward type, index and count for a friend count.
/// </summary>
public class TBFaceBookReward
{
    public long Idx { get; set; }

    public long FriendCount { get; set; }

    public string RewardType { get; set; }

    public long RewardIdx { get; set; }

    public long RewardCount { get; set; }
}
