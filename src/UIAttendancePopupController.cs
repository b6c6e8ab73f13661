/*
 * Shows a daily attendance reward popup backed by the server. CreateContents requests the
 * attendance state, and EventAttendanceCallBack sorts the roll book entries by login_count and
 * fills one reward slot in m_uiRootAttendance per entry. Only the slot for the day being claimed
 * gets an enabled get button, and only when attendance_flag is zero or less. Clicking that button
 * blocks input, reads the slot's AttendanceData and sends a reward request. Success plays a stamp
 * animation and a toast, and each reward outcome ends in ResetAttendance, which requests the state
 * again and repaints the slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAttendancePopupController : ViewController
{
    public GameObject m_allBlock;
    public UILabel m_uiTitle;
    public UILabel m_uiInfo01;
    public UILabel m_uiClose;
    public List<GameObject> m_uiRootAttendance = new List<GameObject>();
    public List<UIButton> m_uiGetButton = new List<UIButton>(); 
    /// <summary>
    /// Server login_count plus one after EventAttendanceCallBack. Slots with a lower login_count
    /// are stamped and the equal one is the claimable day: a server value of 2 gives 3, so days 1
    /// and 2 are stamped and day 3 can be claimed.
    /// </summary>
    private long m_loginCount = 0;
    /// <summary>
    /// Starts at 1; only a value of 0 or less from the server enables the claim button for the
    /// current day.
    /// </summary>
    private long m_attendanceFlag = 1;
    /// <summary>
    /// Slot data of the last clicked get button; coShowStampEffect reads its login count to pick
    /// the stamp slot and its item for the toast icon.
    /// </summary>
    private AttendanceData m_attendanceData = null;
    /// <summary>
    /// Roll book entries sorted ascending by login_count, so entry j fills m_uiRootAttendance[j].
    /// </summary>
    private List<IDictionary> m_attendanceItemDic = new List<IDictionary>();

    public UILabel m_attendanceSun;
    public UILabel m_attendanceMon;
    public UILabel m_attendanceTue;
    public UILabel m_attendanceWed;
    public UILabel m_attendanceThu;
    public UILabel m_attendanceFri;
    public UILabel m_attendanceSat;

    /// <summary>
    /// When false, the next CreateContents call only re-arms the flag and sends no request;
    /// ResetAttendance sets it true before reloading.
    /// </summary>
    private bool m_isCheckCreateContents = true;

	
    private void Start()
    {
        m_uiTitle.text = TableManager.Instance.GetString("dailyreward_text_02");
        m_uiInfo01.text = TableManager.Instance.GetString("dailyreward_text_05");
        m_uiClose.text = TableManager.Instance.GetString("lobby_profile_03");

        m_attendanceSun.text = "Sun";
        m_attendanceMon.text = "Mon";
        m_attendanceTue.text = "Tue";
        m_attendanceWed.text = "Wed";
        m_attendanceThu.text = "Thu";
        m_attendanceFri.text = "Fri";
        m_attendanceSat.text = "Sat";

        // Every get button starts disabled with its pulse tween stopped until server data arrives.
        SetDefaultGetButton();
    }

    public override void CreateContents()
    {
        // The input blocker is hidden on each (re)load; OnAttendanceGetClick turns it on while a
        // reward request is pending.
        m_allBlock.SetActive(false);

        if(m_isCheckCreateContents == false)
        {
            m_isCheckCreateContents = true;
            return;
        }

        long uid = AppController.Instance.UIdx;
        string sessionid = AppController.Instance.AdmitCode;
        Brateto.Network.Packet.EventAttendance(uid, sessionid, EventAttendanceCallBack);
    }

    public override void DestroyContents()
    {

    }

    private void ResetAttendance()
    {
        m_isCheckCreateContents = true;
        CreateContents();
    }

    public void OnCloseAttendanceClick()
    {
		ViewControllerManager.Instance.RemoveViewController (this);
    }

    public void OnAttendanceGetClick()
    {
        // The clicked button is disabled at once so further clicks cannot send another reward
        // request for the same day.
        UIButton.current.isEnabled = false;
        m_allBlock.SetActive(true);

        TweenScale ts = UIButton.current.gameObject.GetComponent<TweenScale>();
        if (ts != null)
        {
            ResetTweenScale(ts);
        }

        // AttendanceData sits on the slot root above the button; SetAttendanceItem fills it with
        // that slot's day and item.
        AttendanceData at = UIButton.current.GetComponentInParent<AttendanceData>();
        m_attendanceData = at;

        if (m_attendanceData != null)
        {
            // Only a positive day number is sent as the reward's login count.
            if (m_attendanceData.m_attendanceLoginCount > 0)
            {
                long uIdx = AppController.Instance.UIdx;
                string admit = AppController.Instance.AdmitCode;
                long attCount = m_attendanceData.m_attendanceLoginCount;
                Brateto.Network.Packet.EventAttendanceReward(uIdx, admit, attCount, EventAttendanceRewardCallBack);
            }
        }
        else
        {
            // Without slot data the popup reloads its state from the server instead of claiming.
            ResetAttendance();
        }
    }

    void EventAttendanceCallBack(IDictionary json)
    {
        // Code 1000 is the success case; any other code goes to the shared error handler.
        long code = (long)json["code"];
        if (code == 1000L)
        {
            m_loginCount = (long)json["login_count"];
            // Incremented so the value names the day being claimed rather than days already
            // completed.
            ++m_loginCount;

            m_attendanceFlag = (long)json["attendance_flag"];
            IList json_roll_book = (IList)json["roll_book"];

            m_attendanceItemDic.Clear();

            if (json_roll_book.Count > 0)
            {
                for (int i = 0; i < json_roll_book.Count; ++i)
                {
                    IDictionary dict = (IDictionary)json_roll_book[i];
                    m_attendanceItemDic.Add(dict);
                }
                // Sorting makes the slot order independent of the order the server sends entries
                // in.
                m_attendanceItemDic.Sort(sortCallBack);
            }

            // Also runs for an empty roll book, in which case SetAttendanceItem leaves the slots
            // unchanged.
            SetAttendanceItem();
        }
        else
        {
            AppController.Instance.DefaultErrorHandler(json);
        }
    }

    void EventAttendanceRewardCallBack(IDictionary json)
    {
        long code = (long)json["code"];
        if (code == 1000L)
        {
            // The stamp effect reloads the popup when it ends, so the success path does not call
            // ResetAttendance here.
            StartCoroutine(coShowStampEffect());
            AnalyticsManager.Instance.ClickAttandanceEvent(m_loginCount);
        }
        else if (code == 2093L)
        {
            // For code 2093 the message body comes from the string key "server_error_2093"; the OK
            // handler is empty and the reload starts right away without waiting for OK.
            string errorScript = "server_error_" + code;
            string tempMessage = TableManager.Instance.GetString("ingame_ui_ready_05");
            string tempScript = TableManager.Instance.GetString(errorScript);

            UIMessageBoxController.DelegateOk CallBackOk = delegate
            {
                
            };
            ViewControllerManager.Instance.ShowMessageBox(tempMessage, tempScript, CallBackOk);
            ResetAttendance();
        }
        else
        {
            AppController.Instance.DefaultErrorHandler(json);
            ResetAttendance();
        }
    }

    private IEnumerator coShowStampEffect(float waitTime = 0.5f)
    {
        if (m_attendanceData != null)
        {
            // Slot index is the day minus one: day 3 stamps m_uiRootAttendance[2], which relies on
            // slots being ordered by day as SetAttendanceItem fills them.
            int index = (int)m_attendanceData.m_attendanceLoginCount - 1;

            UILabel labelAttendance = Util.GetComponentInChildren<UILabel>(m_uiRootAttendance[index], "Label(Attendance)");
            UISprite spriteStamp = Util.GetComponentInChildren<UISprite>(m_uiRootAttendance[index], "Sprite(Stamp)");

            spriteStamp.gameObject.SetActive(true);
            // The stamp starts at 12x size and bounces down to normal over 0.9 seconds, unaffected
            // by time scale.
            spriteStamp.transform.localScale = new Vector3(12.0f, 12.0f, 0.0f);

            Hashtable ht = new Hashtable();
            ht.Add("scale", new Vector3(1.0f, 1.0f, 1.0f));
            ht.Add("time", 0.9);
            ht.Add("ignoretimescale", true);
            ht.Add("easetype", iTween.EaseType.easeOutBounce);
            iTween.ScaleTo(spriteStamp.gameObject, ht);

            // The attendance label and the reward toast appear after waitTime (0.5 s by default),
            // before the bounce finishes.
            yield return new WaitForSeconds(waitTime);

            labelAttendance.gameObject.SetActive(true);
            TweenAlpha ta = labelAttendance.gameObject.GetComponent<TweenAlpha>();

            if (ta != null)
            {
                ta.ResetToBeginning();
                ta.PlayForward();
            }
            string tempMessage = TableManager.Instance.GetString("common_rewardsend_01");
            Texture2D texture = ResourceManager.Instance.LoadItemIcon(m_attendanceData.m_itemType, m_attendanceData.m_itemIdx);
            ViewControllerManager.Instance.ShowToast(tempMessage, Global.ToastType.reward_item, 1.5f, 0f, texture);


            yield return null;
        }
        else
        {
            // With no slot data the toast is shown without an item icon.
            string tempMessage = TableManager.Instance.GetString("common_rewardsend_01");
            ViewControllerManager.Instance.ShowToast(tempMessage);
            yield return null;
        }
		
        // Both branches reload the state, so the stamped day and button states are repainted from
        // the server.
        ResetAttendance();
    }

    /// <summary>
    /// Orders entries ascending by their login_count values read as long; equal counts compare as
    /// 0.
    /// </summary>
    private int sortCallBack(IDictionary compare1, IDictionary compare2)
    {
        if ((long)compare1["login_count"] > (long)compare2["login_count"])
        {
            return 1;
        }
        else if ((long)compare1["login_count"] < (long)compare2["login_count"])
        {
            return -1;
        }

        return 0;
    }

    private void SetDefaultGetButton()
    {
        if (m_uiGetButton.Count > 0)
        {
            for (int i = 0; i < m_uiGetButton.Count; ++i)
            {
                m_uiGetButton[i].SetState(UIButtonColor.State.Disabled, true);
                m_uiGetButton[i].isEnabled = false;

                TweenScale ts = m_uiGetButton[i].gameObject.GetComponent<TweenScale>();
                if (ts != null)
                {
                    ResetTweenScale(ts);
                }
            }
        }
    }

    /// <summary>
    /// Plays backward and rewinds to the start, then leaves the tween disabled by default or
    /// running again when isTweenScale is true, which makes the claimable button pulse.
    /// </summary>
    private void ResetTweenScale(TweenScale tweenScale, bool isTweenScale = false)
    {
        tweenScale.PlayReverse();
        tweenScale.ResetToBeginning();
        tweenScale.enabled = isTweenScale;
    }

    private void SetAttendanceItem()
    {
        if (m_attendanceItemDic.Count > 0)
        {
            // Loops over the slot count and indexes the entry list by the same j, so the roll book
            // needs at least as many entries as there are slots.
            for (int j = 0; j < m_uiRootAttendance.Count; ++j)
            {
                IDictionary dict = m_attendanceItemDic[j];
                long use_login_count = (long)dict["login_count"];
                string use_item_type = (string)dict["item_type"];
                long use_item_idx = (long)dict["item_idx"];
                long use_item_count = (long)dict["item_count"];

                UILabel labelAttendanceTitle = Util.GetComponentInChildren<UILabel>(m_uiRootAttendance[j], "Label(AttendanceTitle)");
                UITexture textureItemIcon = Util.GetComponentInChildren<UITexture>(m_uiRootAttendance[j], "Texture(ItemIcon)");
                UILabel labelItemName = Util.GetComponentInChildren<UILabel>(m_uiRootAttendance[j], "Label(ItemName)");
                UILabel labelRewardValue = Util.GetComponentInChildren<UILabel>(m_uiRootAttendance[j], "Label(RewardValue)");
                UIButton spriteGetButton = Util.GetComponentInChildren<UIButton>(m_uiRootAttendance[j], "Sprite(GetButton)");
                UILabel labelGet = Util.GetComponentInChildren<UILabel>(m_uiRootAttendance[j], "Label(Get)");
                UISprite spriteStamp = Util.GetComponentInChildren<UISprite>(m_uiRootAttendance[j], "Sprite(Stamp)");
                UILabel labelStamp = Util.GetComponentInChildren<UILabel>(m_uiRootAttendance[j], "Label(Attendance)");
                

                // Storing the day and item on the slot lets OnAttendanceGetClick and
                // coShowStampEffect read them later from the clicked button.
                AttendanceData attItemData = m_uiRootAttendance[j].GetComponent<AttendanceData>();
                attItemData.m_attendanceLoginCount = use_login_count;
                attItemData.m_itemType = use_item_type;
                attItemData.m_itemIdx = use_item_idx;

                labelAttendanceTitle.text = TableManager.Instance.GetString("dailyreward_text_01", use_login_count);
                labelStamp.text = TableManager.Instance.GetString("dailyreward_text_04");
                labelGet.text = TableManager.Instance.GetString("ingame_ui_message_02");

                textureItemIcon.mainTexture = ResourceManager.Instance.LoadItemIcon(use_item_type, use_item_idx);
                labelItemName.text = Util.GetItemName(use_item_type, use_item_idx);
                labelRewardValue.text = "x  " + Util.GetComma(use_item_count);

                // Each slot's button is disabled first; only the check below can enable it.
                spriteGetButton.isEnabled = false;

                // Days before the current one show the stamp and its label: with m_loginCount 3,
                // days 1 and 2 are stamped and day 3 is not.
                if (use_login_count < m_loginCount)
                {
                    spriteStamp.gameObject.SetActive(true);
                    labelStamp.gameObject.SetActive(true);
                }
                else
                {
                    spriteStamp.gameObject.SetActive(false);
                    labelStamp.gameObject.SetActive(false);
                }

                // The claim button is enabled only for the current day and only while the server
                // flag is 0 or less, and its scale tween restarts to draw attention.
                if (m_attendanceFlag <= 0 && use_login_count == m_loginCount)
                {
                    spriteGetButton.isEnabled = true;

                    TweenScale ts = spriteGetButton.gameObject.GetComponent<TweenScale>();
                    if (ts != null)
                    {
                        ResetTweenScale(ts, true);
                    }
                }
            }
        }
    }
}
