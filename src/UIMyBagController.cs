/*
 * Drives the bag screen. CreateContents asks the server for the user's items, and SetMyBagData
 * sorts them into one cached list per category. A tab handler then rebuilds the scrollable grid
 * from the selected list, followed by an optional capacity slot and an extend slot. Each tab
 * handler sets m_myBagStates, refreshes the tab buttons and the 3D preview, then repopulates the
 * grid, so SetMyBagData must have run before any of them. Tapping an item opens a detail panel,
 * and its return dictionary, read by CheckPopupCallBack, decides whether the next CreateContents
 * refetches and whether the scroll position is kept. Slot extension checks cash, asks for
 * confirmation, then calls the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GameResource;
using Brateto.Network;

/// <summary>
/// Intent, IntentReturn and RootView are not declared in this class and come from the
/// ViewController base. CreateContents and DestroyContents are the overrides through which the view
/// manager starts and ends this screen.
/// </summary>
public class UIMyBagController : ViewController
{
    /********************************************
        멤버 변수  
    *********************************************/

    public List<UIButton> m_uiMyBagButtonList = new List<UIButton>();

    /// <summary>
    /// The currently selected category tab. It is used as an index into m_uiMyBagButtonList and is
    /// passed to the shop as its starting tab.
    /// </summary>
    public Global.ItemType m_myBagStates;

    // Label
    public UILabel m_uiTopMyBagLabel;
    /// <summary>
    /// These labels only receive localized strings once in Start and are not changed afterwards.
    /// </summary>
    public UILabel m_uiShopLabel;
    public UILabel m_uiRodLabel;
    public UILabel m_uiReelLabel;
    public UILabel m_uiLineLabel;
    public UILabel m_uiFishBaitLabel;
    public UILabel m_uiGroundBaitLabel;
    public UILabel m_uiTicketLabel;
    public UILabel m_uiBoostLabel;

    // 상점 버튼
    public UIButton m_uiMyBagShopGoButton;

    // 선택 된 항목 데이터
    private UIMyBagDetailData m_uiMyBagDetailData;

    // Prefaps
    public GameObject m_myBagToolPrefab;
    /// <summary>
    /// Rod, reel and line slots, the blank-capacity slot and the extend slot are built from
    /// m_myBagToolPrefab. Fish bait, ground bait, ticket and boost slots use this prefab. Both
    /// prefabs must contain the child names looked up by Util.GetComponentInChildren below.
    /// </summary>
    public GameObject m_myBagItemPrefab;

    // Panel
    public UIPanel m_uiMyBagPanel;

    // 항목 Grid
    public UIGrid m_uiMyBagGrid;

    // Level
    public UISprite m_uiLevelGauge;
    /// <summary>
    /// These level widgets are set in Start and are also handed to ticket slots through
    /// UIMyBagDetailData, so the detail panel can update them.
    /// </summary>
    public UILabel m_uiLevel;
    public UILabel m_uiLevelGaugePercent;

    // Item info.
    private List<IDictionary> m_rodMyItemDic = new List<IDictionary>();
    /// <summary>
    /// Each list holds the raw item dictionaries of one category. The lists are cleared and
    /// refilled on every SetMyBagData call, and each tab handler reads only its own list.
    /// </summary>
    private List<IDictionary> m_reelMyItemDic = new List<IDictionary>();
    private List<IDictionary> m_lineMyItemDic = new List<IDictionary>();
    private List<IDictionary> m_fishBaitMyItemDic = new List<IDictionary>();
    private List<IDictionary> m_groundBaitMyItemDic = new List<IDictionary>();
    private List<IDictionary> m_ticketMyItemDic = new List<IDictionary>();
    private List<IDictionary> m_boostMyItemDic = new List<IDictionary>();

    // 최대 갯수
    private long m_bagSize;

    // 확장 갯수
    private long m_extendSize;

    // 확장 비용
    private long m_extendPrice;
    /// <summary>
    /// Filled from the first part of the server's extend_price value. The cash check in
    /// OnMyBagExtendClick compares only m_extendPrice.
    /// </summary>
    private string m_extendPriceType = string.Empty;

    // 3D Root
    public Camera m_myBag3DRootCamera;
    public GameObject m_root3DMyBag;
    /// <summary>
    /// The current 3D tackle object under m_root3DMyBag. Each Util.GetTackle3D call receives the
    /// previous object and the result is stored back, so this field must always hold the latest
    /// returned instance.
    /// </summary>
    public GameObject m_Rod3DMyBag;
    
    // 낚시대 데미지
    public UILabel m_uiDamageText;
    public UILabel m_uiLengthText;
    public UILabel m_uiDamageValue;
    /// <summary>
    /// The damage and length values shown here are totals for the equipped tackle, optionally with
    /// one piece replaced by the item being previewed. They are computed by GetTotalDamage and
    /// GetFishLineLength.
    /// </summary>
    public UILabel m_uiLengthValue;

    // 실패 퀵 팝업
    private bool m_isCheckExtend;
    private bool m_isCheckFailEnchant;
    private bool m_isCheckFailEvolution;
    /// <summary>
    /// These flags come from the intent. m_isCheckExtend opens the extend dialog once the bag data
    /// has loaded. The two fail flags make the rod tab reopen the detail panel for the equipped
    /// rod. m_showFailQuickPopupType decides which extra flag that panel receives.
    /// </summary>
    private Global.ShowFailQuickPopupType m_showFailQuickPopupType;

    /// <summary>
    /// Used only in Start, as the local z of the bag camera when no lobby view controller exists.
    /// </summary>
    private float m_ingameCameraZposition = 5000f;

    /// <summary>
    /// A one-shot flag. When false, the next grid rebuild keeps the scroll view where it is and
    /// sets the flag back to true. CheckPopupCallBack sets it to false when the detail panel
    /// returns to the same tab.
    /// </summary>
    private bool m_isCheckResetPosition = true;

    // Intent Return
    private bool m_isCheckIntentReturn;
    /// <summary>
    /// A one-shot flag. When false, CreateContents skips the server fetch, leaves the grid as it
    /// is, and sets the flag back to true. It is cleared by the bag_create_contents intent, by
    /// cancelling the cash-shortage dialog, by code 2088 from the extend call, and by a false
    /// check_return from the detail panel.
    /// </summary>
    public bool m_isCheckCreateContents = true;

    private void Start()
    {
        // Starts the screen's background music, then fills every static label from the string
        // table.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_bag_and_shop");

        // Label
        m_uiTopMyBagLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_mybag");
        m_uiShopLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_stroe");
        m_uiRodLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_02");
        m_uiReelLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_03");
        m_uiLineLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_06");
        m_uiFishBaitLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_04");
        m_uiGroundBaitLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_05");
        m_uiTicketLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_08");
        m_uiBoostLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_07");
        // The level text is the localized prefix joined directly to the numeric level, with no
        // separator added.
        m_uiLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + SingletonMonoBehaviour<AppController>.Instance.Level.ToString();
        // The fill is computed with float division, so a MaxExp of 0 yields Infinity or NaN rather
        // than an exception.
        m_uiLevelGauge.fillAmount = (float)SingletonMonoBehaviour<AppController>.Instance.Exp / (float)SingletonMonoBehaviour<AppController>.Instance.MaxExp;
        // The percentage is truncated to one decimal place. For example, a fill of 0.12345 becomes
        // 123.45 after multiplying by 1000, 123 after Floor, and 12.3 after dividing by 10.
        m_uiLevelGaugePercent.text = (Mathf.Floor(m_uiLevelGauge.fillAmount * 1000) / 10).ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent");
        m_uiDamageText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " :";
        m_uiLengthText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_item_line_des_01") + " :";

        // The 3D bag camera follows the main camera. Inside the lobby it copies the main camera's
        // position and rotation exactly.
        ViewController viewController = SingletonMonoBehaviour<ViewControllerManager>.Instance.GetLobbyViewController();
        if (viewController != null)
        {
            m_myBag3DRootCamera.transform.position = Camera.main.transform.position;
            m_myBag3DRootCamera.transform.rotation = Camera.main.transform.rotation;
        }
        else
        {
            // Outside the lobby the world position is copied first. Its local z is then replaced
            // with m_ingameCameraZposition, so the final position differs from the main camera on
            // that axis.
            m_myBag3DRootCamera.transform.position = Camera.main.transform.position;
            Vector3 cameraZposition = m_myBag3DRootCamera.transform.localPosition;
            cameraZposition.z = m_ingameCameraZposition;
            m_myBag3DRootCamera.transform.localPosition = cameraZposition;
            m_myBag3DRootCamera.transform.rotation = Camera.main.transform.rotation;
        }
    }

    /// <summary>
    /// Receives the detail panel's return dictionary. A null dictionary, or one without
    /// check_return, changes nothing.
    /// </summary>
    private void CheckPopupCallBack(Dictionary<string, object> dic)
    {
        if (dic != null)
        {
            if (dic.ContainsKey("check_return"))
            {
                // This value decides whether the next CreateContents refetches the bag. False
                // keeps the current grid as it is.
                m_isCheckCreateContents = (bool)dic["check_return"];
                if (dic.ContainsKey("mybag_detail_data_return"))
                {
                    UIMyBagDetailData uiMyBagDetailData = (UIMyBagDetailData)dic["mybag_detail_data_return"];
                    // The detail panel may have replaced the 3D tackle, so its latest instance is
                    // adopted to keep later GetTackle3D calls chained to the right object.
                    m_Rod3DMyBag = uiMyBagDetailData.m_Rod3DMyBag;
                }

                if (m_isCheckCreateContents)
                {
                    if (dic.ContainsKey("mybag_detail_states"))
                    {
                        Global.ItemType checkItemType = (Global.ItemType)dic["mybag_detail_states"];
                        // If the panel was opened from the tab still selected, the next rebuild
                        // keeps the scroll position. A different or missing state resets it.
                        if (checkItemType == m_myBagStates)
                        {
                            m_isCheckResetPosition = false;
                        }
                        else
                        {
                            m_isCheckResetPosition = true;
                        }
                    }
                    else
                    {
                        m_isCheckResetPosition = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the intent once and then sets it to null, so a later CreateContents call without a new
    /// intent uses the defaults and any flags already stored in fields.
    /// </summary>
    public override void CreateContents()
    {
        if (Intent != null)
        {
            // The other keys inside this block are read only when item_states is present.
            // message_check_extend below is read independently of it.
            if (Intent.ContainsKey("item_states"))
            {
                m_myBagStates = (Global.ItemType)Intent["item_states"];

                // Only the presence of this key matters; its value is ignored. It makes this call
                // skip the server fetch.
                if (Intent.ContainsKey("bag_create_contents"))
                {
                    m_isCheckCreateContents = false;
                }

                // Presence alone sets the extend flag. The dialog opens from CheckIntentData after
                // the bag data arrives, because m_extendPrice is not known before then.
                if (Intent.ContainsKey("check_extend"))
                {
                    m_isCheckExtend = true;
                }

                if (Intent.ContainsKey("check_fail_enchant"))
                {
                    m_isCheckFailEnchant = (bool)Intent["check_fail_enchant"];
                    if (Intent.ContainsKey("show_quick_popup_type"))
                    {
                        // Enchant and evolution share this single field. If both keys were
                        // present, the evolution block runs last and its value wins.
                        m_showFailQuickPopupType = (Global.ShowFailQuickPopupType)Intent["show_quick_popup_type"];
                    }
                }

                if (Intent.ContainsKey("check_fail_evolution"))
                {
                    m_isCheckFailEvolution = (bool)Intent["check_fail_evolution"];
                    if (Intent.ContainsKey("show_quick_popup_type"))
                    {
                        m_showFailQuickPopupType = (Global.ShowFailQuickPopupType)Intent["show_quick_popup_type"];
                    }
                }
            }

            if (Intent.ContainsKey("message_check_extend"))
            {
                m_isCheckExtend = (bool)Intent["message_check_extend"];
            }
            // Clearing the intent here stops the same keys from being applied again on a later
            // CreateContents.
            Intent = null;
        }
        
        // 돌아 오거나 Create 상태가 아닐 경우 return 
        if (!m_isCheckCreateContents)
        {
            // The skip is consumed here, so the following CreateContents fetches again unless
            // something clears the flag once more.
            m_isCheckCreateContents = true;
            return;
        }

        // The response arrives in ItemsCallBack, and the grid is built only from there.
        Packet.ItemBag(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, ItemsCallBack);
    }

    /// <summary>
    /// Only code 1000 updates the screen. Any other code goes to the app's default error handler
    /// and leaves the cached lists and grid untouched.
    /// </summary>
    private void ItemsCallBack(IDictionary json)
    {
        long result = (long)json["code"];

        if (result == 1000)
        {
            // The order matters. SetMyBagData fills the lists and extend price, SetMyBagButton
            // then triggers the selected tab, which reads those lists, and CheckIntentData last
            // may open the extend dialog using m_extendPrice.
            SetMyBagData(json);

            SetMyBagButton(m_myBagStates);

            CheckIntentData();
        }
        else SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json); 
    }

    // Destroy
    public override void DestroyContents()
    {
        // Reports m_isCheckIntentReturn back to the view that opened this screen, under the
        // check_return key.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("check_return", m_isCheckIntentReturn);
        IntentReturn = dic;
    }

    /********************************************
        각종 버튼 설정 관련 함수들  
    *********************************************/

    private void SetMyBagButton(Global.ItemType itemStates)
    {
        // Assumes the button list is ordered so that index i matches the integer value of
        // Global.ItemType. The selected button's onClick delegates run as if it were tapped, then
        // it is disabled so it cannot be tapped again. An out-of-range state simply enables every
        // button.
        for (int i = 0; i < m_uiMyBagButtonList.Count; i++)
        {
            if (i == (int)itemStates)
            {
                EventDelegate.Execute(m_uiMyBagButtonList[i].onClick);
                m_uiMyBagButtonList[i].isEnabled = false;
            }
            else
            {
                m_uiMyBagButtonList[i].isEnabled = true;
            }
        }
    }

    /// <summary>
    /// Called by every tab handler. It only updates buttons and the preview and does not run any
    /// onClick, so it cannot re-enter the handlers.
    /// </summary>
    private void SetMyBagEnableButton(Global.ItemType itemStates)
    {
        // Re-enables the shop button, which OnMyBagShopClick disables when it is tapped.
        m_uiMyBagShopGoButton.isEnabled = true;
        for (int i = 0; i < m_uiMyBagButtonList.Count; i++)
        {
            if (i == (int)itemStates)
            {
                m_uiMyBagButtonList[i].isEnabled = false;
            }
            else
            {
                m_uiMyBagButtonList[i].isEnabled = true;
            }
        }

        // Passes 0 for both rod and reel, with no preview override. The damage and length below
        // likewise use GetTotalDamage and GetFishLineLength with no overrides, so they reflect
        // only the equipped items.
        m_Rod3DMyBag = Util.GetTackle3D(m_root3DMyBag, m_Rod3DMyBag, 0, 0, true);
        m_uiDamageValue.text = Util.GetComma(GetTotalDamage());
        m_uiLengthValue.text = Util.GetComma(GetFishLineLength());
    }

    // Intenet Data Check
    private void CheckIntentData()
    {
        // The flag is cleared before the dialog opens, so a later data reload does not open it a
        // second time.
        if (m_isCheckExtend)
        {
            m_isCheckExtend = false;
            OnMyBagExtendClick();
        }
    }

    /********************************************
        아이템 데이터 관리 함수들 
    *********************************************/
    private void SetMyBagData(IDictionary dic)
    {
        // Expects a JSON-style dictionary with an items array and with bag_size and extend_size
        // boxed as long. Any other boxed type makes these casts throw.
        IList list = (IList)dic["items"];
        // Every returned item counts toward bag usage, including those whose item_type matches
        // none of the seven categories. Such items are counted here but appear in no list.
        SingletonMonoBehaviour<AppController>.Instance.UserItemCount = list.Count;

        m_rodMyItemDic.Clear();
        m_reelMyItemDic.Clear();
        m_lineMyItemDic.Clear();
        m_fishBaitMyItemDic.Clear();
        m_groundBaitMyItemDic.Clear();
        m_ticketMyItemDic.Clear();
        m_boostMyItemDic.Clear();

        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                IDictionary item = (IDictionary)list[i];
                string itemType =  (string)item["item_type"];

                // The server type string is matched against the enum member names, so the server
                // must send names such as rod or fish_line exactly as declared. An unmatched
                // string drops the item silently.
                if (itemType == Global.ItemType.rod.ToString()) m_rodMyItemDic.Add(item);
                else if (itemType == Global.ItemType.reel.ToString()) m_reelMyItemDic.Add(item);
                else if (itemType == Global.ItemType.fish_line.ToString()) m_lineMyItemDic.Add(item);
                else if (itemType == Global.ItemType.fish_bait.ToString()) m_fishBaitMyItemDic.Add(item);
                else if (itemType == Global.ItemType.ground_bait.ToString()) m_groundBaitMyItemDic.Add(item);
                else if (itemType == Global.ItemType.ticket.ToString()) m_ticketMyItemDic.Add(item);
                else if (itemType == Global.ItemType.boost.ToString()) m_boostMyItemDic.Add(item);
            }
        } 

        m_bagSize = (long)dic["bag_size"];
        m_extendSize = (long)dic["extend_size"];
        // extend_price must have the form type|amount. For example, "abc|300" gives type "abc" and
        // price 300. A value without '|' throws IndexOutOfRangeException, and a non-numeric amount
        // makes Convert.ToInt64 throw.
        string[] extendPriceStrArr = ((string)dic["extend_price"]).Split('|');
        m_extendPriceType = extendPriceStrArr[0];
        m_extendPrice = Convert.ToInt64(extendPriceStrArr[1]);
    }

    // Rod
    public void OnMyRodItemClick()
    {
        m_myBagStates = Global.ItemType.rod;
        SetMyBagEnableButton(m_myBagStates);

        // If another view sits on top of this one, a tab tap closes that view and returns without
        // rebuilding the grid. The state and tab buttons above have already switched, though.
        bool check = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
        if (!check) {
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController());
            return;
        }

        // Clears every existing slot before building new ones, so the blank and extend slots are
        // re-added after each rebuild.
        Util.DestroyChildAll(m_uiMyBagGrid.transform);
        // Remembers the equipped rod's data for the fail-popup reopen below. If the list marks
        // several rods as equipped, the last one wins.
        UIMyBagDetailData m_lastEnableData = null;

        for (int i = 0; i < m_rodMyItemDic.Count; i++)
        {
            GameObject rodSlot = NGUITools.AddChild(m_uiMyBagGrid.gameObject, m_myBagToolPrefab);

            // Each slot prefab holds the three alternative faces: item, blank and extend. Exactly
            // one is activated, and here it is the item face.
            UIButton uiMyBagItem = Util.GetComponentInChildren<UIButton>(rodSlot, "Sprite(MyBagItem)");
            UIButton uiBlankSlot = Util.GetComponentInChildren<UIButton>(rodSlot, "Sprite(BlankSlot)");
            UIButton uiExtend = Util.GetComponentInChildren<UIButton>(rodSlot, "Sprite(MyBagPlus)");
            UILabel uiCheckItemLabel = Util.GetComponentInChildren<UILabel>(rodSlot, "Label(CheckItem)");
            UILabel uiItemName = Util.GetComponentInChildren<UILabel>(rodSlot, "Label(ItemName)");
            UILabel uiItemCount = Util.GetComponentInChildren<UILabel>(rodSlot, "Label(ItemCount)");
            UILabel uiItemDamage = Util.GetComponentInChildren<UILabel>(rodSlot, "Label(ItemDamage)");
            UILabel uiItemGrade = Util.GetComponentInChildren<UILabel>(rodSlot, "Label(ItemGrade)");
            UITexture uiItemIcon = Util.GetComponentInChildren<UITexture>(rodSlot, "Texture(Icon)");
            GameObject uiCheckItem = Util.GetGameObjectInChildren(rodSlot, "Sprite(MyCheckItem)");
            uiMyBagItem.gameObject.SetActive(true);
            uiBlankSlot.gameObject.SetActive(false);
            uiExtend.gameObject.SetActive(false);
            uiCheckItem.SetActive(false);

            IDictionary item = m_rodMyItemDic[i];
            long userItemIdx = (long)item["user_item_idx"];
            string itemType = (string)item["item_type"];
            long itemIdx = (long)item["item_idx"];
            long itemCount = (long)item["item_count"];
            string itemCheck = (string)item["equipped"];

            // Only the exact string "y" marks an item as equipped. Any other value, including
            // null, leaves the marker hidden.
            if (itemCheck == "y")
            {
                uiCheckItem.SetActive(true);
                uiCheckItemLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09"); //"장착중";
            }

            // For rods the item_idx refers to an enchant row, and the base rod is reached through
            // RodIdx. If either row is missing, the slot keeps the prefab's default texts for the
            // fields that were not set.
            TBRodEnchant rodEnchantTBData = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
            if (rodEnchantTBData != null)
            {
                TBRod tbTool = SingletonMonoBehaviour<TableManager>.Instance.GetRod(rodEnchantTBData.RodIdx); 
                if (tbTool != null)
                {
                    // The name is "+" followed by the enchant level and the localized rod name.
                    // For example, level 3 gives "+3" followed by the name.
                    uiItemName.text = "+" + rodEnchantTBData.Level + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTool.NameCode);
                    uiItemGrade.text = Util.GetRare((int)tbTool.Rare);

                    Texture2D itemImg = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.rod.ToString(), itemIdx);
                    uiItemIcon.mainTexture = itemImg;
                }
                // Shows the current count against the table durability, for example "… : 40/100".
                // It is set only when the enchant row exists.
                uiItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_02") + " : " + itemCount + "/" + rodEnchantTBData.Durability; //"내구도 ";
                uiItemDamage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " + rodEnchantTBData.Damage.ToString(); //"공격력 ";
            }

            // Every slot uses the same parameterless handler. OnMyBagDetailInfoClick finds the
            // tapped slot through UIButton.current and the component added next.
            EventDelegate.Add(uiMyBagItem.onClick, () => OnMyBagDetailInfoClick());
            uiMyBagItem.gameObject.AddComponent<UIMyBagDetailData>();
            UIMyBagDetailData uiMyBagDetailData = uiMyBagItem.gameObject.GetComponent<UIMyBagDetailData>();
            uiMyBagDetailData.m_userItemIdx = userItemIdx;
            uiMyBagDetailData.m_idx = itemIdx;
            // The level is set only when the enchant row exists; otherwise it keeps the
            // component's default. The detail panel's enchant check compares this level.
            if (rodEnchantTBData != null) uiMyBagDetailData.m_level = rodEnchantTBData.Level;
            uiMyBagDetailData.m_count = itemCount;
            uiMyBagDetailData.m_type = itemType;
            uiMyBagDetailData.m_equipped = itemCheck;
            // Rod and reel slots also carry the damage label and the 3D roots, so the detail panel
            // can update the preview. Other categories do not receive them.
            uiMyBagDetailData.m_uiDamageValue = m_uiDamageValue;
            uiMyBagDetailData.m_root3DMyBag = m_root3DMyBag;
            uiMyBagDetailData.m_Rod3DMyBag = m_Rod3DMyBag;

            if (itemCheck == "y")
            {
                m_lastEnableData = uiMyBagDetailData;
            }
        }
        SetMyBagBlankSlot();
        SetMyBagExtend();
        m_uiMyBagGrid.Reposition();

        // Either resets the scroll to the top, or consumes the one-shot keep-position request set
        // by CheckPopupCallBack.
        if (m_isCheckResetPosition)
        {
            m_uiMyBagPanel.GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            m_isCheckResetPosition = true;
        }

        // Both fail flags are consumed together. The detail panel is reopened only if an equipped
        // rod was found in this list; otherwise the flags are simply dropped.
        if (m_isCheckFailEnchant || m_isCheckFailEvolution)
        {
            m_isCheckFailEnchant = false;
            m_isCheckFailEvolution = false;
            if(m_lastEnableData != null)
            {
                // Passing the data directly, instead of relying on UIButton.current, is what makes
                // OnMyBagDetailInfoClick add the enchant or evolution check flags.
                OnMyBagDetailInfoClick(m_lastEnableData);
            }
        }
    }

    // Reel
    public void OnMyReelItemClick()
    {
        // Follows the rod tab's steps, with the reel enchant table and without the equipped
        // tracking or fail-popup reopen.
        m_myBagStates = Global.ItemType.reel;
        SetMyBagEnableButton(m_myBagStates);

        bool check = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
        if (!check)
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController());
            return;
        }

        Util.DestroyChildAll(m_uiMyBagGrid.transform);

        for (int i = 0; i < m_reelMyItemDic.Count; i++)
        {
            GameObject reelSlot = NGUITools.AddChild(m_uiMyBagGrid.gameObject, m_myBagToolPrefab);

            UIButton uiMyBagItem = Util.GetComponentInChildren<UIButton>(reelSlot, "Sprite(MyBagItem)");
            UIButton uiBlankSlot = Util.GetComponentInChildren<UIButton>(reelSlot, "Sprite(BlankSlot)");
            UIButton uiExtend = Util.GetComponentInChildren<UIButton>(reelSlot, "Sprite(MyBagPlus)");
            UILabel uiCheckItemLabel = Util.GetComponentInChildren<UILabel>(reelSlot, "Label(CheckItem)");
            UILabel uiItemName = Util.GetComponentInChildren<UILabel>(reelSlot, "Label(ItemName)");
            UILabel uiItemCount = Util.GetComponentInChildren<UILabel>(reelSlot, "Label(ItemCount)");
            UILabel uiItemDamage = Util.GetComponentInChildren<UILabel>(reelSlot, "Label(ItemDamage)");
            UILabel uiItemGrade = Util.GetComponentInChildren<UILabel>(reelSlot, "Label(ItemGrade)");
            UITexture uiItemIcon = Util.GetComponentInChildren<UITexture>(reelSlot, "Texture(Icon)");
            GameObject uiCheckItem = Util.GetGameObjectInChildren(reelSlot, "Sprite(MyCheckItem)");
            uiMyBagItem.gameObject.SetActive(true);
            uiBlankSlot.gameObject.SetActive(false);
            uiExtend.gameObject.SetActive(false);
            uiCheckItem.SetActive(false);

            IDictionary item = m_reelMyItemDic[i];
            long userItemIdx = (long)item["user_item_idx"];
            string itemType = (string)item["item_type"];
            long itemIdx = (long)item["item_idx"];
            long itemCount = (long)item["item_count"];
            string itemCheck = (string)item["equipped"];

            if (itemCheck == "y")
            {
                uiCheckItem.SetActive(true);
                uiCheckItemLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09"); //"장착중";
            }

            // Reel item_idx also refers to an enchant row, and its base reel is reached through
            // ReelIdx.
            TBReelEnchant reelEnchantTBData = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
            if (reelEnchantTBData != null)
            {
                TBReel tbTool = SingletonMonoBehaviour<TableManager>.Instance.GetReel(reelEnchantTBData.ReelIdx);
                if (tbTool != null)
                {
                    uiItemName.text = "+" + reelEnchantTBData.Level + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTool.NameCode);
                    uiItemGrade.text = Util.GetRare((int)tbTool.Rare);

                    Texture2D itemImg = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.reel.ToString(), itemIdx);
                    uiItemIcon.mainTexture = itemImg;
                }
                uiItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_02") + " : " + itemCount + "/" + reelEnchantTBData.Durability; //"내구도 ";
                uiItemDamage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " + reelEnchantTBData.Damage.ToString(); //"공격력 ";

            }

            EventDelegate.Add(uiMyBagItem.onClick, () => OnMyBagDetailInfoClick());
            uiMyBagItem.gameObject.AddComponent<UIMyBagDetailData>();
            UIMyBagDetailData uiMyBagDetailData = uiMyBagItem.gameObject.GetComponent<UIMyBagDetailData>();
            uiMyBagDetailData.m_userItemIdx = userItemIdx;
            uiMyBagDetailData.m_idx = itemIdx;
            if (reelEnchantTBData != null) uiMyBagDetailData.m_level = reelEnchantTBData.Level;
            uiMyBagDetailData.m_count = itemCount;
            uiMyBagDetailData.m_type = itemType;
            uiMyBagDetailData.m_equipped = itemCheck;
            uiMyBagDetailData.m_uiDamageValue = m_uiDamageValue;
            uiMyBagDetailData.m_root3DMyBag = m_root3DMyBag;
            uiMyBagDetailData.m_Rod3DMyBag = m_Rod3DMyBag;
        }
        SetMyBagBlankSlot();
        SetMyBagExtend();
        m_uiMyBagGrid.Reposition();

        if (m_isCheckResetPosition)
        {
            m_uiMyBagPanel.GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            m_isCheckResetPosition = true;
        }
    }

    // Line
    public void OnMyLineItemClick()
    {
        // The line tab uses the tool prefab like rods and reels, and shows damage and grade from
        // the fish line table.
        m_myBagStates = Global.ItemType.fish_line;
        SetMyBagEnableButton(m_myBagStates);

        bool check = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
        if (!check)
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController());
            return;
        }

        Util.DestroyChildAll(m_uiMyBagGrid.transform);

        for (int i = 0; i < m_lineMyItemDic.Count; i++)
        {
            GameObject lineSlot = NGUITools.AddChild(m_uiMyBagGrid.gameObject, m_myBagToolPrefab);

            UIButton uiMyBagItem = Util.GetComponentInChildren<UIButton>(lineSlot, "Sprite(MyBagItem)");
            UIButton uiBlankSlot = Util.GetComponentInChildren<UIButton>(lineSlot, "Sprite(BlankSlot)");
            UIButton uiExtend = Util.GetComponentInChildren<UIButton>(lineSlot, "Sprite(MyBagPlus)");
            UILabel uiCheckItemLabel = Util.GetComponentInChildren<UILabel>(lineSlot, "Label(CheckItem)");
            UILabel uiItemName = Util.GetComponentInChildren<UILabel>(lineSlot, "Label(ItemName)");
            UILabel uiItemDamage = Util.GetComponentInChildren<UILabel>(lineSlot, "Label(ItemDamage)");
            UILabel uiItemCount = Util.GetComponentInChildren<UILabel>(lineSlot, "Label(ItemCount)");
            UILabel uiItemGrade = Util.GetComponentInChildren<UILabel>(lineSlot, "Label(ItemGrade)");
            UITexture uiItemIcon = Util.GetComponentInChildren<UITexture>(lineSlot, "Texture(Icon)");
            GameObject uiCheckItem = Util.GetGameObjectInChildren(lineSlot, "Sprite(MyCheckItem)");
            uiMyBagItem.gameObject.SetActive(true);
            uiBlankSlot.gameObject.SetActive(false);
            uiExtend.gameObject.SetActive(false);
            uiCheckItem.SetActive(false);

            IDictionary item = m_lineMyItemDic[i];
            long userItemIdx = (long)item["user_item_idx"];
            string itemType = (string)item["item_type"];
            long itemIdx = (long)item["item_idx"];
            long itemCount = (long)item["item_count"];
            string itemCheck = (string)item["equipped"];

            if (itemCheck == "y")
            {
                uiCheckItem.SetActive(true);
                uiCheckItemLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09"); //"장착중";
            }

            // Lines have no enchant row. Name, damage, rarity and icon all come directly from the
            // fish line table, and the count label shows no maximum.
            TBFishLine tbData = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);
            if (tbData != null)
            {
                uiItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbData.NameCode);
                uiItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_02") + " : " + itemCount;
                uiItemDamage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " + tbData.Damage.ToString(); //"공격력 : ";
                uiItemGrade.text = Util.GetRare(tbData.Rare);

                Texture2D itemImg = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_line.ToString(), itemIdx);
                uiItemIcon.mainTexture = itemImg;
            }

            // Line slots do not receive the level or the 3D references, so the detail panel gets
            // only the identity, count, type and equipped state.
            EventDelegate.Add(uiMyBagItem.onClick, () => OnMyBagDetailInfoClick());
            uiMyBagItem.gameObject.AddComponent<UIMyBagDetailData>();
            UIMyBagDetailData uiMyBagDetailData = uiMyBagItem.gameObject.GetComponent<UIMyBagDetailData>();
            uiMyBagDetailData.m_userItemIdx = userItemIdx;
            uiMyBagDetailData.m_idx = itemIdx;
            uiMyBagDetailData.m_count = itemCount;
            uiMyBagDetailData.m_type = itemType;
            uiMyBagDetailData.m_equipped = itemCheck;
        }
        SetMyBagBlankSlot();
        SetMyBagExtend();
        m_uiMyBagGrid.Reposition();
        // Unlike the other tabs, this one always resets the scroll position and leaves
        // m_isCheckResetPosition unchanged.
        m_uiMyBagPanel.GetComponent<UIScrollView>().ResetPosition();
    }

    // FishBait
    public void OnMyFishBaitItemClick()
    {
        // Consumable categories use m_myBagItemPrefab, which has no damage or grade labels, so
        // those lookups are not made here.
        m_myBagStates = Global.ItemType.fish_bait;
        SetMyBagEnableButton(m_myBagStates);

        bool check = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
        if (!check)
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController());
            return;
        }

        Util.DestroyChildAll(m_uiMyBagGrid.transform);

        for (int i = 0; i < m_fishBaitMyItemDic.Count; i++)
        {
            GameObject fishBaitSlot = NGUITools.AddChild(m_uiMyBagGrid.gameObject, m_myBagItemPrefab);

            UIButton uiMyBagItem = Util.GetComponentInChildren<UIButton>(fishBaitSlot, "Sprite(MyBagItem)");
            UIButton uiBlankSlot = Util.GetComponentInChildren<UIButton>(fishBaitSlot, "Sprite(BlankSlot)");
            UIButton uiExtend = Util.GetComponentInChildren<UIButton>(fishBaitSlot, "Sprite(MyBagPlus)");
            UILabel uiCheckItemLabel = Util.GetComponentInChildren<UILabel>(fishBaitSlot, "Label(CheckItem)");
            UILabel uiItemName = Util.GetComponentInChildren<UILabel>(fishBaitSlot, "Label(ItemName)");
            UILabel uiItemCount = Util.GetComponentInChildren<UILabel>(fishBaitSlot, "Label(ItemCount)");
            UITexture uiItemIcon = Util.GetComponentInChildren<UITexture>(fishBaitSlot, "Texture(Icon)");
            GameObject uiCheckItem = Util.GetGameObjectInChildren(fishBaitSlot, "Sprite(MyCheckItem)");
            uiMyBagItem.gameObject.SetActive(true);
            uiBlankSlot.gameObject.SetActive(false);
            uiExtend.gameObject.SetActive(false);
            uiCheckItem.SetActive(false);

            IDictionary item = m_fishBaitMyItemDic[i];
            long userItemIdx = (long)item["user_item_idx"];
            string itemType = (string)item["item_type"];
            long itemIdx = (long)item["item_idx"];
            long itemCount = (long)item["item_count"];
            string itemCheck = (string)item["equipped"];

            if (itemCheck == "y")
            {
                uiCheckItem.SetActive(true);
                uiCheckItemLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09"); //"장착중";
            }

            TBFishBait tbData = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);
            if (tbData != null)
            {
                uiItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbData.NameCode);
                // Shows only the held count, with no maximum.
                uiItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_01") + " : " + itemCount; //"보유마릿수 : ";

                Texture2D itemImg = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_bait.ToString(), itemIdx);
                uiItemIcon.mainTexture = itemImg;
            }

            EventDelegate.Add(uiMyBagItem.onClick, () => OnMyBagDetailInfoClick());
            uiMyBagItem.gameObject.AddComponent<UIMyBagDetailData>();
            UIMyBagDetailData uiMyBagDetailData = uiMyBagItem.gameObject.GetComponent<UIMyBagDetailData>();
            uiMyBagDetailData.m_userItemIdx = userItemIdx;
            uiMyBagDetailData.m_idx = itemIdx;
            uiMyBagDetailData.m_count = itemCount;
            uiMyBagDetailData.m_type = itemType;
            uiMyBagDetailData.m_equipped = itemCheck;
        }
        SetMyBagBlankSlot();
        SetMyBagExtend();
        m_uiMyBagGrid.Reposition();
        if (m_isCheckResetPosition)
        {
            m_uiMyBagPanel.GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            m_isCheckResetPosition = true;
        }
    }

    // GroundBait
    public void OnMyGroundBaitItemClick()
    {
        // Same steps as the fish bait tab, reading the ground bait table.
        m_myBagStates = Global.ItemType.ground_bait;
        SetMyBagEnableButton(m_myBagStates);
        
        bool check = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
        if (!check)
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController());
            return;
        }

        Util.DestroyChildAll(m_uiMyBagGrid.transform);

        for (int i = 0; i < m_groundBaitMyItemDic.Count; i++)
        {
            GameObject groundBaitSlot = NGUITools.AddChild(m_uiMyBagGrid.gameObject, m_myBagItemPrefab);

            UIButton uiMyBagItem = Util.GetComponentInChildren<UIButton>(groundBaitSlot, "Sprite(MyBagItem)");
            UIButton uiBlankSlot = Util.GetComponentInChildren<UIButton>(groundBaitSlot, "Sprite(BlankSlot)");
            UIButton uiExtend = Util.GetComponentInChildren<UIButton>(groundBaitSlot, "Sprite(MyBagPlus)");
            UILabel uiCheckItemLabel = Util.GetComponentInChildren<UILabel>(groundBaitSlot, "Label(CheckItem)");
            UILabel uiItemName = Util.GetComponentInChildren<UILabel>(groundBaitSlot, "Label(ItemName)");
            UILabel uiItemCount = Util.GetComponentInChildren<UILabel>(groundBaitSlot, "Label(ItemCount)");
            UITexture uiItemIcon = Util.GetComponentInChildren<UITexture>(groundBaitSlot, "Texture(Icon)");
            GameObject uiCheckItem = Util.GetGameObjectInChildren(groundBaitSlot, "Sprite(MyCheckItem)");
            uiMyBagItem.gameObject.SetActive(true);
            uiBlankSlot.gameObject.SetActive(false);
            uiExtend.gameObject.SetActive(false);
            uiCheckItem.SetActive(false);

            IDictionary item = m_groundBaitMyItemDic[i];
            long userItemIdx = (long)item["user_item_idx"];
            string itemType = (string)item["item_type"];
            long itemIdx = (long)item["item_idx"];
            long itemCount = (long)item["item_count"];
            string itemCheck = (string)item["equipped"];

            if (itemCheck == "y")
            {
                uiCheckItem.SetActive(true);
                uiCheckItemLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09"); //"장착중";
            }

            TBGroundBait tbData = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(itemIdx);
            if (tbData != null)
            {
                uiItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbData.NameCode);
                uiItemCount.text = uiItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_01") + " : " + itemCount; //"보유량 : ";

                Texture2D itemImg = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ground_bait.ToString(), itemIdx);
                uiItemIcon.mainTexture = itemImg;
            }

            EventDelegate.Add(uiMyBagItem.onClick, () => OnMyBagDetailInfoClick());
            uiMyBagItem.gameObject.AddComponent<UIMyBagDetailData>();
            UIMyBagDetailData uiMyBagDetailData = uiMyBagItem.gameObject.GetComponent<UIMyBagDetailData>();
            uiMyBagDetailData.m_userItemIdx = userItemIdx;
            uiMyBagDetailData.m_idx = itemIdx;
            uiMyBagDetailData.m_count = itemCount;
            uiMyBagDetailData.m_type = itemType;
            uiMyBagDetailData.m_equipped = itemCheck;
        }
        SetMyBagBlankSlot();
        SetMyBagExtend();
        m_uiMyBagGrid.Reposition();
        if (m_isCheckResetPosition)
        {
            m_uiMyBagPanel.GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            m_isCheckResetPosition = true;
        }
    }

    // Ticket
    public void OnMyTicketItemClick()
    {
        // Same steps as the bait tabs, except for the name formatting and the extra gauge
        // references below.
        m_myBagStates = Global.ItemType.ticket;
        SetMyBagEnableButton(m_myBagStates);
        
        bool check = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
        if (!check)
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController());
            return;
        }

        Util.DestroyChildAll(m_uiMyBagGrid.transform);

        for (int i = 0; i < m_ticketMyItemDic.Count; i++)
        {
            GameObject ticketSlot = NGUITools.AddChild(m_uiMyBagGrid.gameObject, m_myBagItemPrefab);

            UIButton uiMyBagItem = Util.GetComponentInChildren<UIButton>(ticketSlot, "Sprite(MyBagItem)");
            UIButton uiBlankSlot = Util.GetComponentInChildren<UIButton>(ticketSlot, "Sprite(BlankSlot)");
            UIButton uiExtend = Util.GetComponentInChildren<UIButton>(ticketSlot, "Sprite(MyBagPlus)");
            UILabel uiCheckItemLabel = Util.GetComponentInChildren<UILabel>(ticketSlot, "Label(CheckItem)");
            UILabel uiItemName = Util.GetComponentInChildren<UILabel>(ticketSlot, "Label(ItemName)");
            UILabel uiItemCount = Util.GetComponentInChildren<UILabel>(ticketSlot, "Label(ItemCount)");
            UITexture uiItemIcon = Util.GetComponentInChildren<UITexture>(ticketSlot, "Texture(Icon)");
            GameObject uiCheckItem = Util.GetGameObjectInChildren(ticketSlot, "Sprite(MyCheckItem)");
            uiMyBagItem.gameObject.SetActive(true);
            uiBlankSlot.gameObject.SetActive(false);
            uiExtend.gameObject.SetActive(false);
            uiCheckItem.SetActive(false);

            IDictionary item = m_ticketMyItemDic[i];
            long userItemIdx = (long)item["user_item_idx"];
            string itemType = (string)item["item_type"];
            long itemIdx = (long)item["item_idx"];
            long itemCount = (long)item["item_count"];
            string itemCheck = (string)item["equipped"];

            if (itemCheck == "y")
            {
                uiCheckItem.SetActive(true);
                uiCheckItemLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09"); //"장착중";
            }

            TBTicket tbData = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);
            if (tbData != null)
            {
                // Ticket rows whose Type is 6 pass Value as a format argument to the localized
                // name. All other types use the plain name.
                if (tbData.Type == 6)
                {
                    uiItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbData.NameCode, tbData.Value);
                }
                else
                {
                    uiItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbData.NameCode);
                }
                uiItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_01") + " : " + itemCount; //"보유량 : ";

                Texture2D itemImg = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ticket.ToString(), itemIdx);
                uiItemIcon.mainTexture = itemImg;
            }

            EventDelegate.Add(uiMyBagItem.onClick, () => OnMyBagDetailInfoClick());
            uiMyBagItem.gameObject.AddComponent<UIMyBagDetailData>();
            UIMyBagDetailData uiMyBagDetailData = uiMyBagItem.gameObject.GetComponent<UIMyBagDetailData>();
            uiMyBagDetailData.m_userItemIdx = userItemIdx;
            uiMyBagDetailData.m_idx = itemIdx;
            uiMyBagDetailData.m_count = itemCount;
            uiMyBagDetailData.m_type = itemType;
            uiMyBagDetailData.m_equipped = itemCheck;

            // Gauge Setting
            uiMyBagDetailData.m_uiLevelGauge = m_uiLevelGauge;
            uiMyBagDetailData.m_uiLevel = m_uiLevel;
            uiMyBagDetailData.m_uiLevelGaugePercent = m_uiLevelGaugePercent;
        }
        SetMyBagBlankSlot();
        SetMyBagExtend();
        m_uiMyBagGrid.Reposition();

        if (m_isCheckResetPosition)
        {
            m_uiMyBagPanel.GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            m_isCheckResetPosition = true;
        }
    }

    // Booster
    public void OnMyBoostItemClick()
    {
        // Same steps as the ticket tab, reading the booster table.
        m_myBagStates = Global.ItemType.boost;
        SetMyBagEnableButton(m_myBagStates);

        bool check = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
        if (!check)
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController());
            return;
        }

        Util.DestroyChildAll(m_uiMyBagGrid.transform);

        for (int i = 0; i < m_boostMyItemDic.Count; i++)
        {
            GameObject boostSlot = NGUITools.AddChild(m_uiMyBagGrid.gameObject, m_myBagItemPrefab);

            UIButton uiMyBagItem = Util.GetComponentInChildren<UIButton>(boostSlot, "Sprite(MyBagItem)");
            UIButton uiBlankSlot = Util.GetComponentInChildren<UIButton>(boostSlot, "Sprite(BlankSlot)");
            UIButton uiExtend = Util.GetComponentInChildren<UIButton>(boostSlot, "Sprite(MyBagPlus)");
            UILabel uiCheckItemLabel = Util.GetComponentInChildren<UILabel>(boostSlot, "Label(CheckItem)");
            UILabel uiItemName = Util.GetComponentInChildren<UILabel>(boostSlot, "Label(ItemName)");
            UILabel uiItemCount = Util.GetComponentInChildren<UILabel>(boostSlot, "Label(ItemCount)");
            UITexture uiItemIcon = Util.GetComponentInChildren<UITexture>(boostSlot, "Texture(Icon)");
            GameObject uiCheckItem = Util.GetGameObjectInChildren(boostSlot, "Sprite(MyCheckItem)");
            uiMyBagItem.gameObject.SetActive(true);
            uiBlankSlot.gameObject.SetActive(false);
            uiExtend.gameObject.SetActive(false);
            uiCheckItem.SetActive(false);

            IDictionary item = m_boostMyItemDic[i];
            long userItemIdx = (long)item["user_item_idx"];
            string itemType = (string)item["item_type"];
            long itemIdx = (long)item["item_idx"];
            long itemCount = (long)item["item_count"];
            string itemCheck = (string)item["equipped"];

            if (itemCheck == "y")
            {
                uiCheckItem.SetActive(true);
                uiCheckItemLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09"); //"장착중";
            }

            TBBooster tbData = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);
            if (tbData != null)
            {
                string nameStr = string.Empty;
                // Booster names are always formatted with the row's Value.
                nameStr = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbData.NameCode, tbData.Value);
                uiItemName.text = nameStr;

                uiItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_01") + " : " + itemCount; //"보유량 : ";

                Texture2D itemImg = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.boost.ToString(), itemIdx);
                uiItemIcon.mainTexture = itemImg;
            }

            EventDelegate.Add(uiMyBagItem.onClick, () => OnMyBagDetailInfoClick());
            uiMyBagItem.gameObject.AddComponent<UIMyBagDetailData>();
            UIMyBagDetailData uiMyBagDetailData = uiMyBagItem.gameObject.GetComponent<UIMyBagDetailData>();
            uiMyBagDetailData.m_userItemIdx = userItemIdx;
            uiMyBagDetailData.m_idx = itemIdx;
            uiMyBagDetailData.m_count = itemCount;
            uiMyBagDetailData.m_type = itemType;
            uiMyBagDetailData.m_equipped = itemCheck;
        }
        SetMyBagBlankSlot();
        SetMyBagExtend();
        m_uiMyBagGrid.Reposition();

        if (m_isCheckResetPosition)
        {
            m_uiMyBagPanel.GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            m_isCheckResetPosition = true;
        }
    }

    /// <summary>
    /// Must run after SetMyBagData, which sets both m_bagSize and UserItemCount. It also publishes
    /// the bag size to AppController.
    /// </summary>
    private void SetMyBagBlankSlot()
    {
        SingletonMonoBehaviour<AppController>.Instance.BagSize = m_bagSize;

        // 빈슬롯 계산
        long emptyCount = SingletonMonoBehaviour<AppController>.Instance.BagSize - SingletonMonoBehaviour<AppController>.Instance.UserItemCount;

        // At most one blank slot is added, however many places are free. A full bag, or usage
        // above the size, adds none.
        if (emptyCount > 0) // 비어 있는 항목이 있을 땐
        {
            GameObject blankSlot = NGUITools.AddChild(m_uiMyBagGrid.gameObject, m_myBagToolPrefab);

            UIButton uiMyBagItem = Util.GetComponentInChildren<UIButton>(blankSlot, "Sprite(MyBagItem)");
            UIButton uiBlankSlot = Util.GetComponentInChildren<UIButton>(blankSlot, "Sprite(BlankSlot)");
            UIButton uiExtend = Util.GetComponentInChildren<UIButton>(blankSlot, "Sprite(MyBagPlus)");
            uiMyBagItem.gameObject.SetActive(false);
            uiBlankSlot.gameObject.SetActive(true);
            uiExtend.gameObject.SetActive(false);

            UILabel uiBlank = Util.GetComponentInChildren<UILabel>(blankSlot, "Label(BlankSlot)");
            // Shows usage as "(used / size)", for example "(27 / 30)", appended to the localized
            // prefix.
            string blankCountStr = "(" + SingletonMonoBehaviour<AppController>.Instance.UserItemCount.ToString() + " / " + m_bagSize.ToString() + ")";
            uiBlank.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_10") + blankCountStr; //"가방 보유중:)"
        }
    }

    /// <summary>
    /// Always appends exactly one extend slot as the last grid entry. Its label is formatted with
    /// the number of places an extension adds.
    /// </summary>
    private void SetMyBagExtend()
    {
        GameObject extendSlot = NGUITools.AddChild(m_uiMyBagGrid.gameObject, m_myBagToolPrefab);

        UIButton uiMyBagItem = Util.GetComponentInChildren<UIButton>(extendSlot, "Sprite(MyBagItem)");
        UIButton uiBlankSlot = Util.GetComponentInChildren<UIButton>(extendSlot, "Sprite(BlankSlot)");
        UIButton uiExtend = Util.GetComponentInChildren<UIButton>(extendSlot, "Sprite(MyBagPlus)");
        uiMyBagItem.gameObject.SetActive(false);
        uiBlankSlot.gameObject.SetActive(false);
        uiExtend.gameObject.SetActive(true);

        UILabel ulExtend = Util.GetComponentInChildren<UILabel>(extendSlot, "Label(MyBagPlus)");
        ulExtend.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_slot_01", m_extendSize);
        
        // Tapping the plus face opens the same confirmation flow that the check_extend intent
        // triggers.
        EventDelegate.Add(uiExtend.onClick, OnMyBagExtendClick);
    }

    // 슬롯 확장
    public void OnMyBagExtendClick()
    {
        // Uses the price cached by SetMyBagData, so it must not run before the first bag response.
        // The check is strict: with a price of 300, cash of 299 takes the shortage branch and cash
        // of exactly 300 takes the confirmation branch.
        long checkPrice = m_extendPrice;
        string title = string.Empty;
        string content = string.Empty;

        if (SingletonMonoBehaviour<AppController>.Instance.Cash < checkPrice)
        {
            title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_11"); //슬롯확장
            string currencyCash = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_cash");
            content = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", currencyCash) + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");

            // The OK button opens the cash store and sets the manager's IsCheckDontCreateContents
            // flag.
            UIMessageBoxController.DelegateOk m_delOk = () =>
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UICashStore)", null);
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
            };

            // Cancelling makes the next CreateContents skip the refetch, so the bag keeps its
            // current grid.
            UIMessageBoxController.DelegateCancel m_delCancel = () =>
            {
                m_isCheckCreateContents = false;
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, content, m_delOk, m_delCancel, Global.MessageBoxType.message_default);
        }
        else
        {
            // Confirming sends the extend request. Its result is handled in BagExtendCallBack.
            UIMessageBoxController.DelegateOk m_delOk = () =>
            {
				long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
				string token = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
				Packet.BagExtend(uid, token, BagExtendCallBack);
            };

            UIMessageBoxController.DelegateCancel m_delCancel = () =>
            {
                m_isCheckCreateContents = true;
            };

            title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_11");  //슬롯확장
            // The confirmation text includes the price formatted into mybag_item_slot_04.
            content = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_slot_02") + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_slot_04", checkPrice);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, content, m_delOk, m_delCancel, Global.MessageBoxType.message_default);
        }
    }

    /// <summary>
    /// Only code 1000 applies the change, code 2088 shows a message box, and any other code goes to
    /// the default error handler.
    /// </summary>
    private void BagExtendCallBack(IDictionary json)
    {
        long result = (long)json["code"];
        if (result == 1000)
        {
            // Cash is reduced locally by the cached price rather than by a value read from the
            // response. The grid and m_bagSize are not changed in this method.
            SingletonMonoBehaviour<AppController>.Instance.Cash -= m_extendPrice;
            SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
            
            // The toast text is formatted with the number of places added per extension.
            string str = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_slot_06", m_extendSize);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(str, Global.ToastType.toast_default, 1.0f);
        }
        else if (result == 2088)
        {
            string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05"); // "알림"
            string content = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_slot_07"); // "확장 가능 최대 갯수 입니다.";

            // Acknowledging this message makes the next CreateContents skip the refetch.
            UIMessageBoxController.DelegateOk m_delOk = () =>
            {
                m_isCheckCreateContents = false;
            };
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, content, m_delOk, null, Global.MessageBoxType.message_default);
        }
        else SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
    }

    /********************************************
        아이템 상세 설명 
    *********************************************/
    public void OnMyBagDetailInfoClick(UIMyBagDetailData myBagDetailData = null)
    {
        // An explicit argument comes from the fail-popup reopen. Otherwise the data is taken from
        // the tapped button's component. If neither yields data, the method does nothing.
        if (myBagDetailData != null) m_uiMyBagDetailData = myBagDetailData;
        else
        {
            Transform t = UIButton.current.transform;
            UIMyBagDetailData uiMyBagDetailData = t.GetComponent<UIMyBagDetailData>();
            m_uiMyBagDetailData = uiMyBagDetailData;
        }

        if (m_uiMyBagDetailData != null)
        {
            if (m_uiMyBagDetailData.m_type == Global.ItemType.rod.ToString())
            {
                // Previews the selected rod in 3D, and shows the total damage with this rod in
                // place of the equipped one while the equipped reel and line are kept.
                m_Rod3DMyBag = Util.GetTackle3D(m_root3DMyBag, m_Rod3DMyBag, m_uiMyBagDetailData.m_idx, 0, true);

                m_uiDamageValue.text = Util.GetComma(GetTotalDamage(m_uiMyBagDetailData.m_idx));

                m_uiMyBagDetailData.m_Rod3DMyBag = m_Rod3DMyBag;
            }
            else if (m_uiMyBagDetailData.m_type == Global.ItemType.reel.ToString())
            {
                // The reel preview passes 0 for the rod, and the damage total swaps only the reel.
                m_Rod3DMyBag = Util.GetTackle3D(m_root3DMyBag, m_Rod3DMyBag, 0, m_uiMyBagDetailData.m_idx, true);

                m_uiDamageValue.text = Util.GetComma(GetTotalDamage(0, m_uiMyBagDetailData.m_idx));

                m_uiMyBagDetailData.m_Rod3DMyBag = m_Rod3DMyBag;
            }
            else if (m_uiMyBagDetailData.m_type == Global.ItemType.fish_line.ToString())
            {
                // Lines change no 3D model; both the damage and the length are recomputed with
                // this line replacing the equipped one. Other categories leave the preview and the
                // values as they were.
                m_uiDamageValue.text = Util.GetComma(GetTotalDamage(0, 0, m_uiMyBagDetailData.m_idx));
                m_uiLengthValue.text = Util.GetComma(GetFishLineLength(m_uiMyBagDetailData.m_idx));
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("detail_data", m_uiMyBagDetailData);

            // The enchant and evolution flags are added only on the explicit-argument path, so a
            // normal tap never sends them.
            if (myBagDetailData != null)
            {
                if (myBagDetailData.m_type == Global.ItemType.rod.ToString())
                {
                    TBRodEnchant rodEnchantData = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(myBagDetailData.m_idx);
                    if (rodEnchantData != null)
                    {
                        TBRod rodData = SingletonMonoBehaviour<TableManager>.Instance.GetRod(rodEnchantData.RodIdx);
                        if (rodData != null)
                        {
                            if (m_showFailQuickPopupType == Global.ShowFailQuickPopupType.show_popup_enchant)
                            {
                                // Enchanting is offered while the level is below the rod's
                                // maximum. For example, level 9 with MaxLevel 10 gives true, and
                                // level 10 gives false.
                                if (myBagDetailData.m_level < rodData.MaxLevel)
                                {
                                    dic.Add("detail_data_check_enchant", true);
                                }
                                else
                                {
                                    dic.Add("detail_data_check_enchant", false);
                                }
                            }
                            else if (m_showFailQuickPopupType == Global.ShowFailQuickPopupType.show_popup_evolution)
                            {
                                // Evolution is offered only when the rod row names a positive next
                                // index.
                                if (rodData.NextIdx > 0)
                                {
                                    dic.Add("detail_data_check_evolution", true);
                                }
                                else
                                {
                                    dic.Add("detail_data_check_evolution", false);
                                }
                            }
                        }
                    }
                }
            }
            // The detail panel's return dictionary comes back through CheckPopupCallBack.
            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIMyBagItemDetail)", dic, CheckPopupCallBack);
        }
    }

    /// <summary>
    /// Sums the damage of the rod, reel and line. Each nonzero argument replaces the equipped item
    /// of that slot. A zero argument falls back to the equipped item if IsUse is true, and
    /// otherwise leaves the slot at 0. The equip lookups are dereferenced directly, so they must
    /// not return null.
    /// </summary>
    private long GetTotalDamage(long rodItemIdx = 0, long reelItemIdx = 0, long fishLineItemIdx = 0)
    {
        long totalDamage = 0;

        EquipTool equipRodData = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
        EquipTool equipReelData = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
        EquipItem equipFishLineData = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());

        long equipRodItemIdx = 0;
        long equipReelItemIdx = 0;
        long equipFishLineItemIdx = 0;

        // A nonzero override is used even when nothing is equipped in that slot.
        if (equipRodData.IsUse && rodItemIdx == 0) equipRodItemIdx = equipRodData.ItemIdx;
        else equipRodItemIdx = rodItemIdx;

        if (equipReelData.IsUse && reelItemIdx == 0) equipReelItemIdx = equipReelData.ItemIdx;
        else equipReelItemIdx = reelItemIdx;

        if (equipFishLineData.IsUse && fishLineItemIdx == 0) equipFishLineItemIdx = equipFishLineData.ItemIdx;
        else equipFishLineItemIdx = fishLineItemIdx;
        
        // Rod and reel rows are looked up even for index 0, and a null result simply adds nothing.
        // For example, an equipped rod with damage 50 plus an overriding reel with damage 30 and
        // no line gives 80.
        TBRodEnchant rodData = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(equipRodItemIdx);
        if (rodData != null)
        {
            totalDamage = totalDamage + rodData.Damage;
        }

        TBReelEnchant reelData = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(equipReelItemIdx);
        if (reelData != null)
        {
            totalDamage = totalDamage + reelData.Damage;
        }

        // The line is looked up only for a positive index, so an unequipped line with no override
        // adds 0.
        if (equipFishLineItemIdx > 0)
        {
            TBFishLine fishLineData = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(equipFishLineItemIdx);
            if (fishLineData != null)
            {
                totalDamage = totalDamage + fishLineData.Damage;
            }
        }
        return totalDamage;
    }


    /// <summary>
    /// Uses the same override-or-equipped rule as GetTotalDamage, but for the line slot only. It
    /// returns the table Length, or 0 when no line is selected or its row is missing.
    /// </summary>
    private long GetFishLineLength(long fishLineItemIdx = 0)
    {
        long lineLength = 0;
        EquipItem equipFishLineData = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());
        long equipFishLineItemIdx = 0;

        if (equipFishLineData.IsUse && fishLineItemIdx == 0) equipFishLineItemIdx = equipFishLineData.ItemIdx;
        else equipFishLineItemIdx = fishLineItemIdx;

        if (equipFishLineItemIdx > 0)
        {
            TBFishLine fishLineData = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(equipFishLineItemIdx);
            if (fishLineData != null)
            {
                lineLength = lineLength + fishLineData.Length;
            }
        }
        return lineLength;
    }

    // 상점으로 이동
    public void OnMyBagShopClick()
    {
        // Disables the tapped button so repeated taps cannot open several shops.
        // SetMyBagEnableButton enables it again.
        Transform t = UIButton.current.transform;
        UIButton shopGoButton = t.gameObject.GetComponent<UIButton>();
        shopGoButton.isEnabled = false;

        // If another view covers this one, it is removed first, with IsCheckDontCreateContents set
        // on the manager beforehand.
        bool check = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
        if (!check)
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController());
        }

        // The shop receives the current tab, and shop_create_contents is set to false.
        Dictionary<string, object> intentDic = new Dictionary<string, object>();
        intentDic.Add("item_states", m_myBagStates);
        intentDic.Add("shop_create_contents", false);
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)", intentDic);
        // The shop is created before this view is removed.
        SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }
}
