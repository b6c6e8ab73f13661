/*
 * Drives the lobby's bottom menu: localized button labels, one panel opened per button, and new
 * badges. Each panel is created with CheckPopupCallBack, which can overwrite
 * m_isCheckCreateContents from the panel's "check_return" value. SetNewIcon shows the message
 * badge when gift or message counts are positive and the fish book badge when its list is
 * non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBottomController : ViewSegmentController
{
    public UILabel m_uiMessageButton;
    public UILabel m_uiFriendButton;
    public UILabel m_uiInventoryButton;
    public UILabel m_uiTresureBoxButton;
    public UILabel m_uiFishDocumentButton;

    public GameObject m_messageNewIcon;
    public GameObject m_fishBookNewIcon;

    private bool m_isCheckIntentReturn = false;
    /// <summary>
    /// Public flag written from a closed panel's "check_return" result.
    /// </summary>
    public bool m_isCheckCreateContents = true;


    void Start()
    {
        m_uiMessageButton.text = TableManager.Instance.GetString("lobby_menu_under_message");
        m_uiFriendButton.text = TableManager.Instance.GetString("lobby_menu_under_friend");
        m_uiInventoryButton.text = TableManager.Instance.GetString("lobby_menu_under_bag");
        m_uiTresureBoxButton.text = TableManager.Instance.GetString("lobby_menu_under_tresurebox");
        m_uiFishDocumentButton.text = TableManager.Instance.GetString("lobby_menu_under_fishdoc");
    }

    /// <summary>
    /// A null dictionary or a missing "check_return" key leaves the flag unchanged.
    /// </summary>
    void CheckPopupCallBack(Dictionary<string, object> dic)
    {
        if (dic != null)
        {
            if (dic.ContainsKey("check_return"))
            {
                m_isCheckCreateContents = (bool)dic["check_return"];
            }
        }
    }

    public void OnMassageClick()
    {
        ViewControllerManager.Instance.CreateViewController("Panel(UIMessage)", null, CheckPopupCallBack);
    }

    public void OnFriendClick()
    {
        ViewControllerManager.Instance.CreateViewController("Panel(UIFriend)", null, CheckPopupCallBack);
    }

    public void OnInventoryClick()
    {
        ViewControllerManager.Instance.CreateViewController("Panel(UIMyBag)", null, CheckPopupCallBack);
    }

    public void OnTresureBoxClick()
    {
        ViewControllerManager.Instance.CreateViewController("Panel(UITreasureBox)", null, CheckPopupCallBack);
    }

    public void OnFishDocumentClick()
    {
        ViewControllerManager.Instance.CreateViewController("Panel(UIFishBook)", null, CheckPopupCallBack);
    }

    public void SetNewIcon()
    {
        long giftIcon = AppController.Instance.GiftCount;
        long messageIcon = AppController.Instance.MessageCount;

        // Either count is enough: 0 gifts and 2 messages still shows the badge.
        if (giftIcon > 0 || messageIcon > 0)
        {
            m_messageNewIcon.SetActive(true);
        }
        else
        {
            m_messageNewIcon.SetActive(false);
        }

        // Any entry in FishBookList shows the fish book badge; an empty list hides it.
        List<long> fishBookIcon = AppController.Instance.FishBookList;
        if (fishBookIcon.Count > 0)
        {
            m_fishBookNewIcon.SetActive(true);
        }
        else
        {
            m_fishBookNewIcon.SetActive(false);
        }
    }
}
