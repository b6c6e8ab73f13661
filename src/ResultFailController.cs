/*
 * Builds the result screen shown after a fish escapes and handles the player's next step: retry,
 * give up or open the shop. CreateContents reads the throw data for the current game mode from the
 * intent and fills in the fish's rarity and name. It can also spawn an escaping fish model, which
 * HideContents unloads later. It then may show one help popup (a fail reason, an enchant tip or an
 * evolution tip), chosen from the user level and per-device show counters kept in PlayerPrefs.
 * Retry is gated by contest state, cash, equipment and hooks, and the screen closes by setting
 * IntentReturn to a "retry" or "giveup" flag before HideContents.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result-fail view segment; its labels and buttons are assigned from the scene, and the public
/// click handlers are wired to its buttons.
/// </summary>
public class ResultFailController : ViewSegmentController
{
    public UILabel m_uiFishGrade = null;
    public UILabel m_uiFishName = null;
    public UILabel m_uiTip = null;
    public UIButton m_uiGoShopButton = null;
    public UILabel m_uiGoShop = null;
    public UILabel m_uiGiveUp = null;
    public UIButton m_uiRetryButton = null;
    public UILabel m_uiRetry = null;
    public UILabel m_uiRetryCash = null;

    /// <summary>
    /// When false, the next ShowFailHelper call skips every help popup and sets the flag back to
    /// true, so one SetResultFailText(tip, false) call suppresses popups for only one result.
    /// </summary>
    private bool m_isShowFailPopup = true;
    /// <summary>
    /// Escaping fish model spawned by SetResultFail; kept here so HideContents can unload it, and
    /// null when none was loaded.
    /// </summary>
    private GameObject m_fishRun = null;
    /// <summary>
    /// Contest-open flag, set from outside through IsContestOpen; a value below 1 makes
    /// OnRetryClick send the player back to the lobby instead of retrying in contest mode.
    /// </summary>
    [SerializeField]
    private long m_isContestOpen = 0;
    public long IsContestOpen { set { this.m_isContestOpen = value; } }

    // override
    void Start()
    {
        // Button captions and the retry price come from the string and global tables, so they
        // follow the current table data.
        this.InitText();
    }

    /// <summary>
    /// Fills the screen from the intent passed in by the view manager, then sets the retry button
    /// state.
    /// </summary>
    public override void CreateContents(Dictionary<string, object> intent, OnIntentCallBack intentCallBack)
    {
        // The base call must run first, because the lookups below read this.Intent.
        base.CreateContents(intent, intentCallBack);

        // set fail script
        if (null != this.Intent)
        {
            // Only the throw-data key for the current mode is read, so a payload under another
            // mode's key is ignored; other modes show no fish and no popup.
            GameMode gameMode = SingletonMonoBehaviour<AppController>.Instance.GameMode;
            if (gameMode == GameMode.Tour)
            {
                if (this.Intent.ContainsKey("fishing_throw_data") == true)
                {
                    FishingThrowData fishingThrowData = (FishingThrowData)this.Intent["fishing_throw_data"];
                    this.SetResultFail(fishingThrowData, null);
                }
            }
            else if (gameMode == GameMode.Contest)
            {
                if (this.Intent.ContainsKey("contest_throw_data") == true)
                {
                    ContestThrowData contestThrowData = (ContestThrowData)this.Intent["contest_throw_data"];
                    this.SetResultFail(null, contestThrowData);
                }
            }
            else if (gameMode == GameMode.Test)
            {
                if (this.Intent.ContainsKey("test_throw_data") == true)
                {
                    TestThrowData testThrowData = (TestThrowData)this.Intent["test_throw_data"];
                    this.SetResultFail(null, null, testThrowData);
                }
            }
        }

        // Runs even when the intent is null or holds no throw data, so the retry button state is
        // always refreshed.
        this.InitButton();
    }

    // override
    public override void HideContents()
    {
        // Unloading the spawned fish here keeps models from piling up over repeated failures; the
        // field is cleared so a second hide does not unload it twice.
        base.HideContents();

        if (null != this.m_fishRun)
        {
            SingletonMonoBehaviour<ResourceManager>.Instance.UnLoad(this.m_fishRun);
            this.m_fishRun = null;
        }
    }

    private void InitText()
    {
        this.m_uiGoShop.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_stroe");
        this.m_uiGiveUp.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_fail_02");
        this.m_uiRetry.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_fail_01");
        // The same global value is charged in OnRetryClick, so the label and the cash check stay
        // in step.
        this.m_uiRetryCash.text = "x " + SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("retry_fishing_price");
    }

    /// <summary>
    /// Takes the grade index from the first non-null throw data (tour, then contest, then test);
    /// with all three null it returns before touching any label or popup.
    /// </summary>
    private void SetResultFail(FishingThrowData fishingThrowData, ContestThrowData contestThrowData, TestThrowData testThrowData = null)
    {
        long fishGrade = 0;
        if (null != fishingThrowData)
        {
            fishGrade = fishingThrowData.m_fishGradeIdx;
        }
        else if (null != contestThrowData)
        {
            fishGrade = contestThrowData.m_fishGradeIdx;
        }
        else if (null != testThrowData)
        {
            // Only test mode overwrites the tip with a fixed table string; the other modes keep
            // whatever tip is already on the label.
            this.m_uiTip.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_fail_des_01");
            fishGrade = testThrowData.m_fishGradeIdx;
        }
        else
        {
            return;
        }

        // Grade index maps to a grade row, whose FishIdx maps to the fish row; a missing grade
        // skips both the labels and the fish model, but the help popup logic below still runs.
        TBFishGrade tbFishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGrade);
        if (null != tbFishGrade)
        {
            TBFish tbFish = SingletonMonoBehaviour<TableManager>.Instance.GetFish(tbFishGrade.FishIdx);
            if (null != tbFish)
            {
                this.m_uiFishGrade.text = Util.GetRare((int)tbFish.Rare);
                this.m_uiFishName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFish.NameCode);
            }

            // The fish model is only spawned when the caller supplies an anchor transform under
            // "fish_run_transform".
            if (Intent.ContainsKey("fish_run_transform") == true)
            {
                Transform fishRunTransform = (Transform)Intent["fish_run_transform"];
                GameObject fishRun = SingletonMonoBehaviour<ResourceManager>.Instance.LoadFishRun(fishGrade);
                if (null != fishRun)
                {
                    // The anchor is reset to (0,0,2) with no rotation and its "run" animation is
                    // started, then the fish is placed on it at 90 degrees yaw and 1.5x scale.
                    // Parenting it last makes it follow the animated anchor.
                    fishRunTransform.transform.position = new Vector3(0, 0, 2);
                    fishRunTransform.transform.rotation = Quaternion.identity;
                    Animation anim = fishRunTransform.GetComponent<Animation>();
                    anim.Play("run");
                    fishRun.transform.position = fishRunTransform.position;
                    fishRun.transform.eulerAngles = new Vector3(0, 90, 0);
                    fishRun.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                    this.m_fishRun = fishRun;
                    this.m_fishRun.transform.parent = fishRunTransform;
                }
            }
        }

        this.ShowFailHelper();
    }

    /// <summary>
    /// Chooses at most one help popup. It is skipped during auto play, while the tutorial check
    /// flag is set, or when SetResultFailText turned popups off.
    /// </summary>
    private void ShowFailHelper()
    {
        bool isAutoPlay = SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay;

        if (this.m_isShowFailPopup == true && isAutoPlay == false)
        {
            if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial == false)
            {
                // Each counter holds how many times that tip has been shown on this device, and
                // the tip stops after three showings. A missing key reads as 0.
                int showEnchantPopupCount = PlayerPrefs.GetInt("fishing_fail_enchant_popup", 0);
                int showEnchantPopupMaxCount = 3;
                int showEvolutionPopupCount = PlayerPrefs.GetInt("fishing_fail_evolution_popup", 0);
                int showEvolutionPopupMaxCount = 3;
                long userLevel = SingletonMonoBehaviour<AppController>.Instance.Level;
                long showPopupLimitLevel = 10;
                long showEnchantPossibleMinLevel = 4;
                long showEvolutionPossibleMinLevel = 5;

                bool isShowFishFailReasonPopup = false;
                bool isShowEnchantPopup = false;
                bool isShowEvolutionPopup = false;
                // Levels 1 to 9 fall back to the fail-reason popup when no tip is due. From level
                // 10 up, they get no popup at all in that case.
                if (userLevel < showPopupLimitLevel) // 10레벨 이하 유저는
                {
                    if (showEnchantPopupCount < showEnchantPopupMaxCount || showEvolutionPopupCount < showEvolutionPopupMaxCount) // 보여주지 않은 팝업이 있다면
                    {
                        // The enchant tip needs a level above 4 and the evolution tip a level
                        // above 5. For example, at level 5 with both counters at 0, only the
                        // enchant tip qualifies. At level 4, neither qualifies, so a level-4
                        // player gets the fail-reason popup.
                        if (showEnchantPopupCount < showEnchantPopupMaxCount && showEnchantPossibleMinLevel < userLevel) // 인첸트 팝업만 보여줘야 하는 상황
                        {
                            isShowEnchantPopup = true;
                        }

                        if (showEvolutionPopupCount < showEvolutionPopupMaxCount && showEvolutionPossibleMinLevel < userLevel) // 진화 팝업만 보여줘야 하는 상황
                        {
                            isShowEvolutionPopup = true;
                        }

                        if (isShowEnchantPopup == true || isShowEvolutionPopup == true)
                        {
                            if (isShowEnchantPopup == true && isShowEvolutionPopup == true) // 인첸트, 진화 팝업 둘중 하나만 보여줌
                            {
                                // Range(0, 2) on integers returns 0 or 1, so each tip has an even
                                // chance when both are due.
                                int randomShowNumber = UnityEngine.Random.Range(0, 2);
                                if (randomShowNumber == 0)
                                {
                                    isShowEnchantPopup = true;
                                    isShowEvolutionPopup = false;
                                }
                                else if (randomShowNumber == 1)
                                {
                                    isShowEnchantPopup = false;
                                    isShowEvolutionPopup = true;
                                }
                            }
                        }
                        else
                        {
                            isShowFishFailReasonPopup = true;
                            isShowEnchantPopup = false;
                            isShowEvolutionPopup = false;
                        }
                    }
                    else
                    {
                        isShowFishFailReasonPopup = true;
                        isShowEnchantPopup = false;
                        isShowEvolutionPopup = false;
                    }
                }
                else // 10레벨 이상 유저
                {
                    // Same selection as the low-level branch, except that the no-tip cases below
                    // leave every flag false.
                    if (showEnchantPopupCount < showEnchantPopupMaxCount || showEvolutionPopupCount < showEvolutionPopupMaxCount) // 보여주지 않은 팝업이 있다면
                    {
                        if (showEnchantPopupCount < showEnchantPopupMaxCount && showEnchantPossibleMinLevel < userLevel) // 인첸트 팝업만 보여줘야 하는 상황
                        {
                            isShowEnchantPopup = true;
                        }

                        if (showEvolutionPopupCount < showEvolutionPopupMaxCount && showEvolutionPossibleMinLevel < userLevel) // 진화 팝업만 보여줘야 하는 상황
                        {
                            isShowEvolutionPopup = true;
                        }

                        if (isShowEnchantPopup == true || isShowEvolutionPopup == true)
                        {
                            if (isShowEnchantPopup == true && isShowEvolutionPopup == true) // 인첸트, 진화 팝업 둘중 하나만 보여줌
                            {
                                int randomShowNumber = UnityEngine.Random.Range(0, 2);
                                if (randomShowNumber == 0)
                                {
                                    isShowEnchantPopup = true;
                                    isShowEvolutionPopup = false;
                                }
                                else if (randomShowNumber == 1)
                                {
                                    isShowEnchantPopup = false;
                                    isShowEvolutionPopup = true;
                                }
                            }
                        }
                        else
                        {
                            isShowFishFailReasonPopup = false;
                            isShowEnchantPopup = false;
                            isShowEvolutionPopup = false;
                        }
                    }
                    else
                    {
                        isShowFishFailReasonPopup = false;
                        isShowEnchantPopup = false;
                        isShowEvolutionPopup = false;
                    }
                }

                // The checks are ordered, so the fail-reason popup wins over the tips. Only the
                // chosen tip's counter is passed on to be incremented.
                if (isShowFishFailReasonPopup == true)
                {
                    this.ShowFailReasonPopup();
                }
                else if (isShowEnchantPopup == true)
                {
                    this.ShowEnchantPopup(showEnchantPopupCount, Global.ShowFailQuickPopupType.show_popup_enchant);
                }
                else if (isShowEvolutionPopup == true)
                {
                    this.ShowEvolutionPopup(showEvolutionPopupCount, Global.ShowFailQuickPopupType.show_popup_evolution);
                }
            }
        }
        else
        {
            // Restores the default so the suppression set by SetResultFailText covers only this
            // one result.
            this.m_isShowFailPopup = true;
        }
    }

    private void InitButton()
    {
        // RetryCount is read only here, when the contents are created, so the button does not
        // update if the count changes while the screen is open.
        if (0 < SingletonMonoBehaviour<AppController>.Instance.RetryCount)
        {
            this.m_uiRetryButton.isEnabled = true;
        }
        else
        {
            this.m_uiRetryButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Contest retries need an open contest. Otherwise the retry price in cash is checked, then the
    /// equipment and hooks. Only when every check passes does the screen close with a retry intent.
    /// </summary>
    public void OnRetryClick()
    {
        if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Contest && this.m_isContestOpen < 1)
        {
            // Auto play is stopped before the message box so it cannot act again while the box is
            // open.
            if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay)
            {
                SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
            }

            // Confirming clears the schedule manager's auto-count state and callback, restores
            // normal time scale and loads the lobby. There is no cancel handler, so the box offers
            // no way to stay.
            UIMessageBoxController.DelegateOk okEvent = delegate ()
            {
                SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckAutoCount = false;
                SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateAutoCallBack = null;

                SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
                Time.timeScale = 1;
                SingletonMonoBehaviour<AppController>.Instance.LoadLevel("Lobby");
            };

            string closeMessageBoxTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
            string closeMessageBoxContent = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_ui_text_02");
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(closeMessageBoxTitle, closeMessageBoxContent, okEvent, null, Global.MessageBoxType.message_default);
        }
        else
        {
            // 캐쉬 확인 필요
            long keepBaitPrice = SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("retry_fishing_price");
            // If cash is below the retry price, a refill prompt opens the cash store on OK, and
            // the retry does not go ahead.
            if (SingletonMonoBehaviour<AppController>.Instance.Cash < keepBaitPrice)
            {
                string refillTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
                string cash = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_cash");
                string refillContent = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", cash) + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");
                UIMessageBoxController.DelegateOk okEvent = delegate ()
                {
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UICashStore)", null);
                    // The flag is set on the view manager right after the store is created; its
                    // effect depends on ViewControllerManager.
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
                };
                UIMessageBoxController.DelegateCancel cancelEvent = delegate ()
                {
                 
                };
                SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(refillTitle, refillContent, okEvent, cancelEvent, Global.MessageBoxType.message_default);
            }
            else
            {
                // CheckRetry returns true when it has shown a purchase or hook prompt, and in that
                // case this screen stays open.
                bool isCheck = this.CheckRetry();

                if (false == isCheck)
                {
                    // The string "true" under "retry" is what the caller receives through
                    // IntentReturn once HideContents runs.
                    Dictionary<string, object> intent = new Dictionary<string, object>();
                    intent.Add("retry", "true");
                    this.IntentReturn = intent;
                    this.HideContents();
                }
            }
        }
    }

    public void OnGoShopClick()
    {
        // Opens the shop over this screen without closing it or setting a return intent.
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShop)", null);
    }

    public void OnGiveUpClick()
    {
        // Giving up resets the victory count to 0 before the screen closes with a "giveup" intent.
        SingletonMonoBehaviour<AppController>.Instance.VictoryCount = 0;

        Dictionary<string, object> intent = new Dictionary<string, object>();
        intent.Add("giveup", "true");
        this.IntentReturn = intent;
        this.HideContents();
    }

    public void ResultAutoGamePlay()
    {
        // During auto play a failed result is always treated as giving up, never as a retry.
        this.OnGiveUpClick();
    }

    /// <summary>
    /// Returns true when retry must be blocked. The first unusable item is found in the order rod,
    /// reel, line, bait, then hooks. Rod and reel count as unusable when unused or at durability 0.
    /// Line and bait count as unusable when unused or at count 0.
    /// </summary>
    private bool CheckRetry()
    {
        EquipTool equipRod = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
        EquipTool equipReel = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
        EquipItem equipLine = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());
        EquipItem equipBait = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_bait.ToString());
        long equipHook = SingletonMonoBehaviour<AppController>.Instance.Hook;

        // 구매 팝업이 필요한지 체크
        bool isRePurchase = false;
        Global.ItemType states = Global.ItemType.rod;
        // The reel is also carried in rsRod, because both are EquipTool. Bait shares reLine with
        // the line for the same reason.
        EquipTool rsRod = null;
        EquipItem reLine = null;
        if (equipRod.IsUse == false || equipRod.Durability < 1)
        {
            isRePurchase = true;
            states = Global.ItemType.rod;
            rsRod = equipRod;
        }
        else if (equipReel.IsUse == false || equipReel.Durability < 1)
        {
            isRePurchase = true;
            states = Global.ItemType.reel;
            rsRod = equipReel;
        }
        else if (equipLine.IsUse == false || equipLine.ItemCount < 1)
        {
            isRePurchase = true;
            states = Global.ItemType.fish_line;
            reLine = equipLine;
        }
        else if (equipBait.IsUse == false || equipBait.ItemCount < 1)
        {
            isRePurchase = true;
            states = Global.ItemType.fish_bait;
            reLine = equipBait;
        }
        else if (equipHook < 1)
        {
            // Running out of hooks blocks retry with no item selected; states stays rod and both
            // item slots stay null.
            isRePurchase = true;
        }
        else
        {
            isRePurchase = false;
        }

        // With hooks left, the repurchase popup is shown for the failing item. With no hooks, the
        // hook store prompt below replaces it even when an item also failed. For example, a broken
        // rod with 0 hooks gives the hook prompt.
        if (isRePurchase == true && 0 < equipHook)
        {
            this.SetRePurchasePopup(states, rsRod, reLine);
        }
        else if (isRePurchase == true && equipHook < 1)
        {
            string refillTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
            string hook = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_hook");
            string refillContent = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", hook) + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");
            UIMessageBoxController.DelegateOk okEvent = delegate ()
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIHookStore)", null);
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
            };
            UIMessageBoxController.DelegateCancel cancelEvent = delegate ()
            {
                
            };
            // This prompt uses the ads-hook message box type, unlike the cash prompt in
            // OnRetryClick.
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(refillTitle, refillContent, okEvent, cancelEvent, Global.MessageBoxType.message_ads_hook);
        }

        return isRePurchase;
    }
    
    /// <summary>
    /// Copies the failing item into the ReadyEquipData component on RootView and opens the
    /// repurchase popup with it under "ready_equip". That component is shared, so the previous
    /// values are overwritten.
    /// </summary>
    private void SetRePurchasePopup(Global.ItemType itemState, EquipTool equipTool = null, EquipItem equipItem = null)
    {
        long userItemIdx = 0;
        long itemIdx = 0;
        long itemCount = 0;
        string itemType = string.Empty;

        // A tool reports durability as its count, and an item reports its stack count. If both are
        // null, the zero and empty defaults are written.
        if (null != equipTool)
        {
            userItemIdx = equipTool.Idx;
            itemIdx = equipTool.ItemIdx;
            itemCount = equipTool.Durability;
            itemType = equipTool.ItemType;
        }
        else if (null != equipItem)
        {
            userItemIdx = equipItem.Idx;
            itemIdx = equipItem.ItemIdx;
            itemCount = equipItem.ItemCount;
            itemType = equipItem.ItemType.ToString();
        }

        ReadyEquipData readyEquipData = this.RootView.GetComponent<ReadyEquipData>();
        readyEquipData.m_userItemIdx = userItemIdx;
        readyEquipData.m_itemIdx = itemIdx;
        readyEquipData.m_itemCount = itemCount;
        readyEquipData.m_itemType = itemType;
        readyEquipData.m_itemState = itemState;

        Dictionary<string, object> readyEquipDataIntent = new Dictionary<string, object>();
        readyEquipDataIntent.Add("ready_equip", readyEquipData);
        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(RePurchaseInfoPopup)", readyEquipDataIntent);
    }
    
    /// <summary>
    /// Sets the tip label and whether the next ShowFailHelper may show popups; ShowFailReasonPopup
    /// later reads this tip back from the label.
    /// </summary>
    public void SetResultFailText(string tip, bool isShowFailPopup = true)
    {
        this.m_uiTip.text = tip;
        this.m_isShowFailPopup = isShowFailPopup;
    }

    private void ShowFailReasonPopup()
    {
        // 어떤 이유로 물고기가 도망가는지 알려주는 팝업
        string closeMessageBoxTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
        // The popup body is the label's current text, so it shows whatever tip was last set by
        // SetResultFailText or by test-mode SetResultFail.
        string closeMessageBoxContent = this.m_uiTip.text;
        UIMessageBoxController.DelegateOk okEvent = delegate ()
        {
            // 텍스트 정보만 사용, 처리 불필요
        };
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(closeMessageBoxTitle, closeMessageBoxContent, okEvent, null, Global.MessageBoxType.message_default);
    }

    private void ShowEnchantPopup(int showEnchantPopupCount, Global.ShowFailQuickPopupType showFailQuickPopupType)
    {
        // 인첸트 관련 도움말 팝업
        showEnchantPopupCount += 1;
        PlayerPrefs.SetInt("fishing_fail_enchant_popup", showEnchantPopupCount);
        PlayerPrefs.Save();

        string closeMessageBoxTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_enchantquick_02");
        string closeMessageBoxContent = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_enchantquick_01");
        UIMessageBoxController.DelegateOk okEvent = delegate ()
        {
            // OK opens the bag on the rod with the enchant flag and popup type in the intent.
            SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
            Dictionary<string, object> intent = new Dictionary<string, object>();
            intent.Add("item_states", Global.ItemType.rod);
            intent.Add("check_fail_enchant", true);
            intent.Add("show_quick_popup_type", showFailQuickPopupType);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIMyBag)", intent);
        };
        UIMessageBoxController.DelegateCancel cancelEvent = delegate ()
        {
            // 텍스트 정보만 사용, 처리 불필요
        };
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(closeMessageBoxTitle, closeMessageBoxContent, okEvent, cancelEvent, Global.MessageBoxType.message_fail_enchant);
    }

    private void ShowEvolutionPopup(int showEvolutionPopupCount, Global.ShowFailQuickPopupType showFailQuickPopupType)
    {
        // 진화 관련 도움말 팝업
        showEvolutionPopupCount += 1;
        PlayerPrefs.SetInt("fishing_fail_evolution_popup", showEvolutionPopupCount);
        PlayerPrefs.Save();

        string closeMessageBoxTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_evolutionquick_01");
        string closeMessageBoxContent = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_evolutionquick_02");
        UIMessageBoxController.DelegateOk okEvent = delegate ()
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
            Dictionary<string, object> intent = new Dictionary<string, object>();
            // OK opens the bag on the rod, flagged for evolution instead of enchant.
            intent.Add("item_states", Global.ItemType.rod);
            intent.Add("check_fail_evolution", true);
            intent.Add("show_quick_popup_type", showFailQuickPopupType);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIMyBag)", intent);
        };
        UIMessageBoxController.DelegateCancel cancelEvent = delegate ()
        {
            // 텍스트 정보만 사용, 처리 불필요
        };
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(closeMessageBoxTitle, closeMessageBoxContent, okEvent, cancelEvent, Global.MessageBoxType.message_fail_evolution);
    }
}
