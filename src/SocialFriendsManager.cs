/*
 * Fronts one friends platform chosen at runtime and forwards each call to it. Init must run first,
 * because it creates the platform from the given type and starts its initialization. IsLogin and
 * IsActiveType handle a missing platform, while the other members assume one exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using NorbeRia;

public class SocialFriendsManager : SingletonMonoBehaviour<SocialFriendsManager>
{
    private ISocialFriendsPlatform m_activeClient;

    public void Init(Type type, System.Action<ISocialFriendsResult> callback)
    {
        // The type needs a public parameterless constructor and must implement
        // ISocialFriendsPlatform; otherwise creation or the cast throws. Calling Init again
        // replaces the previous platform.
        m_activeClient = (ISocialFriendsPlatform)Activator.CreateInstance(type);
        m_activeClient.Init(callback);
    }

    public void Login(System.Action<ISocialFriendsResult> callback)
    {
        m_activeClient.Login(callback);
    }

    //for User Data
    public bool IsLogin
    {
        get
        {
            if (m_activeClient == null)
            {
                return false;
            }
            return m_activeClient.IsLogin;
        }
    }

    public List<User> InstalledFriends()
    {
        return m_activeClient.InstalledFriends();
    }

    public User LocalUser
    {
        get
        {
            return m_activeClient.LocalUser;
        }
    }

    //for surpport function 
    //invite (facebook only)
    public void AppInvite(List<string> to, System.Action<ISocialFriendsResult> callback)
    {
        m_activeClient.AppInvite(to, callback);
    }

    //request (facebook only)
    public void AppRequest(string message, List<string> to, List<object> filters, System.Action<ISocialFriendsResult> callback)
    {
        m_activeClient.AppRequest(message, to, filters, callback);
    }

    //share link (facebook only)
    public void ShareLink(System.Uri contentUrl, string contentTitle, string contentDescription, System.Uri photoURL, System.Action<ISocialFriendsResult> callback)
    {
        m_activeClient.ShareLink(contentUrl, contentTitle, contentDescription, photoURL, callback);
    }

    //Platform
    public bool IsActiveType(System.Type type)
    {
        if (m_activeClient == null)
        {
            return false;
        }

        // Requires an exact type match, so a subclass of the given type does not count as active.
        if (m_activeClient.GetType() == type)
        {
            return true;
        }

        return false;
    }
}
