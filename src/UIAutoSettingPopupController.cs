/*
 * Edits two automatic play options, repurchase and water tank put, whose state lives in
 * AutoManager. Start loads the VIP level limits and localized texts, and CreateContents paints the
 * button states and the ON/OFF labels. Turning an option on needs a VIP level of at least its
 * limit; otherwise a message box opens and its OK makes the next CreateContents call skip one
 * repaint. The click handlers only change AutoManager, so the buttons reflect a change when
 * CreateContents runs again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAutoSettingPopupController : ViewController
{
    public UILabel m_uiTitle;
    public UILabel m_uiRePurchase;
    public UILabel m_uiWaterTankPut;
    public UILabel m_uiClose;

    public List<UILabel> m_onLabelList;
    public List<UILabel> m_offLabelList;

    public UIButton m_uiRePurchaseOn;
    public UILabel m_uiRePurchaseOnLabel;
    public UIButton m_uiePurchaseOff;
    public UILabel m_uiePurchaseOffLabel;

    public UIButton m_uiWaterTankPutOn;
    public UILabel m_uiWaterTankPutOnLabel;
    public UIButton m_uiWaterTankPutOff;
    public UILabel m_uiWaterTankPutOffLabel;

    public UILabel m_uiAutoInfo01;
    public UILabel m_uiAutoInfo02;


    /// <summary>
    /// Minimum VIP levels for turning each option on, 0 until Start reads them from TableManager.
    /// </summary>
    private long m_rePurchaseVipLevelLimit = 0;
    private long m_waterTankPutVipLevelLimit = 0;

    /// <summary>
    /// Fallback texts, replaced by the localized strings in Start.
    /// </summary>
    private string m_commonSettingOn = "ON";
    private string m_commonSettingOff = "OFF";
    private bool m_isCheckCreateContents = true;

    private void Start()
    {
        m_rePurchaseVipLevelLimit = TableManager.Instance.GetAutoChargeVipLevel();
        m_waterTankPutVipLevelLimit = TableManager.Instance.GetAutoPutVipLevel();

        m_uiTitle.text = TableManager.Instance.GetString("ingame_auto_text_01") + " " + TableManager.Instance.GetString("setting_text_01");
        m_uiRePurchase.text = TableManager.Instance.GetString("ingame_auto_text_02");
        m_uiWaterTankPut.text = TableManager.Instance.GetString("ingame_auto_text_03");
        m_uiClose.text = TableManager.Instance.GetString("ingame_ui_message_03");
        m_uiAutoInfo01.text = TableManager.Instance.GetString("ingame_auto_text_04", m_rePurchaseVipLevelLimit);
        m_uiAutoInfo02.text = TableManager.Instance.GetString("ingame_auto_text_05", m_waterTankPutVipLevelLimit);

        m_commonSettingOn = TableManager.Instance.GetString("common_setting_on");
        m_commonSettingOff = TableManager.Instance.GetString("common_setting_off");
    }

    public override void CreateContents()
    {
        // A false flag skips this one repaint and is reset so later calls paint again.
        if (m_isCheckCreateContents == false)
        {
            m_isCheckCreateContents = true;
            return;
        }

        SetOnOffAutoSettingButton();
        SetOnOffLabel();
    }

    public override void DestroyContents()
    {

    }

    public void SetOnOffAutoSettingButton()
    {
        bool enableRePurchase = AutoManager.Instance.EnableRePurchase;
        bool enableWaterTankPut = AutoManager.Instance.EnableWaterTankPut;

        // Each pair is mutually exclusive: with repurchase on, its On button is disabled and Off
        // enabled, so only the opposite state can be clicked.
        m_uiRePurchaseOn.isEnabled = !enableRePurchase;
        m_uiePurchaseOff.isEnabled = enableRePurchase;

        m_uiWaterTankPutOn.isEnabled = !enableWaterTankPut;
        m_uiWaterTankPutOff.isEnabled = enableWaterTankPut;

        // The label of the active state is yellow and the other gray.
        if (enableRePurchase == true)
        {
            m_uiRePurchaseOnLabel.color = Color.yellow;
            m_uiePurchaseOffLabel.color = Color.gray;
        }
        else
        {
            m_uiRePurchaseOnLabel.color = Color.gray;
            m_uiePurchaseOffLabel.color = Color.yellow;
        }


        if (enableWaterTankPut == true)
        {
            m_uiWaterTankPutOnLabel.color = Color.yellow;
            m_uiWaterTankPutOffLabel.color = Color.gray;
        }
        else
        {
            m_uiWaterTankPutOnLabel.color = Color.gray;
            m_uiWaterTankPutOffLabel.color = Color.yellow;
        }
    }

    private void SetOnOffLabel()
    {
        // The two lists may differ in length, so the loop runs to the longer one and checks each
        // index: with 3 on and 2 off labels, index 2 sets only an on label.
        int onLabelCount = m_onLabelList.Count;
        int offLabelCount = m_offLabelList.Count;
        int maxRange = 0;

        if (onLabelCount >= offLabelCount)
        {
            maxRange = onLabelCount;
        }
        else
        {
            maxRange = offLabelCount;
        }

        for (int i = 0; i < maxRange; ++i)
        {
            if (i < onLabelCount)
            {
                m_onLabelList[i].text = m_commonSettingOn;
            }
            if (i < offLabelCount)
            {
                m_offLabelList[i].text = m_commonSettingOff;
            }
        }
    }

    public void OnRePurchaseOnClick()
    {
        long userVipLevel = AppController.Instance.VipLevel;
        // Limit 5 with user level 4 shows the message; level 5 or higher turns the option on.
        if (m_rePurchaseVipLevelLimit > userVipLevel)
        {
                // OK marks the next CreateContents call to be skipped once.
                UIMessageBoxController.DelegateOk CallBackOk = delegate
                {
                    m_isCheckCreateContents = false;
                };
                string tempMessage = TableManager.Instance.GetString("ingame_ui_ready_05");
                string tempScript = TableManager.Instance.GetString("ingame_auto_text_06");

                ViewControllerManager.Instance.ShowMessageBox(tempMessage, tempScript, CallBackOk);

        }
        else
        {
            AutoManager.Instance.EnableRePurchase = true;
        }
    }

    /// <summary>
    /// Turning an option off needs no VIP check.
    /// </summary>
    public void OnRePurchaseOffClick()
    {
        AutoManager.Instance.EnableRePurchase = false;
    }

    public void OnWaterTankPutOnClick()
    {
        long userVipLevel = AppController.Instance.VipLevel;
        if (m_waterTankPutVipLevelLimit > userVipLevel)
        {
            UIMessageBoxController.DelegateOk CallBackOk = delegate
            {
                m_isCheckCreateContents = false;
            };
            string tempMessage = TableManager.Instance.GetString("ingame_ui_ready_05");
            string tempScript = TableManager.Instance.GetString("ingame_auto_text_06");

            ViewControllerManager.Instance.ShowMessageBox(tempMessage, tempScript, CallBackOk);
        }
        else
        {
            AutoManager.Instance.EnableWaterTankPut = true;
        }
    }

    public void OnWaterTankPutOffClick()
    {
        AutoManager.Instance.EnableWaterTankPut = false;
    }

    public void OnAutoSettingPopupCloseClick()
    {
		ViewControllerManager.Instance.RemoveViewController (this);
    }
}
