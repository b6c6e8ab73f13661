/*
 * Asks the Android side, through a Java plugin class, for the write-external-storage permission
 * and hands the answer to a C# callback. The Java class and the current Unity activity are looked
 * up lazily on the first check.
 */
using System;
using UnityEngine;

public sealed class AndroidNativeManager : SingletonMonoBehaviour<AndroidNativeManager>
{
    public enum AndroidNativePermission
    {
        WRITE_EXTERNAL_STORAGE = 0
    }

    public static Action<bool> PermissionRequestCallBack;

    AndroidJavaClass AndroidNativeClass;
    AndroidJavaObject currentActivity;
    bool isInitAndroidNativeManager = false;

    private void Init()
    {
        if (!Util.CheckMobileRunTime()) {
            return;
        }

        AndroidNativeClass = new AndroidJavaClass("com.quarivik.androidnative.AndroidNativeClass");
        AndroidJavaClass unityPlayerC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayerC.GetStatic<AndroidJavaObject>("currentActivity");
        isInitAndroidNativeManager = true;
    }

    public void AndroidPerMissionCheck(Action<bool> callback)
    {
        // When not running on mobile the method returns here, and the callback is never invoked.
        if (!Util.CheckMobileRunTime()) {
            return;
        }

        // The callback is kept in a static field until the reply arrives, and a later check
        // replaces any callback still waiting.
        PermissionRequestCallBack = callback;
        if (!isInitAndroidNativeManager) {
            Init();
        }
        var title = SingletonMonoBehaviour<TableManager>.Instance.GetString("error_marshmallow_01");
        var message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
        AndroidNativeClass.CallStatic("PermissionCheck", currentActivity, (int)AndroidNativePermission.WRITE_EXTERNAL_STORAGE, title, message);
    }

    private void PermissionRequestCallbackInternal(string message)
    {
        // The message is ignored and success is always reported. The callback is cleared after one
        // call, so it runs at most once per request.
        bool retVal = true;
        if (PermissionRequestCallBack != null) {
            PermissionRequestCallBack(retVal);
            PermissionRequestCallBack = null;
        }
    }
}
