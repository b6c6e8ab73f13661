/*
 * Holds one social platform chosen at run time and forwards login, status, UI, report and user
 * calls to it. Init must run first, because every forwarding member except IsActiveType reads
 * m_activePlatform without a null check.
 */
using UnityEngine;
using System;
using NorbeRia;

public class SocialDefaultManager : SingletonMonoBehaviour<SocialDefaultManager>
{
    private ISocialDefaultPlatform m_activePlatform;

    public void Init(Type type, Action<ISocialDefaultResult> callback)
    {
        // The type needs a public parameterless constructor and must implement
        // ISocialDefaultPlatform; otherwise CreateInstance or the cast throws. Calling Init again
        // replaces the previous platform.
        m_activePlatform = (ISocialDefaultPlatform)Activator.CreateInstance(type);
        m_activePlatform.Init(callback);
    }

    public void Login(Action<ISocialDefaultResult> callback)
    {
        m_activePlatform.Login(callback);
    }

    public bool IsLogin
    {
        get
        {
            return m_activePlatform.IsLogin;
        }
    }

    /// <summary>
    /// LeaderBoard 보기 UI를 활성화 시킨다.
    /// </summary>
    public void ShowLeaderboardUI()
    {
        m_activePlatform.ShowLeaderboardUI();
    }

    /// <summary>
    /// 달성도 UI를 활성화 시킨다.
    /// </summary>
    public void ShowAchievementsUI()
    {
        m_activePlatform.ShowAchievementsUI();
    }

    public bool IsActiveType(Type type)
    {
        if (m_activePlatform == null)
        {
            return false;
        }

        // The comparison is exact, so a subclass of the given type returns false.
        if (m_activePlatform.GetType() == type)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 달성도 보고
    /// </summary>
    /// <param name="achievementId"></param>
    /// <param name="progress"></param>
    public void ReportProgress(long achievementId, double progress)
    {
        m_activePlatform.ReportProgress(achievementId, progress);
    }

    /// <summary>
    /// 점수 보고
    /// </summary>
    /// <param name="score"></param>
    public void ReportScore(long score)
    {
        m_activePlatform.ReportScore(score);
    }

    public User LocalUser
    {
        get
        {
            return m_activePlatform.LocalUser;
        }
    }
}
