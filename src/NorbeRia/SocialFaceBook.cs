/*
 * Implements the friends-platform interface on top of the Facebook Unity SDK. It initializes or
 * logs in, then chains Graph requests to load the local user and the friend list before reporting
 * one result to the caller. Init and Login both store their callback in m_loginCallBack and enter
 * the same chain: InitCallBack or LoginCallback, then MeCallBack, then InstalledFriendsCallBack.
 * Each step ends the chain and reports to that callback on an error or an empty response.
 * AppInvite, AppRequest and ShareLink each keep their own callback and open an SDK dialog whose
 * result is wrapped in SocialFaceBookResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using NorbeRia;

using Facebook;
using Facebook.Unity;

namespace NorbeRia
{
    public class SocialFaceBook : ISocialFriendsPlatform
    {
        #region Variable
        /// <summary>
        /// Filled by InstalledFriendsCallBack, which replaces its contents on each successful
        /// friends response.
        /// </summary>
        private List<User> m_installedFriends = new List<User>();

        /// <summary>
        /// Null until MeCallBack parses a successful /me response, and it stays null if
        /// initialization or login fails, so readers of LocalUser must handle null.
        /// </summary>
        private User m_localUser = null;

        /// <summary>
        /// Shared by Init, Login and every step of the login chain. A later Init or Login replaces
        /// it, so chain results go to the most recently passed callback.
        /// </summary>
        System.Action<ISocialFriendsResult> m_loginCallBack = null;
        /// <summary>
        /// Each dialog keeps its own callback so an invite, a request and a share can each report
        /// separately. A second call of the same kind before the first finishes replaces the stored
        /// callback.
        /// </summary>
        System.Action<ISocialFriendsResult> m_inviteCallBack = null;
        System.Action<ISocialFriendsResult> m_requestCallBack = null;
        System.Action<ISocialFriendsResult> m_shareLinkCallBack = null;
        #endregion


        #region Internal
        /// <summary>
        /// Returns the field itself, so callers see its contents change when a later friends
        /// response arrives.
        /// </summary>
        public List<User> InstalledFriends()
        {
            return m_installedFriends;
        }

        public User LocalUser
        {
            get
            {
                return m_localUser;
            }
        }

        public SocialFaceBook()
        {

        }

        //init 에서 각 서비스별 id 를 설정하고 결과를 알려줄 callback을 넘겨준다.
        public void Init(System.Action<ISocialFriendsResult> callback)
        {
            // Stored first because the result only arrives later, through InitCallBack or
            // MeCallBack.
            m_loginCallBack = callback;

            // When the SDK is already initialized, the chain skips straight to the /me request.
            if (!FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                FB.Init(InitCallBack, HideUintyCallBack);
            }
            else
            {
                //me 정보를 가져와서 m_localUser에 설정하고 
                FB.API("/me", HttpMethod.GET, MeCallBack);
            }
        }

        /// <summary>
        /// Continues the chain only when a user is already logged in. Otherwise it reports failure
        /// through the bool constructor, so the result has no dictionary and Cancel is false.
        /// </summary>
        private void InitCallBack()
        {
            string log = string.Format("IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized);
            LogMessage(log);

            if (FB.IsLoggedIn)
            {
                FB.Mobile.FetchDeferredAppLinkData(this.FBAppLinkDataCallback);

                //me 정보를 가져와서 m_localUser에 설정하고 
                //GraphRequest
                FB.API("/me", HttpMethod.GET, MeCallBack);
            }
            else
            {
                if (m_loginCallBack != null)
                {
                    m_loginCallBack(new SocialFaceBookResult(false));
                }
            }
        }

        //명시적 로그인 버튼 
        public void Login(System.Action<ISocialFriendsResult> callback)
        {
            m_loginCallBack = callback;
            var perms = new List<string>() { "public_profile", "email", "user_friends" };

            //LogInWithReadPermissions
            FB.LogInWithReadPermissions(perms, LoginCallback);
        }

        /// <summary>
        /// An SDK error, or a finished login that left the user logged out, reports straight back.
        /// A successful login continues with the same /me and friends chain as InitCallBack.
        /// </summary>
        private void LoginCallback(ILoginResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                LogMessage(result.Error);

                if (m_loginCallBack != null)
                {
                    m_loginCallBack(new SocialFaceBookResult(result));
                }
            }
            else if (FB.IsLoggedIn)
            {
                FB.Mobile.FetchDeferredAppLinkData(this.FBAppLinkDataCallback);
                //me 정보를 가져와서 m_localUser에 설정하고 

                //GraphRequest
                FB.API("/me", HttpMethod.GET, MeCallBack);
            }
            else
            {
                if (m_loginCallBack != null)
                {
                    m_loginCallBack(new SocialFaceBookResult(result));
                }
            }
        }

        // Handle the deferred deep link callback
        public void FBAppLinkDataCallback(IAppLinkResult result)
        {

        }

        /// <summary>
        /// Freezes game time while the SDK covers the game and sets it back to 1 when the game
        /// returns, replacing any other time scale that was in effect.
        /// </summary>
        void HideUintyCallBack(bool isGameShown)
        {
            if (!isGameShown)
            {
                // Pause the game - we will need to hide
                Time.timeScale = 0;
            }
            else
            {
                // Resume the game - we're getting focus again
                Time.timeScale = 1;
            }
        }

        //me 정보
        private void MeCallBack(IResult result)
        {
            // Step two of the login chain. An error or an empty body ends the chain and reports
            // failure; a body is parsed into the local user before the friends request starts.
            if (!string.IsNullOrEmpty(result.Error))
            {
                LogMessage(result.Error);

                if (m_loginCallBack != null)
                {
                    m_loginCallBack(new SocialFaceBookResult(result));
                }
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                LogMessage("LocalUser " + result.RawResult);
                string id = string.Empty;
                string name = string.Empty;
                string email = string.Empty;
                // Fields missing from the body stay empty strings; for example, a body with only
                // id and name leaves Email empty.
                IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize(result.RawResult);

                if (dic.Contains("id"))
                {
                    id = (string)dic["id"];
                }

                if (dic.Contains("name"))
                {
                    name = (string)dic["name"];
                }

                if (dic.Contains("email"))
                {
                    email = (string)dic["email"];
                }

                // The picture path is built from the id, so id 123 gives a path ending in
                // /123/picture.
                m_localUser = new User("f", id, name, string.Format("http://graph.facebook.com/{0}/picture", id), email);

                // The caller is not notified here; the login callback fires only after the friends
                // response in InstalledFriendsCallBack.
                FB.API("/me/friends", HttpMethod.GET, InstalledFriendsCallBack);
            }
            else
            {
                LogMessage("empty response");
                if (m_loginCallBack != null)
                {
                    m_loginCallBack(new SocialFaceBookResult(result));
                }
            }
        }

        /// <summary>
        /// Last step of the login chain, where every branch reports to m_loginCallBack. Only a
        /// non-empty body rebuilds m_installedFriends, so after an error the previous list is kept.
        /// </summary>
        private void InstalledFriendsCallBack(IResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                LogMessage(result.Error);
                if (m_loginCallBack != null)
                {
                    m_loginCallBack(new SocialFaceBookResult(result));
                }
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                LogMessage("friends " + result.RawResult);

                IList r = (IList)result.ResultDictionary["data"];
                // Cleared before filling, so each successful response replaces the list rather
                // than appending; an empty data array leaves it empty.
                m_installedFriends.Clear();

                for (int i = 0; i < r.Count; ++i)
                {
                    IDictionary e = (IDictionary)r[i];
                    string id = (string)e["id"];
                    string name = (string)e["name"];
                    // Friend entries carry no email, so Email is empty for every friend.
                    User user = new User("f", id, name, string.Format("http://graph.facebook.com/{0}/picture", id), string.Empty);
                    m_installedFriends.Add(user);
                }

                LogMessage("installedfriends total " + m_installedFriends.Count);

                if (m_loginCallBack != null)
                {
                    m_loginCallBack(new SocialFaceBookResult(result));
                }
            }
            else
            {
                LogMessage("empty response");
                if (m_loginCallBack != null)
                {
                    m_loginCallBack(new SocialFaceBookResult(result));
                }
            }
        }

        public bool IsLogin
        {
            get
            {
                return FB.IsLoggedIn;
            }
        }

        //app invite UI open
        public void AppInvite(List<string> to, System.Action<ISocialFriendsResult> callback)
        {
            // When logged out, the call returns at once and the callback is never invoked.
            if (!IsLogin)
            {
                return;
            }

            m_inviteCallBack = callback;
            // The preview image argument is null; the result arrives in AppInviteCallBack.
            FB.Mobile.AppInvite(new System.Uri("https://fb.me/YOUR_APP_LINK_ID"), null, AppInviteCallBack);
        }

        private void AppInviteCallBack(IAppInviteResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                LogMessage(result.Error);
                if (m_inviteCallBack != null)
                {
                    m_inviteCallBack(new SocialFaceBookResult(result));
                }
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                LogMessage(result.RawResult);

                IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize(result.RawResult);

                if (m_inviteCallBack != null)
                {
                    m_inviteCallBack(new SocialFaceBookResult(result));
                }
            }
            else
            {
                LogMessage("empty response");
                if (m_inviteCallBack != null)
                {
                    m_inviteCallBack(new SocialFaceBookResult(result));
                }
            }
        }

        //app requestapp request UI open
        public void AppRequest(string message, List<string> to, List<object> filters, System.Action<ISocialFriendsResult> callback)
        {
            // Same early return as AppInvite: no dialog and no callback while logged out.
            if (!IsLogin)
            {
                return;
            }

            m_requestCallBack = callback;



            // The arguments after filters are: no excluded ids, at most 500 recipients, and empty
            // data and title strings.
            FB.AppRequest(message, to, filters, null, 500, string.Empty, string.Empty, AppRequestCallBack);
        }

        /// <summary>
        /// Cancel is tested before the body, so a cancelled dialog is logged as a cancel. The
        /// wrapped result still carries Cancelled, and its Success depends only on Error and
        /// RawResult.
        /// </summary>
        private void AppRequestCallBack(IAppRequestResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                LogMessage(result.Error);

                if (m_requestCallBack != null)
                {
                    m_requestCallBack(new SocialFaceBookResult(result));
                }
            }
            else if (result.Cancelled)
            {
                LogMessage("cancel " + result.RawResult);

                if (m_requestCallBack != null)
                {
                    m_requestCallBack(new SocialFaceBookResult(result));
                }
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                LogMessage(result.RawResult);

                if (m_requestCallBack != null)
                {
                    m_requestCallBack(new SocialFaceBookResult(result));
                }
            }
            else
            {
                LogMessage("empty response");

                if (m_requestCallBack != null)
                {
                    m_requestCallBack(new SocialFaceBookResult(result));
                }
            }
        }

        //facebook share dialog ui open
        public void ShareLink(System.Uri contentUrl, string contentTitle, string contentDescription, System.Uri photoURL, System.Action<ISocialFriendsResult> callback)
        {
            // Same early return as AppInvite when logged out.
            if (!IsLogin)
            {
                return;
            }

            m_shareLinkCallBack = callback;
            FB.ShareLink(contentUrl, contentTitle, contentDescription, photoURL, ShareLinkCallBack);
        }

        /// <summary>
        /// Same branch order as AppRequestCallBack: error, cancel, body, empty. Each branch
        /// forwards the result to the callback last passed to ShareLink.
        /// </summary>
        private void ShareLinkCallBack(IShareResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                LogMessage(result.Error);

                if (m_shareLinkCallBack != null)
                {
                    m_shareLinkCallBack(new SocialFaceBookResult(result));
                }
            }
            else if (result.Cancelled)
            {
                LogMessage("cancel " + result.RawResult);

                if (m_shareLinkCallBack != null)
                {
                    m_shareLinkCallBack(new SocialFaceBookResult(result));
                }
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                LogMessage(result.RawResult);

                if (m_shareLinkCallBack != null)
                {
                    m_shareLinkCallBack(new SocialFaceBookResult(result));
                }
            }
            else
            {
                LogMessage("empty response");

                if (m_shareLinkCallBack != null)
                {
                    m_shareLinkCallBack(new SocialFaceBookResult(result));
                }
            }
        }
        #endregion

        //for logmessage
        public void LogMessage(string log)
        {
            // Messages are written only while the SocialFriendsManager singleton reports IsDebug.
            if (SingletonMonoBehaviour<SocialFriendsManager>.Instance.IsDebug == false)
            {
                return;
            }

            UnityEngine.Debug.Log("facebook: " + log);
        }
    }

    /// <summary>
    /// Success means no error and a non-empty raw body, independent of Cancel.
    /// </summary>
    public class SocialFaceBookResult : ISocialFriendsResult
    {
        private bool m_success = false;
        private bool m_cancel = false;

        private IDictionary<string, object> m_resultDictionary = null;

        /// <summary>
        /// For example, a cancelled dialog with no error and a non-empty body gives Success true
        /// and Cancel true, while any error gives Success false whatever the body.
        /// </summary>
        public SocialFaceBookResult(IResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                m_success = false;
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                m_success = true;
            }
            else
            {
                m_success = false;
            }

            m_cancel = result.Cancelled;
            m_resultDictionary = result.ResultDictionary;
        }

        /// <summary>
        /// Used when there is no SDK result to wrap; Cancel stays false and ResultDictionary stays
        /// null.
        /// </summary>
        public SocialFaceBookResult(bool success)
        {
            m_success = success;
        }

        public bool Success
        {
            get
            {
                return m_success;
            }
        }

        public bool Cancel
        {
            get
            {
                return m_cancel;
            }
        }

        public IDictionary<string, object> ResultDictionary
        {
            get
            {
                return m_resultDictionary;
            }
        }
    }
}
