/*
 * Wraps the AdColony rewarded-video SDK. InitAdColonyAds must run first, because it fills the
 * active app id, zone and version that ShowAdColonyAds and AdColonyIsV4VCAvailable check, and it
 * hooks the SDK's start and finish events. When a video ends, ShowAdColonyFinished passes the
 * SDK's finished flag to whatever UpdateRewardAdColonyAdsCallBack the caller has set.
 */
using UnityEngine;

public class AdColonyAdsManager : SingletonMonoBehaviour<AdColonyAdsManager>
{
    /// <summary>
    /// Set once Configure has run, so later InitAdColonyAds calls neither configure the SDK again
    /// nor re-register its callbacks.
    /// </summary>
    private bool m_checkAdColonyInit = false;

    private string m_adColonyAppId     = string.Empty;
    private string m_zoneId            = string.Empty;
    private string m_appVerSion        = string.Empty;
    private string m_adColonyAndroidAppId = "YOUR_ADCOLONY_ANDROID_APP_ID";
    private string m_adColonyAndroidZoneId = "YOUR_ADCOLONY_ANDROID_ZONE_ID";
    private string m_adColonyAndroidAppVersion = "1.0";

    private string m_adColonyIosAppId     = "YOUR_ADCOLONY_IOS_APP_ID";
    private string m_adColonyIosZoneId    = "YOUR_ADCOLONY_IOS_ZONE_ID";
    private string m_adColonyIosAppVersion = "1.0";
    #region Callbacks

    public delegate void UpdateRewardAdColonyAds(bool isFinished = true);
    public UpdateRewardAdColonyAds UpdateRewardAdColonyAdsCallBack;
    #endregion Callbacks

    public void InitAdColonyAds()
    {
        // The Android values are copied into the active fields on every call, before either guard
        // below.
        m_adColonyAppId = m_adColonyAndroidAppId;
        m_zoneId = m_adColonyAndroidZoneId;
        m_appVerSion = m_adColonyAndroidAppVersion;

        if (m_adColonyAppId == string.Empty) {
            return;
        }

        if (m_checkAdColonyInit) {
            return;
        }

        AdColony.Configure(m_appVerSion, m_adColonyAppId, m_zoneId);
        AdColony.OnVideoStarted = this.ShowAdColonyStart;
        AdColony.OnVideoFinished = this.ShowAdColonyFinished;
        m_checkAdColonyInit = true;

        if (AppSettings.Instance.IsDebug) {
            Debug.Log("Init AdColonyAds success");
        }
    }

    void ShowAdColonyStart()
    {
        if (AppSettings.Instance.IsDebug) {
            Debug.Log("adcolony start");
        }
    }

    void ShowAdColonyFinished(bool isAdColonyFinished)
    {
        if (AppSettings.Instance.IsDebug && isAdColonyFinished) {
            Debug.Log("adcolony finished");
        } else if (AppSettings.Instance.IsDebug && !isAdColonyFinished) {
            Debug.Log("adcolony not show ads");
        }


        // Forwarded unchanged: true when the SDK reports the video finished, false otherwise, so
        // the listener decides about the reward.
        if (UpdateRewardAdColonyAdsCallBack != null) {
            UpdateRewardAdColonyAdsCallBack(isAdColonyFinished);
        }
    }

    public void ShowAdColonyAds()
    {
        // Until InitAdColonyAds has run the app id is still empty, so this returns without showing
        // anything.
        if (m_adColonyAppId == string.Empty) {
            return;
        }

        if (AdColony.IsV4VCAvailable(m_zoneId)) {
            AdColony.ShowV4VC(false, m_zoneId);
        } else if (AppSettings.Instance.IsDebug) {
            Debug.Log("AdColony.IsV4VCAvailable (m_ZoneId) not Available");
        }
    }

    public bool AdColonyIsV4VCAvailable()
    {
        bool retVal = false;

        if (m_adColonyAppId == string.Empty) {
            retVal = false;
        } else if (AdColony.IsV4VCAvailable(m_zoneId)) {
            retVal = true;
        } else {
            retVal = false;
        }

        return retVal;
    }
}
