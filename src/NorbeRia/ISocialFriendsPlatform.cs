using System;
using System.Collections.Generic;

namespace NorbeRia
{
    /// <summary>
    /// 앱 요청보내기, 초대하기, 링크 공유하기 등 친구목록과 연관된 기능들의 interface.
    /// </summary>
    public interface ISocialFriendsPlatform
    {
        /// <summary>
        /// Init이 실패하면 LocalUser가 null값으로 return됨.
        /// 왜 콜백으로 하는가? 결과값이 나중에 전송되는 형태가 일반적임.
        /// </summary>
        void Init(Action<ISocialFriendsResult> callback);
        
        /// <summary>
        /// OS별로 제공하는 로그인화면으로 이동. 
        /// </summary>
        void Login(Action<ISocialFriendsResult> callback);
        
        bool IsLogin { get; }

        /// <summary>
        /// LocalUser 가져옴.
        /// </summary>
        User LocalUser { get; }
        
        /// <summary>
        /// 친구 리스트
        /// 
        /// OS에서 제공하는 리스트 + 로컬 보관 유저 = union (facebook/google)
        /// </summary>
        /// <returns>The other users.</returns>
        List<User> InstalledFriends();

        /// <summary>
        /// The outcome arrives later through the callback, as with the other requests here.
        /// </summary>
        void AppRequest(string message, List<string> to, List<object> filters, Action<ISocialFriendsResult> callback);

        void AppInvite(List<string> to, Action<ISocialFriendsResult> callback);

        void ShareLink(Uri  contentUrl, string contentTitle, string contentDescription, Uri photoURL, Action<ISocialFriendsResult> callback);

        void LogMessage(string log);
    }

    /// <summary>
    /// Unlike the default result, this also reports cancellation and carries a dictionary of extra
    /// values.
    /// </summary>
    public interface ISocialFriendsResult
    {
		bool Success { get; }
        /// <summary>
        /// A cancelled request is reported here, separately from Success, so callers can tell a
        /// cancel apart from other results.
        /// </summary>
        bool Cancel { get; }

		IDictionary<string, object> ResultDictionary { get; }
    }
}
