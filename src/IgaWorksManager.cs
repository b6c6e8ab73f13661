/*
 * Drives the IgaWorks SDK on mobile: session tracking across pause and quit, Adbrix tutorial and
 * purchase events, LiveOps popups, local push notifications, coupons and promotion ads. Awake must
 * run first. It enables the manager, starts the plugin, cancels both scheduled pushes and restores
 * the saved water-tank push time from PlayerPrefs. The server supplies that time through
 * SetClientWaterTankPushTime, and ScheduleWaterPush later turns the remaining seconds into a local
 * push.
 */
using System;
using UnityEngine;
using IgaworksUnityAOS;

public sealed class IgaWorksManager : SingletonMonoBehaviour<IgaWorksManager>
{
    private const string SAVE_WATERTANK_PUSH_TIME = "water_tank_client_push_time";
    /// <summary>
    /// Two fixed ids let Awake cancel the water-tank push and the auto-charge push separately.
    /// </summary>
    private int m_waterTankPushId = 1000;

    private DateTime m_waterTankPushTime = new DateTime();

    public delegate void SendCouponSucceed(string msg);
    public SendCouponSucceed m_sendCouponSucceed;

    public delegate void SendCouponFail(string msg);
    public SendCouponFail m_sendCouponFail;
    private int m_autoChargeTimePushId = 2000;

    public bool m_isUse = false;

    /// <summary>
    /// Returns false when not running on mobile, and false until Awake sets m_isUse.
    /// </summary>
    bool IsUse()
    {
        if (!Util.CheckMobileRunTime()) {
            return false;
        }

        if (!m_isUse) {
            return false;
        }

        return true;
    }

    void Awake()
    {
        // 초기값 설정
        m_isUse = true;

        if (!IsUse()) {
            return;
        }

        IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityPluginAOS.Common.startApplication();
        // cancel client push event
        IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(m_waterTankPushId);    // 물통이 다차면 보내지는 PUSH
        IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent(m_autoChargeTimePushId);    // 자동충전기가 끝날 때 보내지는 PUSH

        string nextPushTime = PlayerPrefs.GetString(SAVE_WATERTANK_PUSH_TIME, string.Empty);
        DateTime getNextPushTime;
        if (string.IsNullOrEmpty(nextPushTime) == false) {
            // The value is saved with DateTime.ToString and read back with TryParse. An
            // unparseable value leaves the default DateTime, which makes the remaining time zero.
            if (DateTime.TryParse(nextPushTime, out getNextPushTime)) {
                m_waterTankPushTime = getNextPushTime;
            }
        }
    }

    void Start()
    {
        if (!IsUse()) {
            return;
        }

        IgaworksUnityPluginAOS.Common.startSession();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!IsUse()) {
            return;
        }

        // Pausing ends the session; resuming starts a new session and resumes LiveOps.
        if (pauseStatus) {
            IgaworksUnityPluginAOS.Common.endSession();
        } else {
            IgaworksUnityPluginAOS.Common.startSession();
            IgaworksUnityPluginAOS.LiveOps.resume();
        }
    }

    public void OnApplicationQuit()
    {
        if (!IsUse()) {
            return;
        }

        IgaworksUnityPluginAOS.Common.endSession();
    }


    /// <summary>
    /// 물통 푸시 시간을 서버로부터 받음
    /// </summary>
    public void SetClientWaterTankPushTime(long pushNextTime)
    {
        // The push time only ever moves later. If the saved time is 10 minutes away and the server
        // sends 300 seconds, the new time is earlier, so it is ignored and nothing is saved.
        DateTime nextPushTime = DateTime.Now.Add(TimeSpan.FromSeconds(pushNextTime));
        if (nextPushTime > m_waterTankPushTime) {
            m_waterTankPushTime = nextPushTime;
            PlayerPrefs.SetString(SAVE_WATERTANK_PUSH_TIME, nextPushTime.ToString());
            PlayerPrefs.Save();
        }
    }

    private long GetClientWaterTankPushTime()
    {
        TimeSpan timeSpan = m_waterTankPushTime - DateTime.Now;
        // A push time already in the past gives a negative remainder, which is clamped to 0.
        long retVal = (long)timeSpan.TotalSeconds;
        if (retVal <= 0) {
            retVal = 0;
        }

        return retVal;
    }

    public void ScheduleWaterPush()
    {
        long clientWaterPushTime = GetClientWaterTankPushTime();
        // A push needs more than 10 seconds left: a time 90 seconds away schedules a push after 90
        // seconds, and 10 seconds or less schedules none.
        if (10 < clientWaterPushTime && SingletonMonoBehaviour<ConfigManager>.Instance.EnablePushAlram) {
            Debug.Log("client_water_push_time:" + clientWaterPushTime);
            var pushMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("push_text_01");
            IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(clientWaterPushTime, pushMessage, m_waterTankPushId, false);
        }
    }

    public void ScheduleAutoChargePush(long pushRemainTime)
    {
        // A push is scheduled only for a positive remaining time and only when push alarms are
        // enabled.
        if (pushRemainTime > 0 && SingletonMonoBehaviour<ConfigManager>.Instance.EnablePushAlram) {
            Debug.Log("client_auto_charge_push_time:" + pushRemainTime);
            var pushMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("push_text_02");
            IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(pushRemainTime, pushMessage, m_autoChargeTimePushId, false);
        }
    }

    public void SetUserId(string userId)
    {
        if (!IsUse()) {
            return;
        }

        // The id is URL-escaped before it reaches the SDK, and then LiveOps is initialized for
        // that user.
        IgaworksUnityPluginAOS.Common.setUserId(WWW.EscapeURL(userId));
        IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
        IgaworksUnityPluginAOS.LiveOps.initialize();
        IgaworksUnityPluginAOS.LiveOps.setNotificationIconStyle("icon_large", "", "00000000");
    }

    public void ShowNoticePopup(string spaceKey = "notice_event")
    {
        if (!IsUse()) {
            return;
        }

        IgaworksUnityPluginAOS.LiveOps.showPopUp(spaceKey);
    }

    public void SetIgaworksPush(bool enablePushService = true)
    {
        if (!IsUse()) {
            return;
        }

        IgaworksUnityPluginAOS.LiveOps.enableService(enablePushService);
    }

    public void CheckCoupon(string couponText = "")
    {
        if (!IsUse()) {
            return;
        }

        // The handlers are set before the dialog opens, so its result reaches m_sendCouponSucceed
        // or m_sendCouponFail.
        IgaworksUnityPluginAOS.OnSendCouponSucceed = IgaworksSendCouponSucceed;
        IgaworksUnityPluginAOS.OnSendCouponFailed = IgaworksSendCouponFail;
        IgaworksUnityPluginAOS.Coupon.showCouponDialog(true);
    }

    private void IgaworksSendCouponSucceed(string msg, int itemKey, string itemName, long quantity)
    {
        // Only the message is forwarded; the item key, name and quantity are dropped.
        if (m_sendCouponSucceed != null) {
            m_sendCouponSucceed(msg);
        }
    }

    private void IgaworksSendCouponFail(string msg)
    {
        if (m_sendCouponFail != null) {
            m_sendCouponFail(msg);
        }
    }

    public void SendFirstTimeExperience(string name)
    {
        if (!IsUse()) {
            return;
        }

        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(name);
    }

    public void Buy(string name)
    {
        if (!IsUse()) {
            return;
        }

        IgaworksUnityPluginAOS.Adbrix.buy(name);
    }

    public void ShowPromotionPopup(string spaceKey = "more_games")
    {
        if (!IsUse()) {
            return;
        }

        IgaworksUnityPluginAOS.Promotion.showAD(spaceKey);
    }
}
