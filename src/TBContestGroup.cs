using System.Collections.Generic;

/// <summary>
/// Row of a contest group, with entry rules, level range and its own reward list.
/// </summary>
public class TBContestGroup
{
    public long Idx { get; set; }

    public long ContestIdx { get; set; }

    public string GroupType { get; set; }

    public string TicketType { get; set; }

    public long TicketCount { get; set; }

    public long TargetFishIdx { get; set; }

    /// <summary>
    ///  대회에 참여할 수 있는 요일 값
    /// 	1자리 일요일, 2자리 월요일, 3자리 화요일, 4자리 수요일
    /// 	5자리 목요일, 6자리 금요일, 7자리 토요일, 0일때는 매주
    /// </summary>
    public long WeeklyType { get; set; }

    public string StartDate { get; set; }

    public string EndDate { get; set; }

    public long FishRareProbabilityIdx { get; set; }

    public long FishGradeProbabilityIdx { get; set; }

    public long MinLevel { get; set; }

    public long MaxLevel { get; set; }

    public string MapFaraway { get; set; }

    public string MapLand { get; set; }

    public string NameCode { get; set; }

    public List<ContestReward> ContestRewards { get; set; }

    public class ContestReward
    {
        public string RewardType { get; set; }

        public long RewardIdx { get; set; }

        public long RewardCount { get; set; }
    }
}
