using System;

namespace NorbeRia
{
    /// <summary>
    /// 소셜 기능 중 우리 게임의 리더보드 및 업적에 직접적으로 관련된 부분의 interface.
    /// </summary>
    public interface ISocialDefaultPlatform
    {
        
        /// <summary>
        /// Init이 실패하면 LocalUser가 null값으로 return됨.
        /// </summary>
        void Init(Action<ISocialDefaultResult> callback);
        
        /// <summary>
        /// OS별로 제공하는 로그인화면으로 이동. 
        /// </summary>
        void Login(Action<ISocialDefaultResult> callback);
        
        bool IsLogin { get; }

        /// <summary>
        /// LocalUser 가져옴.
        /// </summary>
        User LocalUser { get; }
        
        void ShowAchievementsUI();
        void ShowLeaderboardUI();

        /// <summary>
        /// This takes only a score, so the implementation decides which leaderboard receives it.
        /// </summary>
        void ReportScore(long score);
        void ReportProgress(long achievementId, double progress);
    }

    /// <summary>
    /// Passed to the Init and Login callbacks, and carries only success or failure.
    /// </summary>
    public interface ISocialDefaultResult
    {
        bool Success { get; }
    }
}
