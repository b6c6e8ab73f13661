/*
 * Initializes Unity Ads with the Android game id, shows rewarded ads from one placement and
 * reports the outcome through UpdateRewardUnityAdsCallBack. InitUnityAds must run first. Until
 * then the game id is empty, so ShowUnityAds does nothing and UnityAdsIsReady returns false.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : SingletonMonoBehaviour<UnityAdsManager>
{
    private string m_unityAdsGameId = string.Empty;
    private string m_zoneId = string.Empty;

    private string m_unityAndroidGameId = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
    private string m_unityAndroidZoneId = "adMobRewardedMediation";

    private string m_unityIosGameId = "YOUR_UNITY_ADS_IOS_GAME_ID";
    private string m_unityIosZoneId = "adMobRewardedMediation";


    #region Callbacks

    public delegate void UpdateRewardUnityAds(bool isFinished = true);
    public UpdateRewardUnityAds UpdateRewardUnityAdsCallBack;
    #endregion Callbacks

    public void InitUnityAds(GameServer.ServerEnvironment connectedServerEnvironment)
    {
        // The ids are copied before the isInitialized check, so a repeat call still fills the
        // active fields.
        m_unityAdsGameId = m_unityAndroidGameId;
        m_zoneId = m_unityAndroidZoneId;

        if (Advertisement.isInitialized) {
            return;
        }

        // On unsupported platforms initialization is skipped, and an empty id only produces a log
        // line.
        if (Advertisement.isSupported) {
            if (m_unityAdsGameId == string.Empty) {
                Debug.Log("unityAdsGameId empty");
            } else {
                Advertisement.debugLevel = Advertisement.DebugLevel.None;
                // The second argument, false, initializes outside test mode.
                Advertisement.Initialize(m_unityAdsGameId, false);
            }
        } else {
            Debug.Log("Platform not supported");
        }
    }

    public void ShowUnityAds()
    {
        if (m_unityAdsGameId == string.Empty) {
            return;
        }

        // The ad is shown only when the placement reports it ready; otherwise nothing is shown and
        // no callback fires.
        if (Advertisement.IsReady(m_zoneId)) {
            ShowOptions so = new ShowOptions();
            // The outcome arrives in OnShowUnityAdsResult once the ad closes.
            so.resultCallback = OnShowUnityAdsResult;
            Advertisement.Show(m_zoneId, so);
        } else if (AppSettings.Instance.IsDebug) {
            Debug.Log("Advertisement.isReady (m_ZoneId) not Ready");
        }
    }

    public bool UnityAdsIsReady()
    {
        bool retVal = false;

        if (m_unityAdsGameId == string.Empty) {
            retVal = false;
        } else if (Advertisement.IsReady(m_zoneId)) {
            retVal = true;
        } else {
            retVal = false;
        }

        return retVal;
    }

    /// <summary>
    /// Failed and Skipped both report false and Finished reports true. When no listener is set, the
    /// result is only logged.
    /// </summary>
    void OnShowUnityAdsResult(ShowResult ret)
    {
        switch (ret) {
            case ShowResult.Failed:
                Debug.Log("Failed");
                if (UpdateRewardUnityAdsCallBack != null) {
                    UpdateRewardUnityAdsCallBack(false);
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("Skipped");
                if (UpdateRewardUnityAdsCallBack != null) {
                    UpdateRewardUnityAdsCallBack(false);
                }
                break;
            case ShowResult.Finished:
                Debug.Log("Finished");
                if (UpdateRewardUnityAdsCallBack != null) {
                    UpdateRewardUnityAdsCallBack(true);
                }
                break;
        }
    }
}
