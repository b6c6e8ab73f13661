/*
 * Runs a two-tab mailbox view for gifts and friend requests. CreateContents updates the new-item
 * badges from the counts held by AppController, then opens the tab named by m_messageStates, and
 * opening a tab asks the server for that tab's list. Each list callback copies the server entries
 * into m_giftDic or m_messageDic and rebuilds the grid rows from a prefab. Each row gets a data
 * component, and the row's buttons read it back through UIButton.current. Successful claim,
 * claim-all, accept and refuse replies all end in SetMessageToggleStates, which loads the active
 * tab again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Mailbox screen with two tabs: received gifts and incoming friend requests. Each tab loads its
/// list from the server when it is opened, and rebuilds its rows from the server list on each refresh.
/// </summary>
public class UIMessageController : ViewController
{
    /// <summary>
    /// Holds the data component of the row whose Get button was pressed last. OnGetGiftClick
    /// overwrites it on every click. GiftReceiveCallBack reads the item name and count from it, and
    /// ResetGiftBox looks for a row with the same m_giftIdx.
    /// </summary>
    [SerializeField] UIMessageGiftData m_uiMessageGiftData;
    /// <summary>
    /// Holds the data component of the row whose Ok or Refuse button was pressed last. The two
    /// click handlers overwrite it, and ResetRequestBox looks for a row with the same m_messageIdx.
    /// </summary>
    [SerializeField] UIMessageRequestData m_uiMessageRequestData;

    /// <summary>
    /// SetMessageToggleStates uses this value to decide which tab to open. It has a branch for
    /// giftbox and for requestbox only, so a value of max opens nothing.
    /// </summary>
    public enum MessageStates
    {
        giftbox = 0,
        requestbox,
        max,
    };

    /// <summary>
    /// The tab handlers and SetGiftBox/SetMessageBox update this field. It is public, so it can be
    /// set before CreateContents runs to choose which tab opens first.
    /// </summary>
    public MessageStates m_messageStates;

    public UILabel m_uiTitle;
    public UILabel m_uiTap1Name;
    public UILabel m_uiTap2Name;
    public UILabel m_uiAllGet;

    public UIPanel m_giftBoxPanel;
    public UIGrid m_giftBoxGrid;
    public GameObject m_giftBoxPrefab;
    public UIButton m_uiAllGetButton;

    public UIPanel m_requestBoxPanel;
    public UIGrid m_requestBoxGrid;
    public GameObject m_messageFriendRequestPrefab;

    /// <summary>
    /// SetMessageToggleStates uses index 0 for the gift tab and index 1 for the request tab, so
    /// this list needs at least two entries.
    /// </summary>
    public List<UIToggle> m_uiRootToggle = new List<UIToggle>();
    public List<GameObject> m_uiRootToggleView = new List<GameObject>();
    /// <summary>
    /// SetNewIcon switches these badge objects on or off from the gift count and the message count
    /// held by AppController.
    /// </summary>
    public GameObject m_newGift;
    public GameObject m_newMessage;

    /// <summary>
    /// These flags decide whether a tab click sends a request. A click fetches only when its own
    /// flag is true, and it then clears its own flag and sets the other one. So switching tabs
    /// fetches each time, while a second click on the tab already open sends nothing.
    /// </summary>
    bool m_isCheckGiftBoxButton = false;
    bool m_isCheckRequestBoxButton = false;

    /// <summary>
    /// These lists point to the rows built by SetGiftBox and SetMessageBox. The list callbacks
    /// empty them before each rebuild. The old row objects are destroyed separately, through
    /// DestroyChildAll.
    /// </summary>
    List<GameObject> m_giftBoxGameObjectList = new List<GameObject>();
    List<GameObject> m_requestBoxGameObjectList = new List<GameObject>();

    /// <summary>
    /// These lists hold the entries of the last successful list reply. The row builders read their
    /// fields from them by key.
    /// </summary>
    List<IDictionary> m_giftDic = new List<IDictionary>();
    List<IDictionary> m_messageDic = new List<IDictionary>();

    /// <summary>
    /// DestroyContents returns this value to the caller under "check_return". This class never
    /// assigns it after the false initializer.
    /// </summary>
    bool m_isCheckIntentReturn = false;

    /// <summary>
    /// Only the first build of each grid in this controller's lifetime resets its scroll view.
    /// Later rebuilds leave the scroll position where it was.
    /// </summary>
    bool m_isCheckGiftBoxResetPosition = true;
    bool m_isCheckRequestBoxResetPosition = true;

    /// <summary>
    /// When this is false, the next CreateContents sets it back to true and skips the refresh. It
    /// becomes false when the bag-extend prompt is cancelled, or through CheckPopupCallBack when
    /// the bag view returns "check_return" false.
    /// </summary>
    bool m_isCheckCreateContents = true;

   /// <summary>
   /// Fills the title and tab labels with localized strings. The claim-all button starts disabled,
   /// and GiftsCallBack enables it once the list has at least one gift.
   /// </summary>
   void Start()
   {
        this.m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_under_message");
        this.m_uiAllGet.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_01");
        this.m_uiTap1Name.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_post_01");
        this.m_uiTap2Name.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_susin_01");

        this.m_uiAllGetButton.SetState(UIButtonColor.State.Disabled, true);
        this.m_uiAllGetButton.isEnabled = false;
    }

    /// <summary>
    /// Receives the dictionary returned by the bag view opened in GoBagSizeExtend. A null
    /// dictionary or a missing key leaves the flag as it is. The value under "check_return" must be
    /// a boxed bool, or the cast throws.
    /// </summary>
    private void CheckPopupCallBack(Dictionary<string, object> dic)
    {
        if (dic != null)
        {
            if (dic.ContainsKey("check_return") == true)
            {
                this.m_isCheckCreateContents = (bool)dic["check_return"];
            }
        }
    }

    /// <summary>
    /// Skips exactly one refresh after a cancelled or vetoed bag prompt, and re-arms the flag so
    /// the refresh after that runs normally.
    /// </summary>
    public override void CreateContents()
    {
        if (this.m_isCheckCreateContents == false)
        {
            this.m_isCheckCreateContents = true;
            return;
        }

        this.SetNewIcon();
        this.SetMessageToggleStates();
    }

    /// <summary>
    /// Hands the caller a return dictionary with the same "check_return" key that
    /// CheckPopupCallBack reads.
    /// </summary>
    public override void DestroyContents()
    {
        this.IntentReturn = new Dictionary<string, object>
        {
            {"check_return", m_isCheckIntentReturn},
        };
    }

    /// <summary>
    /// A badge shows only when its count is above zero. A count of zero or below hides it.
    /// </summary>
    void SetNewIcon()
    {
        long giftCount = SingletonMonoBehaviour<AppController>.Instance.GiftCount;
        long messageCount = SingletonMonoBehaviour<AppController>.Instance.MessageCount;

        if (giftCount > 0)
        {
            this.m_newGift.SetActive(true);
        }
        else
        {
            this.m_newGift.SetActive(false);
        }

        if (messageCount > 0)
        {
            this.m_newMessage.SetActive(true);
        }
        else
        {
            this.m_newMessage.SetActive(false);
        }
    }

    /// <summary>
    /// Sets both tab flags before calling the click handler, so the handler always sends a request.
    /// This is how every successful action reloads the tab currently in view.
    /// </summary>
    void SetMessageToggleStates()
    {
        if (this.m_messageStates == MessageStates.giftbox)
        {
            this.m_uiRootToggle[0].value = true;
            this.m_isCheckGiftBoxButton = true;
            this.m_isCheckRequestBoxButton = false;
            OnGiftBoxClick();
        }
        else if (this.m_messageStates == MessageStates.requestbox)
        {
            this.m_uiRootToggle[1].value = true;
            this.m_isCheckGiftBoxButton = false;
            this.m_isCheckRequestBoxButton = true;
            OnMessageBoxClick();
        }
    }

    /// <summary>
    /// Keeps m_messageStates on giftbox even when no request is sent.
    /// </summary>
    public void OnGiftBoxClick()
    {
        this.m_messageStates = MessageStates.giftbox;

        if (this.m_isCheckGiftBoxButton == false)
        {
            this.m_isCheckRequestBoxButton = true;
            return;
        }
        this.m_isCheckGiftBoxButton = false;
        this.m_isCheckRequestBoxButton = true;


        // Every request in this class sends the player index and admit code taken from
        // AppController.
        long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
        string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

        Brateto.Network.Packet.Gifts(uidx, admitCode, GiftsCallBack);
    }

    /// <summary>
    /// Handles the gift list reply. Result code 1000 means success, and anything else goes to
    /// DefaultErrorHandler. The "code" value must be boxed as long, or the cast throws. Example: a
    /// reply with three gifts sets GiftCount to 3, shows the badge, enables claim-all, copies three
    /// entries and builds three rows.
    /// </summary>
    private void GiftsCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            IList giftList = (IList)json["gifts"];
            SingletonMonoBehaviour<AppController>.Instance.GiftCount = giftList.Count;
            SetNewIcon();
            // Emptying the row list here makes SetGiftBox take its rebuild path rather than its
            // single-row removal path.
            this.m_giftDic.Clear();
            this.m_giftBoxGameObjectList.Clear();

            if (giftList.Count > 0)
            {
                this.m_uiAllGetButton.SetState(UIButtonColor.State.Normal, true);
                this.m_uiAllGetButton.isEnabled = true;

                for (int i = 0; i < giftList.Count; i++)
                {
                    IDictionary dic = (IDictionary)giftList[i];
                    this.m_giftDic.Add(dic);
                }
            }
            else
            {
                this.m_giftBoxGameObjectList.Clear();

                this.m_uiAllGetButton.SetState(UIButtonColor.State.Disabled, true);
                this.m_uiAllGetButton.isEnabled = false;
            }

            SetGiftBox();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// GiftsCallBack drops the row references first, so the rows are rebuilt from the server list.
    /// While rows are still listed, this only removes the most recently claimed gift.
    /// </summary>
    void SetGiftBox()
    {
        // Sets the tab state again here, because this method also runs from reply callbacks.
        this.m_messageStates = MessageStates.giftbox;

        if (this.m_giftBoxGameObjectList.Count > 0)
        {
            ResetGiftBox();
            return;
        }
        this.m_giftBoxGameObjectList.Clear();

        // Removes the previous rows from the grid. After the row list is emptied, this is the only
        // thing that deletes them.
        Util.DestroyChildAll(this.m_giftBoxGrid.transform);

        for (int i = 0; i < this.m_giftDic.Count; i++)
        {
            IDictionary dic = this.m_giftDic[i];
            // Each gift entry must carry all of these keys, with long or string values. A missing
            // key or a different numeric type throws and stops the build at that entry.
            long idx = (long)dic["idx"];
            string senderName = (string)dic["sender_name"];
            string title = (string)dic["title"];
            string itemType = (string)dic["item_type"];
            long itemIdx = (long)dic["item_idx"];
            long itemCount = (long)dic["item_count"];
            long diffTime = (long)dic["diff_time"];

            GameObject gameObject = NGUITools.AddChild(this.m_giftBoxGrid.gameObject, this.m_giftBoxPrefab);

            // Finds each part of the row by child name, so the gift prefab must contain children
            // with exactly these names.
            UILabel uiTitleLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(GiftTitle)");
            UILabel uiNameLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(ItemName)");
            UIButton uiGetButton = Util.GetComponentInChildren<UIButton>(gameObject, "Sprite(GetButton)");
            UILabel uiGetButtonLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(Get)");
            UITexture uiItemTexture = Util.GetComponentInChildren<UITexture>(gameObject, "Texture(Icon)");
            UILabel uiItemCountLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(ItemCount)");
            UILabel uiTimeCountLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(TimeCount)");
            UILabel uiTimeNameLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(TimeName)");

            Texture2D icon = null;
            uiGetButtonLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_02");
            icon = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(itemType, itemIdx);
            uiItemTexture.mainTexture = icon;
            uiItemCountLabel.text = "x  " + Util.GetComma(itemCount);
            uiNameLabel.text = Util.GetItemName(itemType, itemIdx);
            uiTitleLabel.text = SetRewardTitle(title, senderName);

            // Turns the age in seconds into a label. With 90000 s, hour is 25, which is above 24,
            // so the label shows "1" (25 / 24, integer division) with the _06 string. With 7200 s
            // it shows "2" with _07. Exactly 86400 s gives hour 24, which shows "24" with _07.
            // Anything under 3600 s, zero or negative shows "1" with _07.
            long hour = 0;
            string time = string.Empty;
            // Both branches below overwrite this starting value.
            string timeName = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_06");

            if (diffTime > 0)
            {
                hour = diffTime / (60 * 60);
            }

            if (hour > 24)
            {
                time = (hour / 24).ToString();
                timeName = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_06");
            }
            else
            {
                if(hour > 0)
                {
                    time = hour.ToString();
                }
                else
                {
                    time = "1";
                }
                
                timeName = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_07");
            }

            uiTimeCountLabel.text = time;
            uiTimeNameLabel.text = timeName;

            // Every row's Get button goes to the same handler, and that handler tells rows apart
            // through UIButton.current and the data component added below.
            EventDelegate.Add(uiGetButton.onClick, OnGetGiftClick);

            // Stores the gift index and item details on the row. OnGetGiftClick and
            // GiftReceiveCallBack read them back later.
            gameObject.AddComponent<UIMessageGiftData>();
            UIMessageGiftData uiMessageGiftData = gameObject.GetComponent<UIMessageGiftData>();
            uiMessageGiftData.m_giftIdx = idx;
            uiMessageGiftData.m_itemName = Util.GetItemName(itemType, itemIdx);
            uiMessageGiftData.m_itemCount = itemCount;
            uiMessageGiftData.m_itemType = itemType;
            uiMessageGiftData.m_itemIdx = itemIdx;

            // Expects the gift prefab to carry a UIMessageTimeController already, since only
            // GetComponent is used. When its callback fires, MessageTimeCallBack reloads the whole
            // tab.
            UIMessageTimeController uiMessageTimeController = gameObject.GetComponent<UIMessageTimeController>();
            uiMessageTimeController.m_hour = hour;
            uiMessageTimeController.m_diffTime = diffTime;
            uiMessageTimeController.m_isCheckTimeUpdate = true;
            uiMessageTimeController.UpdateMessageTimeCallBack = MessageTimeCallBack;

            this.m_giftBoxGameObjectList.Add(gameObject);
        }

        // Lays out the new rows in the grid before the one-time scroll reset reads their
        // positions.
        this.m_giftBoxGrid.Reposition();

        if(this.m_isCheckGiftBoxResetPosition == true)
        {
            this.m_isCheckGiftBoxResetPosition = false;
            this.m_giftBoxPanel.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// Only the member names matter here. SetRewardTitle compares them as strings with the first
    /// '|' token of the title, and the numeric values are not used in this class.
    /// </summary>
    enum GiftStates
    {
        coupon_reward = 1,
        normal_treasure_chest_reward,
        luxury_treasure_chest_reward,
        vip_level_up_reward,
        level_up_reward,
        friend_gift,
        facebook_invitation,
        boss_fish_reward,
        vip_rotation_reward,
        fish_book_reward,
        contest_rank_reward,
        tutorial_finish_reward,
        operator_gift,
        in_app_package_item,
        level_complete_event,
        time_event,
        share_sns_reward,
        attendance_reward,
        max,
    };

    /// <summary>
    /// Builds a localized gift title from a "key" or "key|argument" string. A known key is itself
    /// the string id to look up. An unknown key keeps the default from
    /// "lobby_menu_map_enttance_02". Example: "fish_book_reward|12" looks up fish book 12 and
    /// formats its localized name into the title.
    /// </summary>
    string SetRewardTitle(string title, string senderName = "")
    {
        string strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_map_enttance_02");

        try
        {
            // A null title, a missing second token for the fish book or contest keys, and a
            // non-numeric argument all throw. The catch block below handles them, and the default
            // title is returned.
            string[] token = title.Split('|');
            title = token[0];

            if (title == GiftStates.coupon_reward.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.normal_treasure_chest_reward.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.luxury_treasure_chest_reward.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.vip_level_up_reward.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.level_up_reward.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.facebook_invitation.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.boss_fish_reward.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.tutorial_finish_reward.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.friend_gift.ToString())
            {
                // A friend gift passes the sender's name to the string as a format argument.
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title, senderName);
            }
            else if (title == GiftStates.operator_gift.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.in_app_package_item.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.level_complete_event.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.time_event.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.share_sns_reward.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.attendance_reward.ToString())
            {
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title);
            }
            else if (title == GiftStates.vip_rotation_reward.ToString())
            {
                // This title uses the player's current VipLevel from AppController, not a value
                // carried in the title.
                long vipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
                strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title, vipLevel);
            }
            else if (title == GiftStates.fish_book_reward.ToString())
            {
                // If the fish book id matches no table entry, the default title stays.
                if (!string.IsNullOrEmpty(token[1]))
                {
                    long pelicaIdx = Convert.ToInt64(token[1]);
                    TBFishBook fishBook = SingletonMonoBehaviour<TableManager>.Instance.GetFishBook(pelicaIdx);

                    if (fishBook != null)
                    {
                        strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title, SingletonMonoBehaviour<TableManager>.Instance.GetString(fishBook.NameCode));
                    }
                }
            }
            else if (title == GiftStates.contest_rank_reward.ToString())
            {
                // If the contest group id matches no table entry, the default title stays.
                if (!string.IsNullOrEmpty(token[1]))
                {
                    long contestGroupIdx = Convert.ToInt64(token[1]);
                    TBContestGroup contestGroup = SingletonMonoBehaviour<TableManager>.Instance.GetContestGroup(contestGroupIdx);

                    if (contestGroup != null)
                    {
                        strTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString(title, SingletonMonoBehaviour<TableManager>.Instance.GetString(contestGroup.NameCode));
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Logs the error and returns whatever strTitle holds at that point, so one malformed
            // title does not stop the rest of the gift list from being built.
            Debug.LogError("Split Exception :" + e.ToString());
        }
        return strTitle;
    }

    /// <summary>
    /// Removes the first row whose gift index matches the last clicked gift, and does nothing when
    /// no gift was clicked. DestroyImmediate removes the object at once, so the Reposition that
    /// follows no longer lays it out.
    /// </summary>
    void ResetGiftBox()
    {
        if(m_uiMessageGiftData != null)
        {
            long giftIdx = m_uiMessageGiftData.m_giftIdx;

            for (int i = 0; i < m_giftBoxGameObjectList.Count; i++)
            {
                UIMessageGiftData uiMessageGiftData = m_giftBoxGameObjectList[i].GetComponent<UIMessageGiftData>();

                if (uiMessageGiftData != null)
                {
                    if (uiMessageGiftData.m_giftIdx == giftIdx)
                    {
                        GameObject.DestroyImmediate(m_giftBoxGameObjectList[i]);
                        m_giftBoxGameObjectList.RemoveAt(i);
                        this.m_giftBoxGrid.Reposition();
                        break;
                    }
                }              
            }
        }
    }

    /// <summary>
    /// Asks the server to hand over every gift at once, with no argument for which gifts.
    /// </summary>
    public void OnAllGetGiftClick()
    {
        long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
        string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

        Brateto.Network.Packet.GiftReceiveAll(uidx, admitCode, GiftReceiveAllCallBack);
    }

    /// <summary>
    /// Code 2041 opens the bag-extend prompt, and codes other than 1000 go to DefaultErrorHandler.
    /// On success, RecvGiftReceiveAll applies the reply, the cash display is updated, and the gift
    /// list is fetched again.
    /// </summary>
    private void GiftReceiveAllCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("message_get");
            string getMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_05");
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(getMessage, Global.ToastType.toast_default, 1, 0, null);
            SingletonMonoBehaviour<AppController>.Instance.RecvGiftReceiveAll(json);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
            SetMessageToggleStates();
        }
        else if(resultCode == 2041)
        {
            GoBagSizeExtend();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// UIButton.current is the button firing this click. Searching from its parent upward reaches
    /// the row that holds UIMessageGiftData. If no row data is found, no request is sent.
    /// </summary>
    public void OnGetGiftClick()
    {
        Transform tr = UIButton.current.transform;
        UIMessageGiftData uiMessageGiftData = tr.parent.GetComponentInParent<UIMessageGiftData>();
        m_uiMessageGiftData = uiMessageGiftData;

        if (m_uiMessageGiftData != null)
        {
            long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
            string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
            long idx = m_uiMessageGiftData.m_giftIdx;

            // The reply callback reads whichever row was clicked last, because that is what
            // m_uiMessageGiftData holds when the reply arrives.
            Brateto.Network.Packet.GiftReceive(uidx, admitCode, idx, GiftReceiveCallBack);
        }
    }

    /// <summary>
    /// Handles a single claim the same way as claim-all, feeding the reply to RecvGiftReceiveAll as
    /// well. The toast formats the row's item name and its comma-grouped count.
    /// </summary>
    private void GiftReceiveCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            long count = m_uiMessageGiftData.m_itemCount;
            string name = m_uiMessageGiftData.m_itemName;

            string getMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("bomulbox_ui_text_05", name, Util.GetComma(count));
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(getMessage, Global.ToastType.toast_default, 1, 0, null);
            SingletonMonoBehaviour<AppController>.Instance.RecvGiftReceiveAll(json);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
            SetMessageToggleStates();
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("message_get");
        }
        else if (resultCode == 2041)
        {
            GoBagSizeExtend();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Mirrors OnGiftBoxClick for the request tab, using the same pair of flags with their roles
    /// swapped.
    /// </summary>
    public void OnMessageBoxClick()
    {
        this.m_messageStates = MessageStates.requestbox;

        if (this.m_isCheckRequestBoxButton == false)
        {
            this.m_isCheckGiftBoxButton = true;
            return;
        }
        this.m_isCheckGiftBoxButton = true;
        this.m_isCheckRequestBoxButton = false;

        long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
        string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

        Brateto.Network.Packet.Messages(uidx, admitCode, MessagesCallBack);
    }

    /// <summary>
    /// Sets MessageCount to the full number of messages in the reply, so the badge counts every
    /// message type, not only friend requests.
    /// </summary>
    private void MessagesCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            IList messageList = (IList)json["messages"];
            SingletonMonoBehaviour<AppController>.Instance.MessageCount = messageList.Count;
            SetNewIcon();
            this.m_messageDic.Clear();
            this.m_requestBoxGameObjectList.Clear();

            if (messageList.Count > 0)
            {
                for (int i = 0; i < messageList.Count; i++)
                {
                    IDictionary dic = (IDictionary)messageList[i];
                    this.m_messageDic.Add(dic);
                }
            }
            else
            {
                this.m_requestBoxGameObjectList.Clear();
            }

            SetMessageBox();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Like SetGiftBox: MessagesCallBack drops the row references first, so the list is rebuilt.
    /// Only messages titled "FRIEND_REQUEST" get rows. Other messages still count toward the
    /// badge.
    /// </summary>
    void SetMessageBox()
    {
        this.m_messageStates = MessageStates.requestbox;

        if (this.m_requestBoxGameObjectList.Count > 0)
        {
            ResetRequestBox();
            return;
        }
        this.m_requestBoxGameObjectList.Clear();

        Util.DestroyChildAll(this.m_requestBoxGrid.transform);

        for (int i = 0; i < this.m_messageDic.Count; i++)
        {

            IDictionary dic = this.m_messageDic[i];
            // Every key is read for every message before the title filter, so messages that get no
            // row must still carry all of these keys with these value types.
            long messageIdx = (long)dic["message_idx"];
            long senderIdx = (long)dic["sender_idx"];
            string senderName = (string)dic["sender_name"];
            string senderImg = (string)dic["sender_img"];
            string title = (string)dic["title"];
            string message = (string)dic["message"];
            string read = (string)dic["read"];
            long diffTime = (long)dic["diff_time"];

            // This is an exact, case-sensitive comparison, so any other title produces no row.
            if (title == "FRIEND_REQUEST")
            {
                GameObject gameObject = NGUITools.AddChild(this.m_requestBoxGrid.gameObject, this.m_messageFriendRequestPrefab);

                UILabel uiNameMessageLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(NameMessage)");
                UILabel uiMessageLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(Message)");
                UILabel uiTimeCountLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(TimeCount)");
                UILabel uiTimeNameLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(TimeName)");
                UIButton uiOkButton = Util.GetComponentInChildren<UIButton>(gameObject, "Sprite(OkButton)");
                UILabel uiOkLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(Ok)");
                UIButton uiRefuseButton = Util.GetComponentInChildren<UIButton>(gameObject, "Sprite(RefuseButton)");
                UILabel uiRefuseLabel = Util.GetComponentInChildren<UILabel>(gameObject, "Label(Refuse)");

                // In NGUI markup, [ffff00] turns the sender's name yellow and [-] ends that
                // colour.
                uiNameMessageLabel.text = "[ffff00]" + senderName + "[-]  " + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_susin_04");
                uiMessageLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_susin_05");

                uiOkLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_susin_06");
                uiRefuseLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_susin_07");

                long hour = 0;
                string time = string.Empty;
                string timeName = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_06");

                // Uses the same age rules as the gift rows: whole hours, days above 24 hours, and
                // "1" for anything under an hour.
                if (diffTime > 0)
                {
                    hour = diffTime / (60 * 60);
                }

                if (hour > 24)
                {
                    time = (hour / 24).ToString();
                    timeName = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_06");
                }
                else
                {
                    if (hour > 0)
                    {
                        time = hour.ToString();
                    }
                    else
                    {
                        time = "1";
                    }

                    timeName = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_07");
                }

                uiTimeCountLabel.text = time;
                uiTimeNameLabel.text = timeName;

                // The Ok and Refuse buttons each find their row through UIButton.current, the same
                // way the gift Get button does.
                EventDelegate.Add(uiOkButton.onClick, OnFriendOkClick);
                EventDelegate.Add(uiRefuseButton.onClick, OnFriendRefuseClick);

                // Copies every field of the message onto the row. The accept and refuse requests
                // use only m_senderIdx and m_messageIdx.
                gameObject.AddComponent<UIMessageRequestData>();
                UIMessageRequestData uiMessageRequestData = gameObject.GetComponent<UIMessageRequestData>();
                uiMessageRequestData.m_messageIdx = messageIdx;
                uiMessageRequestData.m_senderIdx = senderIdx;
                uiMessageRequestData.m_senderName = senderName;
                uiMessageRequestData.m_senderImg = senderImg;
                uiMessageRequestData.m_title = title;
                uiMessageRequestData.m_message = message;
                uiMessageRequestData.m_read = read;
                uiMessageRequestData.m_diffTime = diffTime;

                UIMessageTimeController uiMessageTimeController = gameObject.GetComponent<UIMessageTimeController>();
                uiMessageTimeController.m_hour = hour;
                uiMessageTimeController.m_diffTime = diffTime;
                uiMessageTimeController.m_isCheckTimeUpdate = true;
                uiMessageTimeController.UpdateMessageTimeCallBack = MessageTimeCallBack;

                this.m_requestBoxGameObjectList.Add(gameObject);
            }
        }

        // Lays out the request rows, and resets the scroll position only on the first build of
        // this grid.
        this.m_requestBoxGrid.Reposition();

        if (this.m_isCheckRequestBoxResetPosition == true)
        {
            this.m_isCheckRequestBoxResetPosition = false;
            this.m_requestBoxPanel.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// Removes the first row whose message index matches the last clicked request, and does nothing
    /// when no request was clicked.
    /// </summary>
    void ResetRequestBox()
    {
        if (this.m_uiMessageRequestData != null)
        {
            long messageIdx = this.m_uiMessageRequestData.m_messageIdx;

            for (int i = 0; i < this.m_requestBoxGameObjectList.Count; i++)
            {
                UIMessageRequestData uiMessageRequestData = this.m_requestBoxGameObjectList[i].GetComponent<UIMessageRequestData>();

                if (uiMessageRequestData != null)
                {
                    if (uiMessageRequestData.m_messageIdx == messageIdx)
                    {
                        GameObject.DestroyImmediate(m_requestBoxGameObjectList[i]);
                        m_requestBoxGameObjectList.RemoveAt(i);
                        this.m_requestBoxGrid.Reposition();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends both the sender index and the message index, so the server can identify both the
    /// friend to add and the request to resolve.
    /// </summary>
    public void OnFriendOkClick()
    {
        Transform tr = UIButton.current.transform;
        UIMessageRequestData uiMessageRequestData = tr.parent.GetComponentInParent<UIMessageRequestData>();
        this.m_uiMessageRequestData = uiMessageRequestData;

        if (this.m_uiMessageRequestData != null)
        {
            long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
            string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
            long senderIdx = this.m_uiMessageRequestData.m_senderIdx;
            long messageIdx = this.m_uiMessageRequestData.m_messageIdx;

            Brateto.Network.Packet.FriendAllow(uidx, admitCode, senderIdx, messageIdx, FriendAllowCallBack);
        }
    }

    /// <summary>
    /// Shows a toast and reloads the tab on success. This handler has no 2041 branch, so every
    /// failure goes to DefaultErrorHandler.
    /// </summary>
    private void FriendAllowCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            string getMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_pop_01");
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(getMessage, Global.ToastType.toast_default, 1, 0, null);
            SetMessageToggleStates();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    public void OnFriendRefuseClick()
    {
        Transform tr = UIButton.current.transform;
        UIMessageRequestData uiMessageRequestData = tr.parent.GetComponentInParent<UIMessageRequestData>();
        this.m_uiMessageRequestData = uiMessageRequestData;

        if (this.m_uiMessageRequestData != null)
        {
            long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
            string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
            long senderIdx = this.m_uiMessageRequestData.m_senderIdx;
            long messageIdx = this.m_uiMessageRequestData.m_messageIdx;

            Brateto.Network.Packet.FriendDeny(uidx, admitCode, senderIdx, messageIdx, FriendDenyCallBack);
        }
    }

    /// <summary>
    /// A successful refusal shows no toast and only reloads the tab.
    /// </summary>
    private void FriendDenyCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            SetMessageToggleStates();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Asks whether to extend the bag. Ok sets IsCheckDontCreateContents and opens "Panel(UIMyBag)"
    /// with "message_check_extend", and the bag's return dictionary comes back through
    /// CheckPopupCallBack. Cancel clears m_isCheckCreateContents, so the next CreateContents skips
    /// its refresh.
    /// </summary>
    void GoBagSizeExtend()
    {
        string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
        string messageOk = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01_popup_06");

        UIMessageBoxController.DelegateOk eventYes = () =>
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;

            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("message_check_extend", true);

            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIMyBag)", dicParam, CheckPopupCallBack);
        };

        UIMessageBoxController.DelegateCancel eventCancel = () =>
        {
            this.m_isCheckCreateContents = false;
        };

        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(message, messageOk, eventYes, eventCancel, Global.MessageBoxType.message_default, 0);
    }

    /// <summary>
    /// Each row's time controller calls this, and it reloads the whole active tab rather than
    /// updating a single row.
    /// </summary>
    private void MessageTimeCallBack()
    {
        SetMessageToggleStates();
    }
}
