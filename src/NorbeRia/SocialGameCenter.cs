/*
 * Connects the game to Game Center through Unity's Social API and keeps a small table that maps
 * numbered achievement and leaderboard keys to platform ids. Init fills that table, turns on the
 * completion banner and starts authentication. The login callback waits in a field until the
 * authentication lambda runs, which then hands it a single SocialGameCenterResult. IsLogin and
 * LocalUser read the platform's local user. The report methods look up a platform id by key and
 * pass it to Social with no completion handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace NorbeRia
{
    public class SocialGameCenter : ISocialDefaultPlatform
    {
        /// <summary>
        /// Holds the caller's login callback until the authentication reply arrives; it is cleared
        /// after one invocation, so the same callback never fires twice.
        /// </summary>
        private Action<ISocialDefaultResult> m_tempLoginCallBack;
        /// <summary>
        /// Maps game-side keys such as "achievement_3" to platform ids; it is empty until Init
        /// runs, so reports sent before then find no key and send nothing.
        /// </summary>
        private Dictionary<string, string> m_resources = new Dictionary<string, string>();

        public SocialGameCenter()
        {
        }

        /// <summary>
        /// Calling Init twice on one instance throws at the first Add, because Dictionary.Add
        /// rejects a key that is already present.
        /// </summary>
        public void Init(Action<ISocialDefaultResult> callback)
        {
            m_resources.Add("achievement_1", "FISHINGTOUR_MISSION_01");
            m_resources.Add("achievement_2", "FISHINGTOUR_MISSION_02");
            m_resources.Add("achievement_3", "FISHINGTOUR_MISSION_03");
            m_resources.Add("achievement_4", "FISHINGTOUR_MISSION_04");
            m_resources.Add("achievement_5", "FISHINGTOUR_MISSION_05");
            m_resources.Add("leaderboard_1", "FISHINGTOUR_READERBOARD");

            m_tempLoginCallBack = callback;
            // Turns on the banner that iOS shows by default when an achievement completes.
            GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
            Social.localUser.Authenticate((bool success) =>
                                          {
                                              if (success == true)
                                              {
                                                  Debug.Log("GameCenter authentication successful");

                                                  string strOutput = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
                                                  // The user details are built on every success but
                                                  // logged only when the app's debug flag is set.
                                                  if (AppSettings.Instance.IsDebug == true)
                                                  {
                                                      Debug.Log("gamecenter: " + strOutput);
                                                  }

                                                  if (m_tempLoginCallBack != null)
                                                  {
                                                      m_tempLoginCallBack(new SocialGameCenterResult(true));
                                                      m_tempLoginCallBack = null;
                                                  }
                                              }
                                              else
                                              {
                                                  Debug.Log("gamecenter: authentication failed");
                                                  if (m_tempLoginCallBack != null)
                                                  {
                                                      m_tempLoginCallBack(new SocialGameCenterResult(false));
                                                      m_tempLoginCallBack = null;
                                                  }
                                              }
                                          });
        }

        public void Login(Action<ISocialDefaultResult> callback)
        {
        }

        /// <summary>
        /// Returns false instead of throwing when no social platform or local user is set, so it
        /// can be polled before Init.
        /// </summary>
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

        /// <summary>
        /// Wraps the current local user in the game's User type, tagged "a", with the avatar URL
        /// and access token always empty; it reads Social.Active.localUser directly, so it relies
        /// on Social.Active already being set.
        /// </summary>
        public User LocalUser
        {
            get
            {
                string avatarUrl = string.Empty;
                string accessToken = string.Empty;

                User bratetoUser = new User("a"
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
            // The score goes out whether or not the user is signed in, and the null handler means
            // the outcome is never observed.
            if (m_resources.ContainsKey("leaderboard_1") == true)
            {
                Social.ReportScore(score, m_resources["leaderboard_1"], null);
            }
        }

        /// <summary>
        /// The key is built from the number, so achievementId 3 looks up "achievement_3"; ids with
        /// no entry, such as 0 or 6, are ignored without any report.
        /// </summary>
        public void ReportProgress(long achievementId, double progress)
        {
            if (m_resources.ContainsKey("achievement_" + achievementId) == true)
            {
                Social.ReportProgress(m_resources["achievement_" + achievementId], progress, null);
            }
        }
    }

    /// <summary>
    /// Carries the authentication outcome to the login callback; Success starts as the constructor
    /// argument and can be overwritten later.
    /// </summary>
    public class SocialGameCenterResult : ISocialDefaultResult
    {
        private bool m_success = false;

        public SocialGameCenterResult(bool success)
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
