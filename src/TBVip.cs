using System.Collections.Generic;

/// <summary>
/// Row of the VIP table for one VIP level.
/// </summary>
public class TBVip
{

    public long Idx { get; set; }   //Idx
    public long VipLevel { get; set; }  //Vip 등급
    public long BoostSlot { get; set; } //추가 부스터 슬롯
    public long NeedExp { get; set; }   //필요한 경험치
    public long AutoCount { get; set; } //자동 조작 도움
    public long RetryCount { get; set; }    // 풀림 수량
    /// <summary>
    /// AutoCharge and AutoPut are flags: 0 means not allowed, 1 means allowed.
    /// </summary>
    public long AutoCharge { get; set; }    //자동 충전 여부, 0 불가능, 1 가능
    public long AutoPut { get; set; }   //낚은 물고기 서버 전송+등록, 0 불가능, 1 가능
    /// <summary>
    /// Once rewards are given a single time; repeat rewards recur.
    /// </summary>
    public List<OnceReward> OnceRewardList { get; set; }    //단회 보상
    public List<RepeatReward> RepeatRewardList { get; set; }    //반복 보상


    public class OnceReward
    {
        public string OnceRewardType { get; set; }  //단회보상 종류
        public long OnceRewardIdx { get; set; } //단회보상 Idx
        public long OnceRewardCount { get; set; }   //단회보상 수량
    }

    public class RepeatReward
    {
        public string RepeatRewardType { get; set; }    //반복보상 종류
        public long RepeatRewardIdx { get; set; }   //반복보상 Idx
        public long RepeatRewardCount { get; set; } //반복보상 수량
    }
}
