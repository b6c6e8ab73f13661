/*
 * Shows the detail view for one bag item and drives every action the player can take on it from
 * that view. CreateContents reads the item's UIMyBagDetailData from the Intent, and SetMyBagDetail
 * picks one of two panels and one setter by the item's type string. The button handlers either
 * open a child panel with CheckPopupCallBack as its return handler, or confirm with a message box
 * and send a network packet. Each packet callback checks the result code, updates the shared
 * detail data, and then re-renders through SetMyBagDetail or closes the view. DestroyContents
 * hands the final state back through IntentReturn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// View controller for one bag item. The m_uiMyBagDetailData field is the single source for every
/// render and action, and child popups can replace it through CheckPopupCallBack.
/// </summary>
public class UIMyBagDetailController : ViewController
{
    /// <summary>
    /// Gate for the next CreateContents call. A child popup can set it to false through the
    /// "check_return" key, and CreateContents then skips exactly one rebuild and sets it back to
    /// true.
    /// </summary>
    public bool m_isCheckCreateContents = true;

    /// <summary>
    /// The item being shown. It is replaced from the Intent in CreateContents and from popup
    /// returns in CheckPopupCallBack. Every render and action method reads m_type, m_idx, m_count
    /// and m_equipped from it, and the packet callbacks change m_equipped and m_count in place.
    /// </summary>
    [SerializeField]
    private UIMyBagDetailData m_uiMyBagDetailData;

    /// <summary>
    /// Panel used for rod, reel and fish line items. Its child widgets are found by name, such as
    /// "Label(ItemName)", each time a setter runs.
    /// </summary>
    public GameObject m_myBagToolDetail;
    /// <summary>
    /// Scale tween on the strengthen control of the tool panel. A setter enables it only when the
    /// enchant row has a next step, so the tween marks that strengthening is possible.
    /// </summary>
    public TweenScale m_myBagToolEnchantTweenScale;
    /// <summary>
    /// Scale tween on the evolve control. A setter enables it only when an evolution material row
    /// exists and has NextIdx &gt; 0.
    /// </summary>
    public TweenScale m_myBagToolEvolutionTweenScale;
    /// <summary>
    /// Panel used for fish bait, ground bait, ticket and boost items. SetMyBagDetail hides it
    /// together with the tool panel before one of them is reactivated.
    /// </summary>
    public GameObject m_myBagItemDetail;

    /// <summary>
    /// Enum form of the current item's type. SetMyBagDetail sets it, and DestroyContents reports it
    /// back to the caller. If SetMyBagDetail has not matched a type, it keeps its default enum
    /// value.
    /// </summary>
    private Global.ItemType m_myBagDetailStates;

    /// <summary>
    /// One-shot flags read from the Intent. When one is set, SetMyBagDetail opens the enchant or
    /// evolution panel right after rendering and then clears the flag. Enchant wins when both are
    /// set.
    /// </summary>
    private bool m_isDirectEnchant = false;
    private bool m_isDirectEvolution = false;
    /// <summary>
    /// Set to true in DestroyContents just before it is sent back as "check_return". This tells the
    /// receiving view that the return came from a normal close.
    /// </summary>
    private bool m_isCheckIntentReturn = false;

    /// <summary>
    /// Return handler shared by the enchant, evolution and repair child panels. Whichever data key
    /// is present replaces the current detail data. If several are present, they are checked in the
    /// order enchant, "evoluton_data", repair, so the last one found wins. The 3D preview and
    /// damage label are then refreshed for rods and reels.
    /// </summary>
    private void CheckPopupCallBack(Dictionary<string, object> dic)
    {
        if (dic != null)
        {
            // A false value here makes the next CreateContents return early. The view then keeps
            // its current widgets instead of rebuilding them.
            if (dic.ContainsKey("check_return"))
            {
                m_isCheckCreateContents = (bool)dic["check_return"];
            }

            if (dic.ContainsKey("enchant_data"))
            {
                m_uiMyBagDetailData = (UIMyBagDetailData)dic["enchant_data"];
            }

            if (dic.ContainsKey("evoluton_data"))
            {
                m_uiMyBagDetailData = (UIMyBagDetailData)dic["evoluton_data"];
            }

            if (dic.ContainsKey("repair_data"))
            {
                m_uiMyBagDetailData = (UIMyBagDetailData)dic["repair_data"];
            }
        }

        // The 3D root and damage label are optional references carried in the data. Both must be
        // non-null, or the preview refresh is skipped entirely.
        if (m_uiMyBagDetailData.m_root3DMyBag != null && m_uiMyBagDetailData.m_uiDamageValue != null)
        {
            if (m_uiMyBagDetailData.m_type == Global.ItemType.rod.ToString())
            {
                // For a rod, the item's index goes in the rod slot of GetTackle3D with 0 for the
                // reel. The damage total then uses this rod plus the equipped reel and line, as
                // resolved by GetTotalDamage.
                m_uiMyBagDetailData.m_Rod3DMyBag = Util.GetTackle3D(m_uiMyBagDetailData.m_root3DMyBag, m_uiMyBagDetailData.m_Rod3DMyBag, m_uiMyBagDetailData.m_idx, 0, true);
                m_uiMyBagDetailData.m_uiDamageValue.text = Util.GetComma(GetTotalDamage(rodItemIdx: m_uiMyBagDetailData.m_idx));
            }
            else if (m_uiMyBagDetailData.m_type == Global.ItemType.reel.ToString())
            {
                // Mirror of the rod case with the index in the reel slot. The result is still
                // stored in m_Rod3DMyBag, which holds the combined tackle model.
                m_uiMyBagDetailData.m_Rod3DMyBag = Util.GetTackle3D(m_uiMyBagDetailData.m_root3DMyBag, m_uiMyBagDetailData.m_Rod3DMyBag, 0, m_uiMyBagDetailData.m_idx, true);
                m_uiMyBagDetailData.m_uiDamageValue.text = Util.GetComma(GetTotalDamage(reelItemIdx: m_uiMyBagDetailData.m_idx));
            }
        }
    }

    /// <summary>
    /// Entry point when the view becomes active. The Intent is read and then cleared, so a later
    /// CreateContents does not re-read stale data. After that, the render is either skipped once,
    /// because of m_isCheckCreateContents, or done through SetMyBagDetail.
    /// </summary>
    public override void CreateContents()
    {
        if (Intent != null && Intent.ContainsKey("detail_data"))
        {
            m_uiMyBagDetailData = (UIMyBagDetailData)Intent["detail_data"];

            // Optional flags that open strengthening or evolution right away once the detail is
            // drawn. A missing key leaves the previous value, which starts out false.
            if (Intent.ContainsKey("detail_data_check_enchant"))
            {
                m_isDirectEnchant = (bool)Intent["detail_data_check_enchant"];
            }

            if (Intent.ContainsKey("detail_data_check_evolution"))
            {
                m_isDirectEvolution = (bool)Intent["detail_data_check_evolution"];
            }

            // Clearing the Intent here makes it consumed exactly once. Without this, every later
            // CreateContents would reload the original data and override changes made by popups or
            // packet callbacks.
            Intent = null;
        }

        if (m_isCheckCreateContents == false)
        {
            m_isCheckCreateContents = true;
            return;
        }

        SetMyBagDetail();
    }

    /// <summary>
    /// Builds the return payload for the view that opened this one. "check_return" is always true
    /// here, and the item type enum is always included. The possibly changed detail data is
    /// included only for rods and reels, so callers of other types get only the state.
    /// </summary>
    public override void DestroyContents()
    {
        m_isCheckIntentReturn = true;

        Dictionary<string, object> mybagDetailIntentReturn = new Dictionary<string, object>();
        mybagDetailIntentReturn.Add("check_return", m_isCheckIntentReturn);
        mybagDetailIntentReturn.Add("mybag_detail_states", m_myBagDetailStates);

        if (m_myBagDetailStates == Global.ItemType.rod || m_myBagDetailStates == Global.ItemType.reel)
        {
            mybagDetailIntentReturn.Add("mybag_detail_data_return", m_uiMyBagDetailData);
        }

        IntentReturn = mybagDetailIntentReturn;
    }

    /// <summary>
    /// Central re-render. It hides both panels and resets the tweens, then matches m_type against
    /// enum names in a fixed order and calls the matching setter, which reactivates one panel. An
    /// unmatched type leaves both panels hidden and m_myBagDetailStates unchanged. Packet callbacks
    /// call this again after they change m_equipped or m_count.
    /// </summary>
    private void SetMyBagDetail()
    {
        m_myBagToolDetail.SetActive(false);
        m_myBagItemDetail.SetActive(false);

        // The tweens must be reset before the setter runs, because the rod and reel setters may
        // enable them again. Reversing the order would leave a tween from the previous render
        // running.
        ResetTweenScale();

        string itemType = m_uiMyBagDetailData.m_type;

        if (itemType == Global.ItemType.rod.ToString())
        {
            m_myBagDetailStates = Global.ItemType.rod;

            SetMyBagRodItemDetail();
        }
        else if (itemType == Global.ItemType.reel.ToString())
        {
            m_myBagDetailStates = Global.ItemType.reel;

            SetMyBagReelItemDetail();
        }
        else if (itemType == Global.ItemType.fish_line.ToString())
        {
            m_myBagDetailStates = Global.ItemType.fish_line;

            SetMyBagFishLineItemDetail();
        }
        else if (itemType == Global.ItemType.fish_bait.ToString())
        {
            m_myBagDetailStates = Global.ItemType.fish_bait;

            SetMyBagFishBaitItemDetail();
        }
        else if (itemType == Global.ItemType.ground_bait.ToString())
        {
            m_myBagDetailStates = Global.ItemType.ground_bait;

            SetMyBagGroundBaitItemDetail();
        }
        else if (itemType == Global.ItemType.ticket.ToString())
        {
            m_myBagDetailStates = Global.ItemType.ticket;

            SetMyBagTicketItemDetail();

        }
        else if (itemType == Global.ItemType.boost.ToString())
        {
            m_myBagDetailStates = Global.ItemType.boost;

            SetMyBagBoostItemDetail();
        }

        // The direct flags are cleared before the click handler runs. Each handler calls
        // ResetTweenScale again and opens a child panel, so later renders do not reopen it.
        if (m_isDirectEnchant == true)
        {
            m_isDirectEnchant = false;
            OnMyBagStrengthenItemClick();
        }
        else if (m_isDirectEvolution == true)
        {
            m_isDirectEvolution = false;
            OnMyBagEvolutionItemClick();
        }
    }

    /// <summary>
    /// Stops both highlight tweens. Each one is played in reverse, snapped back to its start and
    /// then disabled. The widgets are then at their base scale until a setter enables a tween
    /// again.
    /// </summary>
    private void ResetTweenScale()
    {
        m_myBagToolEnchantTweenScale.PlayReverse();
        m_myBagToolEvolutionTweenScale.PlayReverse();

        m_myBagToolEnchantTweenScale.ResetToBeginning();
        m_myBagToolEvolutionTweenScale.ResetToBeginning();

        SetEnchantTweenScale(false);
        SetEvolutionTweenScale(false);
    }

    /// <summary>
    /// Switching the component's enabled flag is what starts or stops the tween's per-frame
    /// updates. The tween's position is not changed here.
    /// </summary>
    private void SetEnchantTweenScale(bool isCheckEnabled)
    {
        m_myBagToolEnchantTweenScale.enabled = isCheckEnabled;
    }

    private void SetEvolutionTweenScale(bool isCheckEnabled)
    {
        m_myBagToolEvolutionTweenScale.enabled = isCheckEnabled;
    }

    /// <summary>
    /// Fills the tool panel for a rod. Widgets are looked up by child name, and text comes from the
    /// rod enchant row for m_idx and its parent rod row. If the enchant row is missing, name,
    /// durability, damage and detail are all written as empty strings.
    /// </summary>
    public void SetMyBagRodItemDetail()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        m_myBagToolDetail.SetActive(true);

        var uiMyBagCheckItem = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(CheckItem)");
        var uiMyBagItemName = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(ItemName)");
        var uiMyBagItemGrade = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Grade)");
        var uiMyBagItemDurability = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Durability)");
        var uiMyBagItemDamage = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Damage)");
        var uiMyBagItemDetail = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(DetailItemInfo)");
        var uiMyBagItemRepair = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Repair)");
        var uiMyBagItemStrengthen = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Strengthen)");
        var uiMyBagItemEvolution = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Evolution)");
        var uiMyBagItemSell = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Sell)");
        var uiMyBagItemWear = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Wear)");
        var uiMyBagItemBtnEvolution = Util.GetComponentInChildren<UIButton>(m_myBagToolDetail, "Sprite(EvolutionButton)");
        var uiMyBagCheckItemSprite = Util.GetGameObjectInChildren(m_myBagToolDetail, "Sprite(MyCheckItem)");
        var uiMyBagItemTexture = Util.GetComponentInChildren<UITexture>(m_myBagToolDetail, "Texture(Icon)");


        long itemIdx = m_uiMyBagDetailData.m_idx;
        long itemCount = m_uiMyBagDetailData.m_count;
        string itemEquipped = m_uiMyBagDetailData.m_equipped;

        // Equipped state is stored as the string "y". Any other value, including null, hides the
        // equipped marker. The marker label text is written only in the equipped case.
        if (itemEquipped == "y")
        {
            uiMyBagCheckItemSprite.SetActive(true);
            uiMyBagCheckItem.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09");
        }
        else
        {
            uiMyBagCheckItemSprite.SetActive(false);
        }

        uiMyBagItemRepair.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");
        uiMyBagItemStrengthen.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_02");
        uiMyBagItemEvolution.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_03");
        uiMyBagItemSell.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");
        uiMyBagItemWear.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_05");

        string itemName = string.Empty;
        string itemDurability = string.Empty;
        string itemDamage = string.Empty;
        string itemDetail = string.Empty;

        var tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);

        if (tbRodEnchant != null)
        {
            // Durability is shown as the current count from the detail data over the row's
            // maximum. For example, count 40 and Durability 100 give the localized label, then " :
            // 40/100".
            itemDurability = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_02") + " : " + itemCount.ToString() + "/" + tbRodEnchant.Durability.ToString();
            itemDamage = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " + tbRodEnchant.Damage.ToString();

            // The option texts are joined with a blank line between them, so entries A, B and C
            // give "A\n\nB\n\nC". Name, grade, icon and both tween states are also set inside this
            // branch. A row with no option entries therefore leaves them unset.
            if (tbRodEnchant.OptionExplainList.Count > 0)
            {
                for (int i = 0; i < tbRodEnchant.OptionExplainList.Count; i++)
                {
                    if (i == 0)
                    {
                        itemDetail += tbRodEnchant.OptionExplainList[i].ExplainFullString;
                    }
                    else
                    {
                        itemDetail = itemDetail + "\n\n" + tbRodEnchant.OptionExplainList[i].ExplainFullString;
                    }
                }

                var tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(tbRodEnchant.RodIdx);

                if (tbRod != null)
                {
                    // A parent rod with NextIdx 0 has no evolution step, so the evolve button is
                    // disabled. The button is only switched off here, never on.
                    if (tbRod.NextIdx == 0)
                    {
                        uiMyBagItemBtnEvolution.isEnabled = false;
                    }

                    // The name is "+" and the enchant level followed by the localized rod name.
                    // For example, Level 3 gives "+3" and then the name.
                    itemName = "+" + tbRodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbRod.NameCode);
                    uiMyBagItemGrade.text = Util.GetRare((int)tbRod.Rare);

                    Texture2D texture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.rod.ToString(), itemIdx);
                    uiMyBagItemTexture.mainTexture = texture;
                }

                // The strengthen highlight runs only when the enchant row points to a next enchant
                // step.
                if (tbRodEnchant.NextIdx > 0)
                {
                    SetEnchantTweenScale(true);
                }
                else
                {
                    SetEnchantTweenScale(false);
                }

                // The evolution material row is looked up by the item type string and the enchant
                // row's Idx. With no row, the evolution tween stays disabled from ResetTweenScale.
                var tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(m_uiMyBagDetailData.m_type, tbRodEnchant.Idx);

                if (tbEvolutionMaterial != null)
                {
                    if (tbEvolutionMaterial.NextIdx > 0)
                    {
                        SetEvolutionTweenScale(true);
                    }
                    else
                    {
                        SetEvolutionTweenScale(false);
                    }
                }
            }
        }

        uiMyBagItemName.text = itemName;
        uiMyBagItemDurability.text = itemDurability;
        uiMyBagItemDamage.text = itemDamage;
        uiMyBagItemDetail.text = itemDetail;
    }

    /// <summary>
    /// Reel version of SetMyBagRodItemDetail, writing to the same tool panel. It uses the reel
    /// enchant row and its parent reel row (ReelIdx), with the same rules for durability, option
    /// joining, name prefix, evolve button and tweens.
    /// </summary>
    public void SetMyBagReelItemDetail()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        m_myBagToolDetail.SetActive(true);

        var uiMyBagCheckItem = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(CheckItem)");
        var uiMyBagItemName = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(ItemName)");
        var uiMyBagItemGrade = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Grade)");
        var uiMyBagItemDurability = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Durability)");
        var uiMyBagItemDamage = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Damage)");
        var uiMyBagItemDetail = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(DetailItemInfo)");
        var uiMyBagItemRepair = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Repair)");
        var uiMyBagItemStrengthen = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Strengthen)");
        var uiMyBagItemEvolution = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Evolution)");
        var uiMyBagItemSell = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Sell)");
        var uiMyBagItemWear = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Wear)");
        var uiMyBagItemBtnEvolution = Util.GetComponentInChildren<UIButton>(m_myBagToolDetail, "Sprite(EvolutionButton)");
        var uiMyBagCheckItemSprite = Util.GetGameObjectInChildren(m_myBagToolDetail, "Sprite(MyCheckItem)");
        var uiMyBagItemTexture = Util.GetComponentInChildren<UITexture>(m_myBagToolDetail, "Texture(Icon)");


        long itemIdx = m_uiMyBagDetailData.m_idx;
        long itemCount = m_uiMyBagDetailData.m_count;
        string itemEquipped = m_uiMyBagDetailData.m_equipped;

        if (itemEquipped == "y")
        {
            uiMyBagCheckItemSprite.SetActive(true);
            uiMyBagCheckItem.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09");
        }
        else
        {
            uiMyBagCheckItemSprite.SetActive(false);
        }

        uiMyBagItemRepair.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");
        uiMyBagItemStrengthen.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_02");
        uiMyBagItemEvolution.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_03");
        uiMyBagItemSell.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");
        uiMyBagItemWear.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_05");

        string itemName = string.Empty;
        string itemDurability = string.Empty;
        string itemDamage = string.Empty;
        string itemDetail = string.Empty;

        var tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);

        // A missing reel enchant row leaves every text empty and leaves the tweens disabled from
        // the reset.
        if (tbReelEnchant != null)
        {
            itemDurability = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_02") + " : " + itemCount.ToString() + "/" + tbReelEnchant.Durability.ToString();
            itemDamage = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " + tbReelEnchant.Damage.ToString();

            // As with rods, name, grade, icon and tween states are set only when the row has at
            // least one option entry.
            if (tbReelEnchant.OptionExplainList.Count > 0)
            {
                for (int i = 0; i < tbReelEnchant.OptionExplainList.Count; i++)
                {
                    if (i == 0)
                    {
                        itemDetail += tbReelEnchant.OptionExplainList[i].ExplainFullString;
                    }
                    else
                    {
                        itemDetail = itemDetail + "\n\n" + tbReelEnchant.OptionExplainList[i].ExplainFullString;
                    }
                }

                var tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(tbReelEnchant.ReelIdx);

                if (tbReel != null)
                {
                    // NextIdx 0 on the parent reel disables the evolve button. Nothing in this
                    // method enables it again.
                    if (tbReel.NextIdx == 0)
                    {
                        uiMyBagItemBtnEvolution.isEnabled = false;
                    }

                    itemName = "+" + tbReelEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbReel.NameCode);
                    uiMyBagItemGrade.text = Util.GetRare((int)tbReel.Rare);

                    Texture2D texture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.reel.ToString(), itemIdx);
                    uiMyBagItemTexture.mainTexture = texture;
                }

                if (tbReelEnchant.NextIdx > 0)
                {
                    SetEnchantTweenScale(true);
                }
                else
                {
                    SetEnchantTweenScale(false);
                }

                // The evolution lookup uses m_type, which is "reel" here, and the enchant row's
                // Idx.
                var tbEvolutionMaterial = SingletonMonoBehaviour<TableManager>.Instance.GetEvolutionMaterial(m_uiMyBagDetailData.m_type, tbReelEnchant.Idx);

                if (tbEvolutionMaterial != null)
                {
                    if (tbEvolutionMaterial.NextIdx > 0)
                    {
                        SetEvolutionTweenScale(true);
                    }
                    else
                    {
                        SetEvolutionTweenScale(false);
                    }
                }
            }
        }

        uiMyBagItemName.text = itemName;
        uiMyBagItemDurability.text = itemDurability;
        uiMyBagItemDamage.text = itemDamage;
        uiMyBagItemDetail.text = itemDetail;
    }

    /// <summary>
    /// Fills the shared tool panel for a fish line. The line has no repair, strengthen or evolve
    /// actions, so those three buttons are deactivated. The rod and reel setters do not reactivate
    /// these buttons, so they stay hidden until something else turns them back on.
    /// </summary>
    public void SetMyBagFishLineItemDetail()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        m_myBagToolDetail.SetActive(true);

        var uiMyBagCheckItem = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(CheckItem)");
        var uiMyBagItemName = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(ItemName)");
        var uiMyBagItemGrade = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Grade)");
        var uiMyBagItemDurability = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Durability)");
        var uiMyBagItemDamage = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Damage)");
        var uiMyBagItemDetail = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(DetailItemInfo)");
        var uiMyBagItemRepair = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Repair)");
        var uiMyBagItemSell = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Sell)");
        var uiMyBagItemWear = Util.GetComponentInChildren<UILabel>(m_myBagToolDetail, "Label(Wear)");
        var uiMyBagItemBtnRepair = Util.GetComponentInChildren<UIButton>(m_myBagToolDetail, "Sprite(RepairButton)");
        var uiMyBagItemBtnStrengthen = Util.GetComponentInChildren<UIButton>(m_myBagToolDetail, "Sprite(StrengthenButton)");
        var uiMyBagItemBtnEvolution = Util.GetComponentInChildren<UIButton>(m_myBagToolDetail, "Sprite(EvolutionButton)");
        var uiMyBagCheckItemSprite = Util.GetGameObjectInChildren(m_myBagToolDetail, "Sprite(MyCheckItem)");
        var uiMyBagItemTexture = Util.GetComponentInChildren<UITexture>(m_myBagToolDetail, "Texture(Icon)");

        // The buttons are hidden by deactivating their GameObjects instead of only disabling them.
        // This removes the buttons from the layout.
        uiMyBagItemBtnRepair.gameObject.SetActive(false);
        uiMyBagItemBtnStrengthen.gameObject.SetActive(false);
        uiMyBagItemBtnEvolution.gameObject.SetActive(false);

        long itemIdx = m_uiMyBagDetailData.m_idx;
        long itemCount = m_uiMyBagDetailData.m_count;
        string itemEquipped = m_uiMyBagDetailData.m_equipped;

        if (itemEquipped == "y")
        {
            uiMyBagCheckItemSprite.SetActive(true);
            uiMyBagCheckItem.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09");
        }
        else
        {
            uiMyBagCheckItemSprite.SetActive(false);
        }

        uiMyBagItemRepair.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");
        uiMyBagItemSell.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");
        uiMyBagItemWear.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_05");

        string itemName = string.Empty;
        string itemDurability = string.Empty;
        string itemDamage = string.Empty;
        string itemDetail = string.Empty;

        var tbFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);

        if (tbFishLine != null)
        {
            itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFishLine.NameCode);
            // For a line, durability shows the count alone with no maximum, unlike rods and reels.
            itemDurability = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_02") + " : " + itemCount.ToString();
            itemDamage = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " + tbFishLine.Damage.ToString();
            // The detail text is two localized format strings joined by a blank line. The first is
            // filled with the line's Length and the second with the owned count.
            itemDetail = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_line_des_01", tbFishLine.Length);
            itemDetail += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_line_des_02", itemCount);
            uiMyBagItemGrade.text = Util.GetRare(tbFishLine.Rare);

            Texture2D texture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_line.ToString(), itemIdx);
            uiMyBagItemTexture.mainTexture = texture;
        }

        uiMyBagItemName.text = itemName;
        uiMyBagItemDurability.text = itemDurability;
        uiMyBagItemDamage.text = itemDamage;
        uiMyBagItemDetail.text = itemDetail;
    }

    /// <summary>
    /// Fills the item panel for fish bait. Only the sell and wear buttons are shown, the name and
    /// icon come from the fish bait row, and the option texts are joined with blank lines as for
    /// rods.
    /// </summary>
    public void SetMyBagFishBaitItemDetail()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        m_myBagItemDetail.SetActive(true);

        var uiMyBagCheckItem = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(CheckItem)");
        var uiMyBagItemName = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(ItemName)");
        var uiMyBagItemCount = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(ItemCount)");
        var uiMyBagItemDetail = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(DetailItemInfo)");
        var uiMyBagItemSell = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(Sell)");
        // The child named "Label(Wear)" is held in a variable called uiMyBagItemRelease. It
        // receives the common wear text below.
        var uiMyBagItemRelease = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(Wear)");
        var uiMyBagItemBtnSell = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(SellButton)");
        var uiMyBagItemBtnWear = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(WearButton)");
        var uiMyBagItemBtnUseExp = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(UseExpButton)");
        var uiMyBagItemBtnRelease = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(ReleaseButton)");
        var uiMyBagItemBtnBoost = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(BoostButton)");
        var uiMyBagItemBtnTreasure = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(TreasureButton)");
        var uiMyBagItemBtnUseMaterial = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(UseMaterialButton)");
        var uiMyBagCheckItemSprite = Util.GetGameObjectInChildren(m_myBagItemDetail, "Sprite(MyCheckItem)");
        var uiMyBagItemTexture = Util.GetComponentInChildren<UITexture>(m_myBagItemDetail, "Texture(Icon)");

        // Every action button on the shared item panel is set explicitly. Buttons left visible by
        // a ticket or boost render would otherwise show through.
        uiMyBagItemBtnSell.gameObject.SetActive(true);
        uiMyBagItemBtnWear.gameObject.SetActive(true);
        uiMyBagItemBtnUseExp.gameObject.SetActive(false);
        uiMyBagItemBtnRelease.gameObject.SetActive(false);
        uiMyBagItemBtnBoost.gameObject.SetActive(false);
        uiMyBagItemBtnTreasure.gameObject.SetActive(false);
        uiMyBagItemBtnUseMaterial.gameObject.SetActive(false);

        long itemIdx = m_uiMyBagDetailData.m_idx;
        long itemCount = m_uiMyBagDetailData.m_count;
        string itemEquipped = m_uiMyBagDetailData.m_equipped;

        if (itemEquipped == "y")
        {
            uiMyBagCheckItemSprite.SetActive(true);
            uiMyBagCheckItem.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09");
        }
        else
        {
            uiMyBagCheckItemSprite.SetActive(false);
        }

        uiMyBagItemSell.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");
        uiMyBagItemRelease.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_05");

        // The count line is the localized count label, then " : " and the owned count. For
        // example, count 12 gives the label followed by " : 12".
        uiMyBagItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_01") + " : " + itemCount.ToString();

        string itemName = string.Empty;
        string itemDetail = string.Empty;

        var tbFishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);

        if (tbFishBait != null)
        {
            itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFishBait.NameCode);

            Texture2D texture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_bait.ToString(), itemIdx);
            uiMyBagItemTexture.mainTexture = texture;

            if (tbFishBait.OptionExplainList.Count > 0)
            {
                for (int i = 0; i < tbFishBait.OptionExplainList.Count; i++)
                {
                    if (i == 0)
                    {
                        itemDetail += tbFishBait.OptionExplainList[i].ExplainFullString;
                    }
                    else
                    {
                        itemDetail = itemDetail + "\n\n" + tbFishBait.OptionExplainList[i].ExplainFullString;
                    }
                }
            }
        }

        uiMyBagItemName.text = itemName;
        uiMyBagItemDetail.text = itemDetail;
    }

    /// <summary>
    /// Fills the item panel for ground bait. It works like fish bait, except that an equipped
    /// ground bait swaps the wear button for the release button.
    /// </summary>
    public void SetMyBagGroundBaitItemDetail()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        m_myBagItemDetail.SetActive(true);

        var uiMyBagCheckItem = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(CheckItem)");
        var uiMyBagItemName = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(ItemName)");
        var uiMyBagItemCount = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(ItemCount)");
        var uiMyBagItemDetail = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(DetailItemInfo)");
        var uiMyBagItemSell = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(Sell)");
        var uiMyBagItemWear = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(Wear)");
        var uiMyBagItemRelease = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(Release)");
        var uiMyBagItemBtnSell = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(SellButton)");
        var uiMyBagItemBtnWear = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(WearButton)");
        var uiMyBagItemBtnUseExp = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(UseExpButton)");
        var uiMyBagItemBtnRelease = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(ReleaseButton)");
        var uiMyBagItemBtnBoost = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(BoostButton)");
        var uiMyBagItemBtnTreasure = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(TreasureButton)");
        var uiMyBagItemBtnUseMaterial = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(UseMaterialButton)");
        var uiMyBagCheckItemSprite = Util.GetGameObjectInChildren(m_myBagItemDetail, "Sprite(MyCheckItem)");
        var uiMyBagItemTexture = Util.GetComponentInChildren<UITexture>(m_myBagItemDetail, "Texture(Icon)");

        uiMyBagItemBtnSell.gameObject.SetActive(true);
        uiMyBagItemBtnWear.gameObject.SetActive(true);
        uiMyBagItemBtnUseExp.gameObject.SetActive(false);
        uiMyBagItemBtnRelease.gameObject.SetActive(false);
        uiMyBagItemBtnBoost.gameObject.SetActive(false);
        uiMyBagItemBtnTreasure.gameObject.SetActive(false);
        uiMyBagItemBtnUseMaterial.gameObject.SetActive(false);

        long itemIdx = m_uiMyBagDetailData.m_idx;
        long itemCount = m_uiMyBagDetailData.m_count;
        string itemEquipped = m_uiMyBagDetailData.m_equipped;

        // In the equipped case the release button is shown and wear is hidden. The release label
        // gets the text for key "mybag_button_12".
        if (itemEquipped == "y")
        {
            uiMyBagCheckItemSprite.SetActive(true);
            uiMyBagItemBtnRelease.gameObject.SetActive(true);
            uiMyBagItemBtnWear.gameObject.SetActive(false);
            uiMyBagItemRelease.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_12");
            uiMyBagCheckItem.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09");
        }
        else
        {
            uiMyBagCheckItemSprite.SetActive(false);
        }

        uiMyBagItemSell.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");
        uiMyBagItemWear.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_05");

        uiMyBagItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_01") + " : " + itemCount.ToString();

        string itemName = string.Empty;
        string itemDetail = string.Empty;

        var tbGroundbait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(itemIdx);

        // If the ground bait row is missing, name and detail are written as empty strings. The
        // icon keeps whatever texture it had from an earlier render.
        if (tbGroundbait != null)
        {
            itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbGroundbait.NameCode);

            Texture2D texture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ground_bait.ToString(), itemIdx);
            uiMyBagItemTexture.mainTexture = texture;

            if (tbGroundbait.OptionExplainList.Count > 0)
            {
                for (int i = 0; i < tbGroundbait.OptionExplainList.Count; i++)
                {
                    if (i == 0)
                    {
                        itemDetail += tbGroundbait.OptionExplainList[i].ExplainFullString;
                    }
                    else
                    {
                        itemDetail = itemDetail + "\n\n" + tbGroundbait.OptionExplainList[i].ExplainFullString;
                    }
                }
            }
        }

        uiMyBagItemName.text = itemName;
        uiMyBagItemDetail.text = itemDetail;
    }

    /// <summary>
    /// Fills the item panel for a ticket. All action buttons and the equipped marker are hidden
    /// first, then the ticket's Type decides which single use button comes back. Tickets have no
    /// equipped state, so m_equipped is not read.
    /// </summary>
    public void SetMyBagTicketItemDetail()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        m_myBagItemDetail.SetActive(true);

        var uiMyBagItemName = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(ItemName)");
        var uiMyBagItemCount = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(ItemCount)");
        var uiMyBagItemDetail = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(DetailItemInfo)");
        var uiMyBagItemUseExp = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(UseExp)");
        var uiMyBagItemUseMaterial = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(UseMaterial)");
        var uiMyBagItemTreasure = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(Treasure)");
        var uiMyBagItemBtnSell = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(SellButton)");
        var uiMyBagItemBtnWear = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(WearButton)");
        var uiMyBagItemBtnUseExp = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(UseExpButton)");
        var uiMyBagItemBtnRelease = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(ReleaseButton)");
        var uiMyBagItemBtnBoost = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(BoostButton)");
        var uiMyBagItemBtnTreasure = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(TreasureButton)");
        var uiMyBagItemBtnUseMaterial = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(UseMaterialButton)");
        var uiMyBagCheckItemSprite = Util.GetGameObjectInChildren(m_myBagItemDetail, "Sprite(MyCheckItem)");
        var uiMyBagItemTexture = Util.GetComponentInChildren<UITexture>(m_myBagItemDetail, "Texture(Icon)");

        uiMyBagItemBtnSell.gameObject.SetActive(false);
        uiMyBagItemBtnWear.gameObject.SetActive(false);
        uiMyBagItemBtnUseExp.gameObject.SetActive(false);
        uiMyBagItemBtnRelease.gameObject.SetActive(false);
        uiMyBagItemBtnBoost.gameObject.SetActive(false);
        uiMyBagItemBtnTreasure.gameObject.SetActive(false);
        uiMyBagItemBtnUseMaterial.gameObject.SetActive(false);
        uiMyBagCheckItemSprite.SetActive(false);

        long itemIdx = m_uiMyBagDetailData.m_idx;
        long itemCount = m_uiMyBagDetailData.m_count;

        // All three use buttons get the same localized caption, so whichever one is shown below
        // reads the same.
        uiMyBagItemUseExp.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_used");
        uiMyBagItemUseMaterial.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_used");
        uiMyBagItemTreasure.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_used");

        uiMyBagItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_01") + " : " + itemCount.ToString();

        string itemName = string.Empty;
        string itemDetail = string.Empty;

        var tbTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);

        if (tbTicket != null)
        {
            // exp_convert tickets format their name with the ticket's Value and show no use
            // button. Each other type formats the plain name, and only ticket_key, enchant and
            // bonus_material types get a button.
            if (tbTicket.Type == (int)Global.TicketType.exp_convert)
            {
                itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode, tbTicket.Value);
            }
            else
            {
                if (tbTicket.Type == (int)Global.TicketType.ticket_key)
                {
                    // ticket_key shows the Treasure button, which is wired to OnUseKeyClick.
                    // enchant shows UseExp, tied to OnItemUseExpClick, and bonus_material shows
                    // UseMaterial, tied to OnItemUseMaterialClick.
                    uiMyBagItemBtnTreasure.gameObject.SetActive(true);
                }
                else if (tbTicket.Type == (int)Global.TicketType.enchant)
                {
                    uiMyBagItemBtnUseExp.gameObject.SetActive(true);
                }
                else if (tbTicket.Type == (int)Global.TicketType.bonus_material)
                {
                    uiMyBagItemBtnUseMaterial.gameObject.SetActive(true);
                }

                itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode);
            }

            Texture2D texture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ticket.ToString(), itemIdx);
            uiMyBagItemTexture.mainTexture = texture;

            // The ticket's description comes from its own InfoCode string. A missing ticket row
            // leaves the detail empty.
            itemDetail = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.InfoCode);
        }

        uiMyBagItemName.text = itemName;
        uiMyBagItemDetail.text = itemDetail;
    }

    /// <summary>
    /// Fills the item panel for a boost. Sell is always visible, and the equipped state picks
    /// between the release button and the boost button, which is captioned with the common wear
    /// text.
    /// </summary>
    public void SetMyBagBoostItemDetail()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        m_myBagItemDetail.SetActive(true);

        var uiMyBagCheckItem = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(CheckItem)");
        var uiMyBagItemName = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(ItemName)");
        var uiMyBagItemCount = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(ItemCount)");
        var uiMyBagItemDetail = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(DetailItemInfo)");
        var uiMyBagItemSell = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(Sell)");
        var uiMyBagItemBoost = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(Boost)");
        var uiMyBagItemRelease = Util.GetComponentInChildren<UILabel>(m_myBagItemDetail, "Label(Release)");
        var uiMyBagItemBtnSell = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(SellButton)");
        var uiMyBagItemBtnWear = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(WearButton)");
        var uiMyBagItemBtnUseExp = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(UseExpButton)");
        var uiMyBagItemBtnRelease = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(ReleaseButton)");
        var uiMyBagItemBtnBoost = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(BoostButton)");
        var uiMyBagItemBtnTreasure = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(TreasureButton)");
        var uiMyBagItemBtnUseMaterial = Util.GetComponentInChildren<UIButton>(m_myBagItemDetail, "Sprite(UseMaterialButton)");
        var uiMyBagCheckItemSprite = Util.GetGameObjectInChildren(m_myBagItemDetail, "Sprite(MyCheckItem)");
        var uiMyBagItemTexture = Util.GetComponentInChildren<UITexture>(m_myBagItemDetail, "Texture(Icon)");

        uiMyBagItemBtnSell.gameObject.SetActive(true);
        uiMyBagItemBtnWear.gameObject.SetActive(false);
        uiMyBagItemBtnUseExp.gameObject.SetActive(false);
        uiMyBagItemBtnRelease.gameObject.SetActive(false);
        uiMyBagItemBtnBoost.gameObject.SetActive(false);
        uiMyBagItemBtnTreasure.gameObject.SetActive(false);
        uiMyBagItemBtnUseMaterial.gameObject.SetActive(false);

        long itemIdx = m_uiMyBagDetailData.m_idx;
        long itemCount = m_uiMyBagDetailData.m_count;
        string itemEquipped = m_uiMyBagDetailData.m_equipped;

        // Equipped boosts show release, wired to OnItemReleaseBoosterClick. Unequipped boosts show
        // the boost button, wired to OnItemEquipBoosterClick, instead of the regular wear button.
        if (itemEquipped == "y")
        {
            uiMyBagCheckItemSprite.SetActive(true);
            uiMyBagItemBtnRelease.gameObject.SetActive(true);
            uiMyBagCheckItem.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_09");
            uiMyBagItemRelease.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_12");
        }
        else
        {
            uiMyBagCheckItemSprite.SetActive(false);
            uiMyBagItemBtnBoost.gameObject.SetActive(true);
            uiMyBagItemBoost.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_05");
        }

        uiMyBagItemSell.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");


        uiMyBagItemCount.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_01") + " : " + itemCount.ToString();

        string itemName = string.Empty;
        string itemDetail = string.Empty;

        var tbBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);

        if (tbBooster != null)
        {
            // The booster name is a format string filled with the booster's Value. The same text
            // is reused as the detail body.
            itemName = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbBooster.NameCode, tbBooster.Value);

            itemDetail = itemName;

            Texture2D texture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.boost.ToString(), itemIdx);
            uiMyBagItemTexture.mainTexture = texture;
        }

        uiMyBagItemName.text = itemName;
        uiMyBagItemDetail.text = itemDetail;
    }

    /// <summary>
    /// Opens the enchant panel when the current rod or reel enchant row has a next step. Otherwise,
    /// and for every other item type, it shows an information box. The enchant row is dereferenced
    /// directly here, so it must exist for rod and reel items.
    /// </summary>
    public void OnMyBagStrengthenItemClick()
    {
        if (m_uiMyBagDetailData != null)
        {
            ResetTweenScale();

            bool isCheckNext = false;

            if (m_uiMyBagDetailData.m_type == Global.ItemType.rod.ToString())
            {
                var tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(m_uiMyBagDetailData.m_idx);

                if (tbRodEnchant.NextIdx > 0)
                {
                    isCheckNext = true;
                }
            }
            else if (m_uiMyBagDetailData.m_type == Global.ItemType.reel.ToString())
            {
                var tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(m_uiMyBagDetailData.m_idx);

                if (tbReelEnchant.NextIdx > 0)
                {
                    isCheckNext = true;
                }
            }

            if (isCheckNext == true)
            {
                Dictionary<string, object> uiMyBagDetailIntent = new Dictionary<string, object>();
                uiMyBagDetailIntent.Add("detail_data", m_uiMyBagDetailData);

                // The child panel gets the current detail data under "detail_data". Its return
                // goes to CheckPopupCallBack, which can replace the data and suppress the next
                // rebuild.
                SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(MyBagEnchant)", uiMyBagDetailIntent, CheckPopupCallBack);
            }
            else
            {
                // The OK delegate does no work of its own, and no cancel delegate is passed. The
                // box is therefore only a notice.
                UIMessageBoxController.DelegateOk onClickOk = delegate ()
                {
                    return;
                };

                string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_myitem");
                string body = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_popup_04");
                SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, body, onClickOk, null, Global.MessageBoxType.message_default);
            }
        }
    }

    /// <summary>
    /// Opens the evolution panel with the current data without checking any table. The evolve
    /// button's enabled state and the tween set in the rod and reel setters are the only signals to
    /// the user.
    /// </summary>
    public void OnMyBagEvolutionItemClick()
    {
        if (m_uiMyBagDetailData != null)
        {
            ResetTweenScale();

            Dictionary<string, object> uiMyBagDetailIntent = new Dictionary<string, object>();
            uiMyBagDetailIntent.Add("detail_data", m_uiMyBagDetailData);

            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(MyBagEvolution)", uiMyBagDetailIntent, CheckPopupCallBack);
        }
    }

    /// <summary>
    /// Sell flow. Tables are looked up by m_idx to find a price, while the packet sends
    /// m_userItemIdx. Equipped items are refused with a notice. Other items get a gold-type
    /// confirmation box showing the price, and confirming sends the sell packet.
    /// </summary>
    public void OnMyBagSellItemClick()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        long userItemIdx = m_uiMyBagDetailData.m_userItemIdx;
        long itemIdx = m_uiMyBagDetailData.m_idx;
        string itemType = m_uiMyBagDetailData.m_type;
        string equipped = m_uiMyBagDetailData.m_equipped;

        var messageBoxType = Global.MessageBoxType.message_gold;
        string body = string.Empty;
        long price = 0;

        // The price comes from the row for the item's type, using enchant rows for rods and reels.
        // Tickets are priced at 0 whenever their row exists, and a missing row or an unknown type
        // also leaves 0.
        if (itemType == Global.ItemType.rod.ToString())
        {
            var tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);

            if (tbRod != null)
            {
                price = tbRod.SellPrice;
            }
        }
        else if (itemType == Global.ItemType.reel.ToString())
        {
            var tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);

            if (tbReel != null)
            {
                price = tbReel.SellPrice;
            }
        }
        else if (itemType == Global.ItemType.fish_line.ToString())
        {
            var tbFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);

            if (tbFishLine != null)
            {
                price = tbFishLine.SellPrice;
            }
        }
        else if (itemType == Global.ItemType.fish_bait.ToString())
        {
            var tbFishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);

            if (tbFishBait != null)
            {
                price = tbFishBait.SellPrice;
            }
        }
        else if (itemType == Global.ItemType.ground_bait.ToString())
        {
            var tbGroundBait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(itemIdx);

            if (tbGroundBait != null)
            {
                price = tbGroundBait.SellPrice;
            }
        }
        else if (itemType == Global.ItemType.ticket.ToString())
        {
            var tbTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);

            if (tbTicket != null)
            {
                price = 0;
            }
        }
        else if (itemType == Global.ItemType.boost.ToString())
        {
            var tbBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);

            if (tbBooster != null)
            {
                price = tbBooster.SellPrice;
            }
        }

        // Equipped items cannot be sold from here. The player only sees the "mybag_item_popup_01"
        // notice, and no packet is sent.
        if (equipped == "y")
        {
            body = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_popup_01");

            UIMessageBoxController.DelegateOk onClickOk = delegate ()
            {
                return;
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(
                SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04"), body, onClickOk, null, Global.MessageBoxType.message_default);
        }
        else
        {
            string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_04");
            body = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01_popup_07");

            UIMessageBoxController.DelegateOk onClickOk = delegate ()
            {
                // The packet is sent only when OK is confirmed. It carries the user id and admit
                // code from AppController along with the owned item's index and type string.
                Brateto.Network.Packet.ItemSell(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userItemIdx, itemType, ItemSellCallBack);
            };

            UIMessageBoxController.DelegateCancel onClickCancel = delegate ()
            {
                return;
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, body, onClickOk, onClickCancel, messageBoxType, price);
        }
    }

    /// <summary>
    /// Handles the sell response. Code 1000 is the only success value checked. On success,
    /// AppController applies the sale, the currency display refreshes and this view closes. Any
    /// other code goes to the default error handler, and the view stays open.
    /// </summary>
    private void ItemSellCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            SingletonMonoBehaviour<AppController>.Instance.RecvItemSell(json);

            SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Equip flow. It builds a title line for the confirmation, refuses items that are already
    /// equipped, and otherwise plays a sound and asks for confirmation before sending the equip
    /// packet.
    /// </summary>
    public void OnMyBagWearItemClick()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        long userItemIdx = m_uiMyBagDetailData.m_userItemIdx;
        long itemIdx = m_uiMyBagDetailData.m_idx;
        long itemLevel = m_uiMyBagDetailData.m_level;
        string itemType = m_uiMyBagDetailData.m_type;
        string equipped = m_uiMyBagDetailData.m_equipped;

        string title = string.Empty;
        string body = string.Empty;

        if (itemType == Global.ItemType.rod.ToString())
        {
            var tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);

            if (tbRodEnchant != null)
            {
                var tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(tbRodEnchant.RodIdx);

                if (tbRod != null)
                {
                    // The prefix here uses m_level from the detail data. The detail panel uses the
                    // enchant row's Level instead, so the two can differ if the data and the row
                    // disagree.
                    title = "+" + itemLevel.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbRod.NameCode);
                }
            }
        }
        else if (itemType == Global.ItemType.reel.ToString())
        {
            var tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);

            if (tbReelEnchant != null)
            {
                var tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(tbReelEnchant.ReelIdx);

                if (tbReel != null)
                {
                    title = "+" + itemLevel.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbReel.NameCode);
                }
            }
        }
        else if (itemType == Global.ItemType.fish_line.ToString())
        {
            var tbFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);

            if (tbFishLine != null)
            {
                title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFishLine.NameCode);
            }
        }
        else if (itemType == Global.ItemType.fish_bait.ToString())
        {
            var tbFishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);

            if (tbFishBait != null)
            {
                title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFishBait.NameCode);
            }
        }
        else if (itemType == Global.ItemType.ground_bait.ToString())
        {
            var tbGroundBait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(itemIdx);

            if (tbGroundBait != null)
            {
                title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbGroundBait.NameCode);
            }
        }
        else if (itemType == Global.ItemType.ticket.ToString())
        {
            var tbTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);

            if (tbTicket != null)
            {
                // Tickets format their name the same way as in SetMyBagTicketItemDetail.
                // exp_convert uses the ticket Value, and other types use the plain name.
                if (tbTicket.Type == (int)Global.TicketType.exp_convert)
                {
                    title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode, tbTicket.Value);
                }
                else
                {
                    title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode);
                }
            }
        }
        else if (itemType == Global.ItemType.boost.ToString())
        {
            var tbBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);

            if (tbBooster != null)
            {
                title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbBooster.NameCode, tbBooster.Value);
            }
        }

        if (equipped == "y")
        {
            body = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_popup_01");

            UIMessageBoxController.DelegateOk onClickOk = delegate ()
            {
                return;
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(
                SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_05"), body, onClickOk, null, Global.MessageBoxType.message_default);
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("bag_button_equip_item");

            // The confirmation body is the item title, a blank line and the "mybag_item_popup_02"
            // prompt. An item whose row was not found shows only the blank line and the prompt.
            body = title + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_popup_02");

            UIMessageBoxController.DelegateOk onClickOk = delegate ()
            {
                Brateto.Network.Packet.ItemEquip(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userItemIdx, itemType, ItemEquippedChangeCallBack);
            };

            UIMessageBoxController.DelegateCancel onClickCancel = delegate ()
            {
                return;
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(
                SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_05"), body, onClickOk, onClickCancel, Global.MessageBoxType.message_default);
        }
    }

    /// <summary>
    /// Handles the equip response. On code 1000, AppController records the change, the local copy
    /// is marked "y" and the view re-renders. That re-render shows the equipped marker, and for
    /// rods and reels it includes the evolve and tween states. Other codes go to the default error
    /// handler with no local change.
    /// </summary>
    private void ItemEquippedChangeCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            SingletonMonoBehaviour<AppController>.Instance.RecvItemEquippedChange(json);
            m_uiMyBagDetailData.m_equipped = "y";

            SetMyBagDetail();

            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("bag_button_equip_item_ok");
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Repair flow for rods and reels. The current count is compared with the enchant row's
    /// Durability. A full item gets a notice, and a damaged one opens the repair panel with
    /// CheckPopupCallBack as its return.
    /// </summary>
    public void OnMyBagRepairPopupClick()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        long userItemIdx = m_uiMyBagDetailData.m_userItemIdx;
        long itemIdx = m_uiMyBagDetailData.m_idx;
        long itemCount = m_uiMyBagDetailData.m_count;
        string itemType = m_uiMyBagDetailData.m_type;

        long itemDurability = 0;
        string body = string.Empty;

        if (itemType == Global.ItemType.rod.ToString())
        {
            var tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);

            if (tbRod != null)
            {
                itemDurability = tbRod.Durability;
            }
        }
        else if (itemType == Global.ItemType.reel.ToString())
        {
            var tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);

            if (tbReel != null)
            {
                itemDurability = tbReel.Durability;
            }
        }

        // Other types keep durability 0, so any count of 0 or more shows the notice. Example:
        // count 100 with Durability 100 shows the notice, and count 60 with Durability 100 opens
        // the repair panel.
        if (itemDurability <= itemCount)
        {
            body = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_popup_03");

            UIMessageBoxController.DelegateOk onClickOk = delegate ()
            {
                return;
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(
                SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05"), body, onClickOk, null, Global.MessageBoxType.message_default);
        }
        else
        {
            Dictionary<string, object> uiMyBagDetailIntent = new Dictionary<string, object>();
            uiMyBagDetailIntent.Add("detail_data", m_uiMyBagDetailData);

            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(MyBagRepairPopup)", uiMyBagDetailIntent, CheckPopupCallBack);
        }
    }

    /// <summary>
    /// Equip flow for boosts. It checks whether the booster slot in AppController is already in use
    /// and either refuses with a notice or asks for confirmation before sending the booster equip
    /// packet.
    /// </summary>
    public void OnItemEquipBoosterClick()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        long userItemIdx = m_uiMyBagDetailData.m_userItemIdx;
        long itemIdx = m_uiMyBagDetailData.m_idx;

        string title = string.Empty;
        string body = string.Empty;
        string message = string.Empty;

        bool isCheckCanBooster = true;

        var tbBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);

        if (tbBooster != null)
        {
            title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbBooster.NameCode, tbBooster.Value);
        }

        // The loop inspects only the entry where UserItemBoosterCount equals i + 1, which is the
        // last index. For example, with a count of 3 only GetEquipBooster(2) is read. With a count
        // of 0 the check passes.
        if (SingletonMonoBehaviour<AppController>.Instance.UserItemBoosterCount > 0)
        {
            for (int i = 0; i < SingletonMonoBehaviour<AppController>.Instance.UserItemBoosterCount; i++)
            {
                if (SingletonMonoBehaviour<AppController>.Instance.UserItemBoosterCount == i + 1)
                {
                    EquipItem equipBooster = SingletonMonoBehaviour<AppController>.Instance.GetEquipBooster(i);

                    if (equipBooster.IsUse == true)
                    {
                        isCheckCanBooster = false;
                    }
                    else
                    {
                        isCheckCanBooster = true;
                    }
                }
            }
        }

        if (isCheckCanBooster == false)
        {
            UIMessageBoxController.DelegateOk onClickOk = delegate ()
            {
                return;
            };

            message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
            body = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_popup_10");
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(message, body, onClickOk, null, Global.MessageBoxType.message_default);
        }
        else
        {
            // The equip sound plays when the confirmation box opens, before the player confirms.
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("bag_button_equip_item");

            UIMessageBoxController.DelegateOk onClickOk = delegate ()
            {
                Brateto.Network.Packet.ItemEquipBooster(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userItemIdx, ItemEquipBoosterCallBack);
            };

            UIMessageBoxController.DelegateCancel onClickCancel = delegate ()
            {
                return;
            };

            message = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_05");
            body = title + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_popup_02");

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(message, body, onClickOk, onClickCancel, Global.MessageBoxType.message_default);
        }
    }

    /// <summary>
    /// Handles the booster equip response. It works the same way as ItemEquippedChangeCallBack, but
    /// AppController records the change through RecvItemEquipBooster.
    /// </summary>
    private void ItemEquipBoosterCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            SingletonMonoBehaviour<AppController>.Instance.RecvItemEquipBooster(json);
            m_uiMyBagDetailData.m_equipped = "y";

            SetMyBagDetail();

            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("bag_button_equip_item_ok");
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Unequip flow for boosts. The box's first argument is the "mybag_button_12" text and the
    /// second is the "mybag_item_usedout_text_01" text. Confirming sends the release packet for the
    /// owned booster index.
    /// </summary>
    public void OnItemReleaseBoosterClick()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        long userItemIdx = m_uiMyBagDetailData.m_userItemIdx;
        long itemIdx = m_uiMyBagDetailData.m_idx;

        string title = string.Empty;
        string body = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_12");
        string message = string.Empty;

        var tbBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);

        if (tbBooster != null)
        {
            title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbBooster.NameCode, tbBooster.Value);
        }

        message = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_usedout_text_01");

        UIMessageBoxController.DelegateOk onClickOk = delegate ()
        {
            Brateto.Network.Packet.ItemReleaseBooster(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userItemIdx, ItemReleaseBoosterCallBack);
        };

        UIMessageBoxController.DelegateCancel onClickCancel = delegate ()
        {
            return;
        };

        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(body, message, onClickOk, onClickCancel, Global.MessageBoxType.message_default);
    }

    /// <summary>
    /// On code 1000 the local copy is marked "n" and the view re-renders. The boost setter then
    /// shows the boost button instead of release. No sound is played here, unlike on equip.
    /// </summary>
    private void ItemReleaseBoosterCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            SingletonMonoBehaviour<AppController>.Instance.RecvItemReleaseBooster(json);
            m_uiMyBagDetailData.m_equipped = "n";

            SetMyBagDetail();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Use flow for enchant-type tickets, which are shown with the UseExp button. It confirms with
    /// the ticket name and then sends the packet for the owned ticket index.
    /// </summary>
    public void OnItemUseExpClick()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        long userItemIdx = m_uiMyBagDetailData.m_userItemIdx;
        long itemIdx = m_uiMyBagDetailData.m_idx;

        string title = string.Empty;
        string body = string.Empty;
        string message = string.Empty;

        var tbTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);

        if (tbTicket != null)
        {
            title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode);
        }

        body = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_08");

        message = title;
        message += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_used_text_01");

        UIMessageBoxController.DelegateOk onClickOk = delegate ()
        {
            Brateto.Network.Packet.ItemUseExp(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userItemIdx, ItemUseExpCallBack);
        };

        UIMessageBoxController.DelegateCancel onClickCancel = delegate ()
        {
            return;
        };

        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(body, message, onClickOk, onClickCancel, Global.MessageBoxType.message_default);
    }

    /// <summary>
    /// Handles the ticket use response. On success it applies the result and refreshes currency and
    /// the level gauge widgets carried in the detail data. It then lowers the local count by one,
    /// re-rendering if any remain or closing the view. Example: count 1 becomes 0, so the view
    /// closes.
    /// </summary>
    private void ItemUseExpCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            SingletonMonoBehaviour<AppController>.Instance.RecvItemUseExp(json);

            var uiLevelGauge = m_uiMyBagDetailData.m_uiLevelGauge;
            var uiLevel = m_uiMyBagDetailData.m_uiLevel;
            var uiLevelGaugePercent = m_uiMyBagDetailData.m_uiLevelGaugePercent;

            SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
            // The gauge widgets come from the detail data, so the view that opened this one
            // decides which labels and bar are updated. The last three arguments are passed as
            // null.
            SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateLevelGauage(uiLevel, uiLevelGauge, uiLevelGaugePercent, null, null, null);

            m_uiMyBagDetailData.m_count -= 1;

            if (m_uiMyBagDetailData.m_count > 0)
            {
                SetMyBagDetail();
            }
            else
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
            }
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Use flow for bonus_material tickets. The confirmation matches OnItemUseExpClick, but it
    /// sends the material packet instead.
    /// </summary>
    public void OnItemUseMaterialClick()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        long userItemIdx = m_uiMyBagDetailData.m_userItemIdx;
        long itemIdx = m_uiMyBagDetailData.m_idx;

        string title = string.Empty;
        string body = string.Empty;
        string message = string.Empty;

        var tbTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);

        if (tbTicket != null)
        {
            title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode);
        }

        body = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_08");

        message = title;
        message += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_used_text_01");

        UIMessageBoxController.DelegateOk onClickOk = delegate ()
        {
            Brateto.Network.Packet.ItemUseMaterial(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userItemIdx, ItemUseMaterialCallBack);
        };

        UIMessageBoxController.DelegateCancel onClickCancel = delegate ()
        {
            return;
        };

        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(body, message, onClickOk, onClickCancel, Global.MessageBoxType.message_default);
    }

    /// <summary>
    /// On success the local count is lowered first, then a toast names the fish whose index is the
    /// ticket's Value. Unlike the use-exp handler, nothing is sent to AppController here, so only
    /// this view's data changes. The view re-renders while the count is positive and closes at
    /// zero.
    /// </summary>
    private void ItemUseMaterialCallBack(IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            m_uiMyBagDetailData.m_count -= 1;

            string itemString = string.Empty;

            var tbTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(m_uiMyBagDetailData.m_idx);

            if (tbTicket != null)
            {
                var tbFish = SingletonMonoBehaviour<TableManager>.Instance.GetFish(tbTicket.Value);

                if (tbFish != null)
                {
                    itemString = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFish.NameCode);
                }
            }

            // The localized format takes the fish name and the number 1. If the ticket or fish row
            // is missing, the name slot is empty.
            string resultMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("bomulbox_ui_text_05", itemString, 1);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(resultMessage, Global.ToastType.toast_default, 1f, 0f, null);

            if (m_uiMyBagDetailData.m_count > 0)
            {
                SetMyBagDetail();
            }
            else
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
            }
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Use flow for ticket_key tickets. After confirmation it opens the treasure box panel with a
    /// type string taken from the ticket's Value. No packet is sent here and no return callback is
    /// registered. The ticket row is read for Value without a null check.
    /// </summary>
    public void OnUseKeyClick()
    {
        if (m_uiMyBagDetailData == null)
        {
            return;
        }

        long itemIdx = m_uiMyBagDetailData.m_idx;

        string title = string.Empty;
        string body = string.Empty;
        string message = string.Empty;

        //키 종류 체크 : 일반 = 1, 고급 = 2
        string treasureType = "normal";

        var tbTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(itemIdx);

        if (tbTicket != null)
        {
            title = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode);
        }

        // Value 1 gives "normal" and Value 2 gives "luxury". Any other value keeps the initial
        // "normal".
        if (tbTicket.Value == 1) {
            treasureType = "normal";
        }
        else if (tbTicket.Value == 2) {
            treasureType = "luxury";
        }

        body = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_08");

        message = title;
        message += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_used_text_01");

        UIMessageBoxController.DelegateOk onClickOk = () =>
        {
            Dictionary<string, object> UIboomulTreasureBoxIntent = new Dictionary<string, object>();
            UIboomulTreasureBoxIntent.Add("treasure_data", treasureType);

            // The treasure box receives only the type string under "treasure_data". Because the
            // callback is null, this view is not re-rendered and m_count is not changed when that
            // panel closes.
            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UITreasureBox)", UIboomulTreasureBoxIntent, null);
        };

        UIMessageBoxController.DelegateCancel onClickCancel = () =>
        {
            return;
        };

        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(body, message, onClickOk, onClickCancel, Global.MessageBoxType.message_default);
    }

    /// <summary>
    /// Closes the view through the manager. DestroyContents then runs and builds the IntentReturn
    /// for the caller.
    /// </summary>
    public void OnMyBagCloseDetailClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }

    /// <summary>
    /// Sums damage for a tackle set built from the player's equipped rod, reel and line. A nonzero
    /// argument replaces the equipped item of that kind, which lets the caller preview one item in
    /// the current set.
    /// </summary>
    private long GetTotalDamage(long rodItemIdx = 0, long reelItemIdx = 0, long fishLineItemIdx = 0)
    {
        long damage = 0;

        EquipTool equipRod = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
        EquipTool equipReel = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
        EquipItem equipFishLine = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());

        long newRodItemIdx = 0;
        long newReelItemIdx = 0;
        long newFishLineItemIdx = 0;

        // An equipped item fills a slot only when the argument for it is 0. A nonzero argument
        // always wins, and an unequipped slot with a 0 argument looks up index 0. Example:
        // rodItemIdx 7 uses rod 7 whether or not a rod is equipped, while rodItemIdx 0 with
        // equipped rod 5 uses rod 5.
        if (equipRod.IsUse == true && rodItemIdx == 0)
        {
            newRodItemIdx = equipRod.ItemIdx;
        }
        else
        {
            newRodItemIdx = rodItemIdx;
        }

        if (equipReel.IsUse == true && reelItemIdx == 0)
        {
            newReelItemIdx = equipReel.ItemIdx;
        }
        else
        {
            newReelItemIdx = reelItemIdx;
        }

        if (equipFishLine.IsUse == true && fishLineItemIdx == 0)
        {
            newFishLineItemIdx = equipFishLine.ItemIdx;
        }
        else
        {
            newFishLineItemIdx = fishLineItemIdx;
        }

        // Each slot adds its row's Damage only when the lookup returns a row. For example, rod 30,
        // reel 20 and no line row give a total of 50.
        var tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(newRodItemIdx);

        if (tbRodEnchant != null)
        {
            damage += tbRodEnchant.Damage;
        }

        var tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(newReelItemIdx);

        if (tbReelEnchant != null)
        {
            damage += tbReelEnchant.Damage;
        }

        var tbFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(newFishLineItemIdx);

        if (tbFishLine != null)
        {
            damage += tbFishLine.Damage;
        }

        return damage;
    }
}
