/*
 * Fills the pre-play equipment screen and handles what its buttons do. Start sets the title from
 * the current map or contest group, depending on the game mode, and sets the fixed labels.
 * CreateContents fills the tool, consumable and booster slots from AppController's equipped data.
 * The auto button sends a request to the server; its callback stores the returned ticket count and
 * then CheckAutoPlay decides whether auto play can turn on, showing a message box if it cannot.
 * Clicking an equipment slot opens a repurchase popup when the equipped item is used up, and
 * otherwise opens the bag on that category.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReadyEquipController : ViewSegmentController {
    public UILabel m_uiTitle;
    public UILabel m_uiWorldMap;
    public UILabel m_uiAquarium;
    public UILabel m_uiItemShop;
    public UILabel m_uiAutoLabel;
    public UILabel m_uiAutoSettingLabel;
    public GameObject m_uiRootToggleOn;
    public GameObject m_uiRootToggleOff;
    public GameObject m_uiLeftFrame;
    public GameObject m_uiRightFrame;
    /// <summary>
    /// Slot i shows AppController.GetEquipTool(i). Each root needs children named "Texture(Icon)",
    /// "Label(Count)" and "Sprite(RedRound)", or the lookups in CreateContents come back empty.
    /// </summary>
    public List<GameObject> m_uiRootEquipTools = new List<GameObject>();
    public List<GameObject> m_uiRootEquipItems = new List<GameObject>();
    /// <summary>
    /// A button's position in this list is cast to Global.ItemType in OnEquipItemClick, so the
    /// order must follow the enum order. The clicked button is matched by its GameObject name.
    /// </summary>
    public List<UIButton> m_uiEquipButtonList = new List<UIButton>();
    /// <summary>
    /// Each root needs a UIButton on itself plus Icon, Count, Enable and Lock children. Slot i
    /// shows GetEquipBooster(i).
    /// </summary>
    public List<GameObject> m_uiEquipBoosters = new List<GameObject>();
    public UIButton m_uiAutoButton;
    public UILabel m_uiAutoCount;
    public UILabel m_uiAutoTime;

    /// <summary>
    /// Set only through EnableToggle. When false, UpdateToggle hides both toggle roots but still
    /// moves the frames.
    /// </summary>
    private bool m_enableToggle;
    private GameRootViewController m_gameRootViewController;
    private bool m_isTweenPosition;
    private float m_offLeftPos = 395;
    private float m_offRightPos = -160;

    void Start() {
        GameMode mode = AppController.Instance.GameMode;
        string text = string.Empty;
        // The default GameMode value takes the same path as Tour, so the title comes from the map
        // table. Any other mode except Contest leaves the title empty.
        if (mode == GameMode.Tour || mode == default(GameMode)) {
            TBMap tbmap = TableManager.Instance.GetMap(AppController.Instance.PlayMapIdx);
            // A missing table row leaves the title as an empty string instead of failing.
            if (tbmap != null)
                text = TableManager.Instance.GetString(tbmap.NameCode);
        } else if (mode == GameMode.Contest) {
            TBContestGroup tbCG = TableManager.Instance.GetContestGroup(AppController.Instance.ContestGroupIdx);
            if (tbCG != null)
                text = TableManager.Instance.GetString(tbCG.NameCode);
        }

        m_uiTitle.text = text;
        // These labels are fixed localized strings looked up by key, so they do not depend on the
        // game mode.
        m_uiWorldMap.text = TableManager.Instance.GetString("ingame_ui_ready_01");
        m_uiAquarium.text = TableManager.Instance.GetString("lobby_menu_main_aqua");
        m_uiItemShop.text = TableManager.Instance.GetString("lobby_menu_main_stroe");
        m_uiAutoLabel.text = TableManager.Instance.GetString("ingame_auto_text_01");
        m_uiAutoSettingLabel.text = TableManager.Instance.GetString("setting_text_01");

    }

    /// <summary>
    /// Refreshes every slot from AppController each time the segment's contents are created, after
    /// the base class has handled the intent.
    /// </summary>
    public override void CreateContents(Dictionary<string, object> intent, OnIntentCallBack intentCallBack)
    {
        base.CreateContents(intent, intentCallBack);
        // Brings the auto-play count label and the timer's visibility up to date before the slots
        // are drawn.
        CheckEquipAutoTime();

     
        // 도구 
        for (int i = 0; i < m_uiRootEquipTools.Count; i++)
        {
            GameObject root = m_uiRootEquipTools[i];
            UITexture uitexIcon = Util.GetComponentInChildren<UITexture>(root, "Texture(Icon)");
            UILabel uilabelCount = Util.GetComponentInChildren<UILabel>(root, "Label(Count)");

            UISprite spriteRedRound = Util.GetComponentInChildren<UISprite>(root, "Sprite(RedRound)");
            // The warning is hidden first because it is turned back on only for a rod or reel with
            // durability at or below zero. A slot whose tool is null skips the rest, so its icon
            // and count keep whatever they showed before.
            spriteRedRound.gameObject.SetActive(false);
            EquipTool equipTool = AppController.Instance.GetEquipTool(i);
            if (equipTool == null) continue;
            if (!equipTool.IsUse)
            {
                uitexIcon.mainTexture = null;
                uilabelCount.text = string.Empty;
            }
            else 
            {
                uitexIcon.mainTexture = ResourceManager.Instance.LoadItemIcon(equipTool.ItemType, equipTool.ItemIdx);
                // Only rod and reel have a durability display. An in-use tool of another type gets
                // its icon, but its count label is not changed.
                if (equipTool.ItemType == Global.ItemType.rod.ToString())
                {
                    TBRodEnchant tbRodEchant = TableManager.Instance.GetRodEnchant(equipTool.ItemIdx);
                    if (tbRodEchant != null)
                    {
                        // Shows current over maximum durability. For example, durability 3 with a
                        // table maximum of 10 reads "3/10".
                        uilabelCount.text = equipTool.Durability.ToString() + "/" + tbRodEchant.Durability.ToString();
                        // Zero or negative durability means the tool is worn out. The same
                        // condition makes OnEquipItemClick open the repurchase popup.
                        if (equipTool.Durability <= 0)
                        {
                            spriteRedRound.gameObject.SetActive(true);
                        }
                    }
                }
                else if (equipTool.ItemType == Global.ItemType.reel.ToString())
                {
                    TBReelEnchant tbReelEnchant = TableManager.Instance.GetReelEnchant(equipTool.ItemIdx);
                    if (tbReelEnchant!= null)
                    {
                        uilabelCount.text = equipTool.Durability.ToString() + "/" + tbReelEnchant.Durability.ToString();
                        if (equipTool.Durability <= 0)
                        {
                            spriteRedRound.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
        // 미끼 
        for (int i = 0; i < m_uiRootEquipItems.Count; i++)
        {
            GameObject root = m_uiRootEquipItems[i];
            UITexture uitexIcon = Util.GetComponentInChildren<UITexture>(root, "Texture(Icon)");
            UILabel uilabelCount = Util.GetComponentInChildren<UILabel>(root, "Label(Count)");
            UILabel uilabelName = Util.GetComponentInChildren<UILabel>(root, "Label(Name)");
            // An empty slot shows its category name in place of an icon. The item type string is
            // compared with the enum member names to choose the localized key.
            EquipItem equipItem = AppController.Instance.GetEquipItem(i);
            if (equipItem == null) continue;
            if (!equipItem.IsUse)
            {
                uitexIcon.mainTexture = null;
                uilabelCount.text = string.Empty;
                string strName = string.Empty;
                // A type that matches none of these four leaves the name label empty.
                if (equipItem.ItemType == Global.ItemType.fish_line.ToString())
                {
                    strName = TableManager.Instance.GetString("mybag_button_06");
                }
                else if (equipItem.ItemType == Global.ItemType.fish_bait.ToString())
                {
                    strName = TableManager.Instance.GetString("mybag_button_04");
                }
                else if (equipItem.ItemType == Global.ItemType.ground_bait.ToString())
                {
                    strName = TableManager.Instance.GetString("mybag_button_05");
                }
                else if (equipItem.ItemType == Global.ItemType.boost.ToString())
                {
                    strName = TableManager.Instance.GetString("mybag_button_07");
                }
                uilabelName.text = strName;
            }
            else
            {
                uitexIcon.mainTexture = ResourceManager.Instance.LoadItemIcon(equipItem.ItemType.ToString(), equipItem.ItemIdx);
                // The name is cleared so that a category name set while the slot was empty does
                // not stay next to the icon.
                uilabelName.text = string.Empty;
                if (equipItem.ItemType == Global.ItemType.fish_line.ToString())
                {
                    TBFishLine tbFishLine = TableManager.Instance.GetFishLine(equipItem.ItemIdx);
                    if (tbFishLine != null)
                    {
                        // The count text has two spaces after the x; for example, 5 items reads "x
                        // 5". The table row is only checked to exist, and a missing row leaves the
                        // label unchanged.
                        uilabelCount.text = "x  " + equipItem.ItemCount.ToString();
                    }
                }
                else if (equipItem.ItemType == Global.ItemType.fish_bait.ToString())
                {
                    TBFishBait tbFishBait = TableManager.Instance.GetFishBait(equipItem.ItemIdx);
                    if (tbFishBait != null)
                    {
                        uilabelCount.text = "x  " + equipItem.ItemCount.ToString();
                    }
                }
                else if (equipItem.ItemType == Global.ItemType.ground_bait.ToString())
                {
                    TBGroundBait tbGroundBait = TableManager.Instance.GetGroundBait(equipItem.ItemIdx);
                    if (tbGroundBait != null)
                    {
                        uilabelCount.text = "x  " + equipItem.ItemCount.ToString();
                    }
                }
            }
        }
        // 부스터 
        for (int i = 0; i < m_uiEquipBoosters.Count; i++)
        {
            GameObject root = m_uiEquipBoosters[i];
            UITexture uitexIcon = Util.GetComponentInChildren<UITexture>(root, "Texture(Icon)");
            UILabel uilabelCount = Util.GetComponentInChildren<UILabel>(root, "Label(Count)");
            UILabel uilabelEnable = Util.GetComponentInChildren<UILabel>(root, "Label(Enable)");
            UISprite uilockSprite = Util.GetComponentInChildren<UISprite>(root, "Sprite(Lock)");
            UIButton btn = root.GetComponent<UIButton>();
            // All four children start hidden. Each case below turns on only the ones it needs.
            uitexIcon.gameObject.SetActive(false);
            uilabelCount.gameObject.SetActive(false);
            uilabelEnable.gameObject.SetActive(false);
            uilockSprite.gameObject.SetActive(false);

            EquipItem equipItem = AppController.Instance.GetEquipBooster(i);
            // A null booster skips the lock check too, so its button state stays as it was and the
            // slot shows nothing.
            if (equipItem == null) continue;
            // Only the first UserItemBoosterCount slots are unlocked. With a count of 2, slots 0
            // and 1 are clickable, and slot 2 and later are disabled with the lock sprite shown.
            if (i < AppController.Instance.UserItemBoosterCount)
            {
                btn.isEnabled = true;

                if (!equipItem.IsUse)
                {
                    // An unlocked slot with nothing equipped shows only the localized enable
                    // prompt.
                    uilabelEnable.gameObject.SetActive(true);
                    uilabelEnable.text = TableManager.Instance.GetString("ingame_ui_ready_06");
                }
                else
                {
                    uitexIcon.gameObject.SetActive(true);
                    uilabelCount.gameObject.SetActive(true);
                    uitexIcon.mainTexture = ResourceManager.Instance.LoadItemIcon(equipItem.ItemType.ToString(), equipItem.ItemIdx);
                    if (equipItem.ItemType == Global.ItemType.boost.ToString())
                    {
                        TBBooster tbBooter = TableManager.Instance.GetBooster(equipItem.ItemIdx);
                        if (tbBooter != null)
                        {
                            uilabelCount.text = "x  " + equipItem.ItemCount.ToString();
                        }
                    }
                }
            }
            else
            {
                btn.isEnabled = false;
                uilockSprite.gameObject.SetActive(true);
            }
        }
        
    }

    public void OnAutoClick()
    {
        // The button stays disabled until ItemClearCountCallBack re-enables it on either result,
        // which stops repeat requests while one is pending.
        m_uiAutoButton.isEnabled = false;
        long uIdx = AppController.Instance.UIdx;
        string admitCode = AppController.Instance.AdmitCode;
        Brateto.Network.Packet.ItemClearCount(uIdx, admitCode, ItemClearCountCallBack);
    }

    /// <summary>
    /// The JSON values are unboxed straight to long, so "code" and "time_pass" must come back boxed
    /// as long or the cast throws.
    /// </summary>
    void ItemClearCountCallBack(IDictionary json)
    {
        long code = (long)json["code"];
        // The time_pass field is read only when code is 1000. Any other code re-enables the button
        // and hands the response to the default error handler.
        if (code == 1000)
        {
            long timePass = (long)json["time_pass"];
            // The count is stored before CheckAutoPlay runs because CheckAutoPlay reads
            // ClearTicketCount to decide.
            AppController.Instance.ClearTicketCount = timePass;
            if (timePass <= 0)
            {
                // With no tickets, CheckAutoPlay is called only for its message box. Both of its
                // failing branches already set IsAutoPlay to false.
                CheckAutoPlay();
            }
            else
            {
                AppController.Instance.IsAutoPlay = CheckAutoPlay();
            }
            m_uiAutoButton.isEnabled = true;
        }
        else
        {
            m_uiAutoButton.isEnabled = true;
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Checks the auto count first and then the ticket count, and returns true only when both are
    /// above zero. For example, AutoCount 0 with 5 tickets shows the VIP message, and AutoCount 3
    /// with 0 tickets shows the ticket message with a shop shortcut.
    /// </summary>
    public bool CheckAutoPlay()
    {
        bool ret = false;
        if (AppController.Instance.AutoCount <= 0)
        {
            SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
            m_uiAutoCount.text = AppController.Instance.AutoCount.ToString();

            string title = TableManager.Instance.GetString("ingame_ui_ready_05");
            string vip_effect = TableManager.Instance.GetString("lobby_vip_text_02");
            string msg = TableManager.Instance.GetString("system_message_emety", vip_effect);
            UIMessageBoxController.DelegateOk ok = delegate()
            {
                // 아무일 없음
            };
            // The OK handler does nothing and no cancel handler is passed, so this box only
            // informs the player.
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, msg, ok, null, Global.MessageBoxType.message_default);
        }
        else if (AppController.Instance.ClearTicketCount <= 0)
        {
            SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
            m_uiAutoCount.text = AppController.Instance.AutoCount.ToString(); ;
            string title = TableManager.Instance.GetString("ingame_ui_ready_05");
            string item_name = TableManager.Instance.GetString("name_item_ticket_timepas");
            string msg = TableManager.Instance.GetString("system_message_emety", item_name);
            msg += "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");
            UIMessageBoxController.DelegateOk ok = delegate()
            {
                // 넘어간다 상점으로
                Dictionary<string,object> contents = new Dictionary<string,object>();
                // Opens the shop on the ticket category, and passes false for
                // "shop_create_contents".
                contents.Add("item_states", Global.ItemType.ticket);
                contents.Add("shop_create_contents", false);
                SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)",contents,null);

            };

            UIMessageBoxController.DelegateCancel cancel = delegate()
            {
                // 아무일 없음
            };
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, msg, ok, cancel, Global.MessageBoxType.message_default);



        }
        else
        {
            // Only the success branch enables the button here. On failure the button's state is
            // left to the caller.
            m_uiAutoButton.isEnabled = true;
            ret = true;
            m_uiAutoCount.text = AppController.Instance.AutoCount.ToString();
        }
        return ret;
    }

    

    /// <summary>
    /// The "on" root is visible while the frames are expanded, so clicking it collapses them.
    /// </summary>
    public void OnToggleOnClick()
    {
        UpdateToggle(false);
    }

    public void OnToggleOffClick()
    {
        UpdateToggle(true);
    }

    /// <summary>
    /// Every branch plays both frames' TweenPosition forward for true and in reverse for false, so
    /// both frames need that component. m_enableToggle only decides which toggle root is shown;
    /// when it is false, both are hidden.
    /// </summary>
    public void UpdateToggle(bool on)
    {
        if (m_enableToggle)
        {
            if (on)
            {
                m_uiRootToggleOn.SetActive(true);
                m_uiRootToggleOff.SetActive(false);

                TweenPosition tt1 = m_uiLeftFrame.GetComponent<TweenPosition>();
                TweenPosition tt2 = m_uiRightFrame.GetComponent<TweenPosition>();

                tt1.PlayForward();
                tt2.PlayForward();


            }
            else
            {
                m_uiRootToggleOn.SetActive(false);
                m_uiRootToggleOff.SetActive(true);

                TweenPosition tt1 = m_uiLeftFrame.GetComponent<TweenPosition>();
                TweenPosition tt2 = m_uiRightFrame.GetComponent<TweenPosition>();

                tt1.PlayReverse();
                tt2.PlayReverse();

            }
        }
        else
        {
            m_uiRootToggleOn.SetActive(false);
            m_uiRootToggleOff.SetActive(false);

            if (on)
            {
                TweenPosition tt1 = m_uiLeftFrame.GetComponent<TweenPosition>();
                TweenPosition tt2 = m_uiRightFrame.GetComponent<TweenPosition>();

                tt1.PlayForward();
                tt2.PlayForward();
            }
            else
            {
                TweenPosition tt1 = m_uiLeftFrame.GetComponent<TweenPosition>();
                TweenPosition tt2 = m_uiRightFrame.GetComponent<TweenPosition>();

                tt1.PlayReverse();
                tt2.PlayReverse();
            }
        }
    }

    /// <summary>
    /// Only stores the flag. The toggle roots' visibility changes on the next UpdateToggle call.
    /// </summary>
    public void EnableToggle(bool enable)
    {
        m_enableToggle = enable;
    }

    public void OnGoAquariumClick()
    {
        // These navigation handlers open a panel by name and pass no contents or callback.
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIWaterTank)", null, null);
    }

    public void OnGoWorldMapClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIWorldMap)", null, null);
    }

    public void OnGoShopClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)", null, null);
    }

    /// <summary>
    /// With isCheckRootView set, the button comes from the list by index. Otherwise it is NGUI's
    /// UIButton.current, the button being clicked, which is only set during a click callback.
    /// </summary>
    public void OnEquipItemClick(int buttonIndex =0, bool isCheckRootView = false)
    {
        Transform obj = null;
        if (isCheckRootView)
        {
            obj = m_uiEquipButtonList[buttonIndex].gameObject.transform;
        }
        else
        {
            obj = UIButton.current.transform;
        }
        
        if (obj != null)
        { 
            string tableName = obj.gameObject.name;
            // Stays rod when no listed button matches the name. If several names match, the last
            // match wins.
            Global.ItemType itemState = Global.ItemType.rod;
            for (int i = 0; i < m_uiEquipButtonList.Count; i++)
            {
                if (m_uiEquipButtonList[i].name == tableName)
                {
                    // Both branches give the ItemType whose value equals the index i. For example,
                    // with 5 buttons, index 4 gives (ItemType)4.
                    if (i == m_uiEquipButtonList.Count - 1)
                    {
                        itemState = (Global.ItemType)m_uiEquipButtonList.Count - 1;
                    }
                    else
                    {
                        itemState = (Global.ItemType)i;
                    }
                }
            }

            // All four are fetched whatever was clicked, and the branch below dereferences them,
            // so each must exist when its category is chosen.
            EquipTool equipRodTool = AppController.Instance.GetEquipTool(Global.ItemType.rod.ToString());
            EquipTool equipReelTool = AppController.Instance.GetEquipTool(Global.ItemType.reel.ToString());
            EquipItem equipFishLine = AppController.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());
            EquipItem equipFishBait= AppController.Instance.GetEquipItem(Global.ItemType.fish_bait.ToString());
            
            bool repurchase = false;
            EquipTool repurchaseTool = null;
            EquipItem repurchaseItem = null;
            if (itemState == Global.ItemType.rod)
            {
                // Repurchase needs the item to be in use and worn out or empty. For example, a rod
                // in use with durability 0 opens the popup, while a rod with durability 0 that is
                // not in use opens the bag.
                if ( equipRodTool.IsUse == true && equipRodTool.Durability <= 0)
                {
                    repurchase = true;
                    repurchaseTool = equipRodTool;
                }
            }
            else if (itemState == Global.ItemType.reel)
            {
                if (equipReelTool.IsUse == true && equipReelTool.Durability <= 0)
                {
                    repurchase = true;
                    repurchaseTool = equipReelTool;
                }
            }
            else if (itemState == Global.ItemType.fish_line)
            {
                if (equipFishLine.IsUse == true && equipFishLine.ItemCount <= 0)
                {
                    repurchase = true;
                    repurchaseItem = equipFishLine;
                }
            }
            else if (itemState == Global.ItemType.fish_bait)
            {
                if (equipFishBait.IsUse == true && equipFishBait.ItemCount <= 0)
                {
                    repurchase = true;
                    repurchaseItem = equipFishBait;
                }
            }
            else if (itemState == Global.ItemType.ground_bait)
            {
                // Ground bait, boost and any other category always go to the bag.
                repurchase = false;
            }

            if (repurchase)
            {
                SetRePurchasePopup(itemState, repurchaseTool, repurchaseItem);
            }
            else
            {
                goMyBag(itemState);
            }
          
        }

    }

    /// <summary>
    /// A tool takes precedence over an item. If both are null, the popup gets zeros and an empty
    /// type string.
    /// </summary>
    private void SetRePurchasePopup(Global.ItemType itemState, EquipTool equipTool = null, EquipItem equipItem = null)
    {
        long userItemIdx = 0;
        long itemIdx = 0;
        long itemCount = 0;
        string itemType = string.Empty;

        if (equipTool != null)
        {
            userItemIdx = equipTool.Idx;
            itemIdx = equipTool.ItemIdx;
            // For tools, the remaining durability goes into the same count field that items use
            // for their quantity.
            itemCount = equipTool.Durability;
            itemType = equipTool.ItemType;     
        }
        else if (equipItem != null)
        {
            userItemIdx = equipItem.Idx;
            itemIdx = equipItem.ItemIdx;
            itemCount = equipItem.ItemCount;
            itemType = equipItem.ItemType.ToString();
        }

        // Reuses the single ReadyEquipData component on the root view, so each call overwrites the
        // previous values before the popup receives the component.
        ReadyEquipData readyEquip = RootView.GetComponent<ReadyEquipData>();
        readyEquip.m_userItemIdx = userItemIdx;
        readyEquip.m_itemIdx = itemIdx;
        readyEquip.m_itemCount = itemCount;
        readyEquip.m_itemType = itemType;
        readyEquip.m_itemState = itemState;

        Dictionary<string, object> contents = new Dictionary<string, object>();
        contents.Add("ready_equip", readyEquip);
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(RePurchaseInfoPopup)", contents, null);
    }

    /// <summary>
    /// Opens the bag filtered to the given category through the "item_states" key, the same key the
    /// shop and booster paths use.
    /// </summary>
    private void goMyBag(Global.ItemType itemState)
    {
        Dictionary<string, object> contents = new Dictionary<string, object>();
        contents.Add("item_states", itemState);
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIMyBag)", contents, null);
    }

    /// <summary>
    /// Boosters skip the repurchase check and always open the bag on the boost category.
    /// </summary>
    public void OnEquipItemBoosterClick()
    {
        Dictionary<string, object> contents = new Dictionary<string, object>();
        contents.Add("item_states", Global.ItemType.boost);
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIMyBag)", contents, null);
    }

    public void OnAutoSettingClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIAutoSettingPopup)", null, null);
    }

    /// <summary>
    /// The timer text changes only while the auto count is below the maximum. At the maximum the
    /// old text stays, but CheckEquipAutoTime hides the label. The timer value is cast to int,
    /// which drops any fraction.
    /// </summary>
    public void SetEquipAutoTime()
    {
        if (AppController.Instance.AutoCount < AppController.Instance.MaxAutoCount)
        {
            m_uiAutoTime.text =  Util.GetFormatTimeHour((int)ScheduleManager.Instance.AutoTimer);
        }

    }

    /// <summary>
    /// Shows the current auto count, and shows the timer only while the count is below the maximum.
    /// </summary>
    public void CheckEquipAutoTime()
    {
        m_uiAutoCount.text = AppController.Instance.AutoCount.ToString();
        if (AppController.Instance.AutoCount < AppController.Instance.MaxAutoCount)
        {
            m_uiAutoTime.gameObject.SetActive(true);
        }
        else
        {
            m_uiAutoTime.gameObject.SetActive(false);
        }
    }
}
