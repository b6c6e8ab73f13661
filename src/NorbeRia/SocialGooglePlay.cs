/*
 * Connects the game to Google Play Games through Unity's Social API. Init fills a key-to-id table,
 * activates the Play Games platform and then calls Login, which stores the callback and starts
 * authentication. ProcessAuthentication logs the outcome and passes it once to that callback as a
 * SocialGooglePlayResult. The report methods send scores and achievement progress only while
 * signed in, and only for keys present in the table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

namespace NorbeRia
{
    public class SocialGooglePlay : ISocialDefaultPlatform
    {
        Action<ISocialDefaultResult> m_tempLoginCallBack;

        private Dictionary<string, string> m_resources = new Dictionary<string, string>();

        public SocialGooglePlay()
        {
        }

        public void Init(Action<ISocialDefaultResult> callback)
        {
            m_resources.Add("achievement_1", "YOUR_ACHIEVEMENT_ID_1");
            m_resources.Add("achievement_2", "YOUR_ACHIEVEMENT_ID_2");
            m_resources.Add("achievement_3", "YOUR_ACHIEVEMENT_ID_3");
            m_resources.Add("achievement_4", "YOUR_ACHIEVEMENT_ID_4");
            m_resources.Add("achievement_5", "YOUR_ACHIEVEMENT_ID_5");
            m_resources.Add("leaderboard_1", "YOUR_LEADERBOARD_ID_1");

            // Activate makes Play Games the active Social platform, so the later Social.localUser
            // and report calls go to it; it has to run before Login.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();

            // Init starts sign-in itself, and its callback receives the result the same way a
            // direct Login call would.
            Login(callback);
        }

        public void Login(Action<ISocialDefaultResult> callback)
        {
            // A second Login before the first reply replaces the stored callback, so only the
            // latest caller hears the result.
            m_tempLoginCallBack = callback;
            Social.localUser.Authenticate(ProcessAuthentication);
        }
        
        void ProcessAuthentication(bool success)
        {
            if (success == true)
            {
                Debug.Log("GooglePlay authentication successful");
            }
            else
            {
                Debug.Log("GooglePlay authentication failed");
            }

            // The callback is cleared after use, so a later authentication reply with no new Login
            // call reaches no one.
            if (m_tempLoginCallBack != null)
            {
                m_tempLoginCallBack(new SocialGooglePlayResult(success));
                m_tempLoginCallBack = null;
            }
        }

        public bool IsLogin
        {
            get
            {
                if (Social.Active == null)
                {
                    return false;
                }

                if (Social.Active.localUser == null)
                {
                    return false;
                }

                return Social.Active.localUser.authenticated;
            }
        }

        public User LocalUser
        {
            get
            {
                string avatarUrl = string.Empty;
                string accessToken = string.Empty;
                // The exact-type check matches only PlayGamesLocalUser itself; for any other local
                // user type the avatar URL stays empty. The access token is always empty and the
                // user is tagged "g".
                if (typeof(PlayGamesLocalUser) == Social.Active.localUser.GetType())
                {
                    PlayGamesLocalUser pUser = (PlayGamesLocalUser)Social.Active.localUser;
                    avatarUrl = pUser.AvatarURL;
                }
                User bratetoUser = new User("g"
                                         , Social.Active.localUser.id
                                         , Social.Active.localUser.userName
                                         , avatarUrl
                                         , accessToken);
                return bratetoUser;
            }
        }

        public void ShowAchievementsUI()
        {
            Social.ShowAchievementsUI();
        }

        public void ShowLeaderboardUI()
        {
            Social.ShowLeaderboardUI();
        }

        /// <summary>
        /// if bigger, reports score
        /// </summary>
        /// <param name="score"></param>
        public void ReportScore(long score)
        {
            // Checking IsLogin first means nothing is sent before authentication succeeds.
            if (IsLogin == true && m_resources.ContainsKey("leaderboard_1") == true)
            {
                Social.ReportScore(score, m_resources["leaderboard_1"], null);
            }
        }

        public void ReportProgress(long achievementId, double progress)
        {
            // achievementId 2 looks up "achievement_2"; an unknown id or a signed-out user skips
            // the report silently.
            if (IsLogin == true && m_resources.ContainsKey("achievement_" + achievementId) == true)
            {
                Social.ReportProgress(m_resources["achievement_" + achievementId], progress, null);
            }
        }

    }

    /// <summary>
    /// Carries the authentication outcome to the login callback; Success starts as the constructor
    /// argument and stays writable.
    /// </summary>
    public class SocialGooglePlayResult : ISocialDefaultResult
    {
        private bool m_success = false;

        public SocialGooglePlayResult(bool success)
        {
            m_success = success;
        }

        public bool Success
        {
            get
            {
                return m_success;
            }
            set
            {
                m_success = value;
            }
        }
    }
}
