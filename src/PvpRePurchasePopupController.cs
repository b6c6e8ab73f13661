/*
 * Lets the player repair a rod or reel, or buy more line or bait, using the ReadyEquipDetailData
 * passed in by the info popup. CreateContents lays out the item, its cost and its currency, and
 * shows only the button that matches the type. Each button first checks the player's funds
 * locally. If funds are short, a message box offers the store and no request is sent; otherwise
 * ToolRepair or ItemBuy is sent. A successful reply plays a sound, updates app state and cash,
 * shows a toast and closes the popup, and DestroyContents reports the outcome back under
 * "repurchase_ok".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brateto.Network;

public class PvpRePurchasePopupController : ViewController
{
    /// <summary>
    /// Filled from the intent's "ready_equip_detail" entry. For rod and reel, m_itemPrice is a
    /// per-point repair rate; for other types it is the full buy price.
    /// </summary>
    [SerializeField]    private ReadyEquipDetailData    m_readyEquipDetailData          =   null;
    
    public UILabel                          m_uiTitle                   =   null;
    public UITexture                        m_uiItemIcon                =   null;
    public UILabel                          m_uiCount                   =   null;
    public UILabel                          m_uiName                    =   null;
    public UILabel                          m_uiValue                   =   null;
    public UIButton                         m_uiReRepairButton          =   null;
    public UILabel                          m_uiReRepair                =   null;
    public UIButton                         m_uiRePurchaseButton        =   null;
    public UILabel                          m_uiRePurchase              =   null;
    public UISprite                         m_uiGoldIcon                =   null;
    public UISprite                         m_uiCashIcon                =   null;

    /// <summary>
    /// Set whenever a repair or buy button passes its null check, before the funds check runs.
    /// While it is set, the next CreateContents call clears it instead of rebuilding the UI. The
    /// success callbacks also clear it.
    /// </summary>
    bool m_isCheckSever = false;
    /// <summary>
    /// Becomes true only after a successful repair or buy reply, and is the value DestroyContents
    /// hands back to the caller.
    /// </summary>
    bool m_isCheckRePurchase = false;

    /// <summary>
    /// Cleared by the cancel handlers of the not-enough-funds message boxes. The next
    /// CreateContents call then sets it back and returns early.
    /// </summary>
    bool m_isCheckCreateContents = true;

    public override void CreateContents()
    {
        // This return happens before the intent or the server flag is examined, so a set
        // m_isCheckSever stays set for the call after this one.
        if (m_isCheckCreateContents == false)
        {
            m_isCheckCreateContents = true;
            return;
        }

        // Clearing Intent keeps the detail data from being replaced by later CreateContents calls
        // that carry no new intent.
        if (this.Intent != null && this.Intent.ContainsKey("ready_equip_detail") == true)
        {
            this.m_readyEquipDetailData = (ReadyEquipDetailData)this.Intent["ready_equip_detail"];
            this.Intent = null;
        }

        // 서버 체크 플레그 확인.
        if (this.m_isCheckSever == true)
        {
            this.m_isCheckSever = false;
        }
        // UI 설정.
        else
        {
            SetRePurchasePopup();
        }
    }

    /// <summary>
    /// Always returns a bool under "repurchase_ok". The info popup's callback closes that popup
    /// only when the value is true.
    /// </summary>
    public override void DestroyContents()
    {
        Dictionary<string, object> intentReturn = new Dictionary<string, object>();
        intentReturn.Add("repurchase_ok", this.m_isCheckRePurchase);
        this.IntentReturn = intentReturn;
    }

    public void OnRePurchaseCloseClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }

    /// <summary>
    /// Repairs are addressed by the player's item instance (m_userItemIdx), not by the table index.
    /// </summary>
    public void OnItemReRepairClick()
    {
        if (this.m_readyEquipDetailData != null)
        {
            long userItemIdx = this.m_readyEquipDetailData.m_userItemIdx;
            string itemType = this.m_readyEquipDetailData.m_itemType;

            bool check = CheckItemRepair();
            
            // Set even when the gold check fails, so the CreateContents call that follows skips
            // rebuilding.
            m_isCheckSever = true;
            if (check == true)
            {
                // Sent only when the gold check passed; otherwise CheckItemRepair has already
                // shown the not-enough-gold box.
                Packet.ToolRepair(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, userItemIdx, itemType, ToolRepairCallBack);
            }
        }
    }

    /// <summary>
    /// Code 1000 is success: the purchase flag is set, AppController applies the reply, cash is
    /// refreshed, a repair toast is shown and the popup closes through OnRePurchaseCloseClick. Any
    /// other code goes to the shared error handler, and the popup stays open.
    /// </summary>
    void ToolRepairCallBack(IDictionary json)
    {
        long code = (long)json["code"];
        if (code == 1000)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_buy_or_repair_ok");
            this.m_isCheckSever = false;
            this.m_isCheckRePurchase = true;

            SingletonMonoBehaviour<AppController>.Instance.RecvToolRepair(json);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();

            string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_item_repair_01");
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(message, Global.ToastType.toast_default, 1f, 0f, null);

            OnRePurchaseCloseClick();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    public void OnItemRePurchaseClick()
    {
        if (this.m_readyEquipDetailData != null)
        {
            long itemIdx = this.m_readyEquipDetailData.m_itemIdx;
            long itemPrice = this.m_readyEquipDetailData.m_itemPrice;
            string itemPriceType = this.m_readyEquipDetailData.m_itemPriceType;
            string itemType = this.m_readyEquipDetailData.m_itemType;

            // Uses the stored price as is. For line and bait, this is the full price reported by
            // the server.
            bool check = this.CheckItemCurrency(itemPriceType, itemPrice);

            // 서버 체크 플레그 설정.
            m_isCheckSever = true;
            if (check == true)
            {
                long uIdx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
                string sessionKey = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

                Packet.ItemBuy(uIdx, sessionKey, itemIdx, itemType, ItemBuyCallBack);
            }
        }
    }

    /// <summary>
    /// Same success path as ToolRepairCallBack, except the reply goes to RecvItemBuy and a
    /// different toast string is shown.
    /// </summary>
    void ItemBuyCallBack(IDictionary json)
    {
        long code = (long)json["code"];
        if (code == 1000)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_buy_or_repair_ok");
            this.m_isCheckSever = false;
            this.m_isCheckRePurchase = true;

            SingletonMonoBehaviour<AppController>.Instance.RecvItemBuy(json);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();

            string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_item_repair_02");
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(message, Global.ToastType.toast_default, 1f, 0f, null);

            OnRePurchaseCloseClick();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Compares the balance of the currency named by priceType ("g" for gold, "c" for cash) with
    /// price, and returns true when it is enough. When short, it shows a message box whose OK opens
    /// the matching store, and returns false. Any other priceType leaves the balance at 0, so any
    /// positive price fails without a message box, while a price of 0 passes.
    /// </summary>
    bool CheckItemCurrency(string priceType, long price)
    {
        long myGold = 0;
        string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
        string message = string.Empty;
        string name = string.Empty;

        if (priceType == "g")
        {
            myGold = SingletonMonoBehaviour<AppController>.Instance.Gold;
            name = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
        }
        else if (priceType == "c")
        {
            myGold = SingletonMonoBehaviour<AppController>.Instance.Cash;
            name = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_cash");
        }

        if (myGold < price)
        {
            // The currency name is formatted into the shortage text, followed by a blank line and
            // the prompt string.
            message = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", new object[] { name })
                + "\n\n"
                    + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");

            // OK opens the store for the same currency, then raises the manager's
            // IsCheckDontCreateContents flag.
            UIMessageBoxController.DelegateOk okDelegate = () =>
                {
                    if (priceType == "g")
                    {
                        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIGoldStore)", null, null);
                    }
                    else if (priceType == "c")
                    {
                        SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UICashStore)", null, null);
                    }

                    SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
                };
            // Cancel makes this popup skip its next CreateContents call; see
            // m_isCheckCreateContents.
            UIMessageBoxController.DelegateCancel cancelDelegate = () =>
                {
                    m_isCheckCreateContents = false;
                };
            // Gold uses the message_ads_gold box type; cash uses the default type.
            if (priceType == "g")
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, message, okDelegate, cancelDelegate, Global.MessageBoxType.message_ads_gold, 0);
            }
            else if (priceType == "c")
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, message, okDelegate, cancelDelegate, Global.MessageBoxType.message_default, 0);
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks that the player's gold covers a full repair of a rod or reel. The cost is RepairPrice
    /// times the missing durability: RepairPrice 10, Durability 100 and count 40 give 10 × 60 = 600
    /// gold. Returns false for null data, or when gold is short after showing the store prompt. For
    /// other types, or a missing enchant row, the cost stays 0, and the check passes unless Gold is
    /// negative.
    /// </summary>
    bool CheckItemRepair()
    {
        if (this.m_readyEquipDetailData == null)
        {
            return false;
        }

        long itemIdx = this.m_readyEquipDetailData.m_itemIdx;
        long itemCount = this.m_readyEquipDetailData.m_itemCount;
        string itemType = this.m_readyEquipDetailData.m_itemType;

        string goldString = string.Empty;
        long durability = 0;
        string message = string.Empty;
        long goldValue = 0;

        if (itemType == Global.ItemType.rod.ToString())
        {
            TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
            if (tbRodEnchant != null)
            {
                durability = tbRodEnchant.Durability;
                goldValue = tbRodEnchant.RepairPrice * (durability - itemCount);
                goldString = Util.GetComma(goldValue) + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
            }
        }
        else if (itemType == Global.ItemType.reel.ToString())
        {
            TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
            if (tbReelEnchant != null)
            {
                durability = tbReelEnchant.Durability;
                goldValue = tbReelEnchant.RepairPrice * (durability - itemCount);
                goldString = Util.GetComma(goldValue) + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
            }
        }

        // 골드가 부족하면.
        if (SingletonMonoBehaviour<AppController>.Instance.Gold < goldValue)
        {
            string title1 = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
            string name = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
            message = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", new object[] { name })
                + "\n\n"
                    + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");

            // Repairs are paid only in gold, so OK always opens the gold store.
            UIMessageBoxController.DelegateOk okDelegate1 = () =>
                {
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIGoldStore)", null, null);
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
                };
            UIMessageBoxController.DelegateCancel cancelDelegate1 = () =>
            {
                m_isCheckCreateContents = false;
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title1, message, okDelegate1, cancelDelegate1, Global.MessageBoxType.message_ads_gold, 0);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Expects m_readyEquipDetailData to be set; unlike the button handlers, it does not check for
    /// null. Both buttons are hidden first, and only the one for the item type is shown again:
    /// repair for rod and reel, purchase for line and bait. An unknown type leaves both buttons
    /// hidden and every label empty.
    /// </summary>
    void SetRePurchasePopup()
    {
        this.m_uiReRepairButton.gameObject.SetActive(false);
        this.m_uiRePurchaseButton.gameObject.SetActive(false);

        long itemIdx = this.m_readyEquipDetailData.m_itemIdx;
        long count = this.m_readyEquipDetailData.m_itemCount;
        long itemPrice = this.m_readyEquipDetailData.m_itemPrice;
        string itemPriceType = this.m_readyEquipDetailData.m_itemPriceType;
        string itemType = this.m_readyEquipDetailData.m_itemType;

        this.m_uiReRepair.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");
        this.m_uiRePurchase.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_03");

        string title = string.Empty;
        string messageCount = string.Empty;
        string messageName = string.Empty;
        string messageValue = string.Empty;

        if (itemType == Global.ItemType.rod.ToString())
        {
            this.m_uiReRepairButton.gameObject.SetActive(true);

            title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_02");
            title = title + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");

            TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
            if (tbRodEnchant != null)
            {
                TBRod tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(tbRodEnchant.RodIdx);
                if (tbRod != null)
                {
                    // The level gets a "+" prefix and is joined to the name without a space, so
                    // level 3 gives "+3" followed by the name.
                    messageName = "+" + tbRodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbRod.NameCode);

                    Texture2D icon = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.rod.ToString(), itemIdx);
                    this.m_uiItemIcon.mainTexture = icon;
                }
                // Count and cost are still set when the base rod row is missing; only the name and
                // icon depend on it.
                messageCount = count.ToString() + " / " + tbRodEnchant.Durability.ToString();
                // itemPrice is the per-point repair rate here. With rate 10, Durability 100 and
                // count 40, the value label gets 600, formatted by Util.GetComma.
                long gold = itemPrice * (tbRodEnchant.Durability - count);
                messageValue = Util.GetComma(gold);
            }
        }
        else if (itemType == Global.ItemType.reel.ToString())
        {
            this.m_uiReRepairButton.gameObject.SetActive(true);

            title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_03");
            title = title + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");

            TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
            if (tbReelEnchant != null)
            {
                TBReel tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(tbReelEnchant.ReelIdx);
                if (tbReel != null)
                {
                    messageName = "+" + tbReelEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbReel.NameCode);

                    Texture2D icon = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.reel.ToString(), itemIdx);
                    this.m_uiItemIcon.mainTexture = icon;
                }
                // Same calculation as the rod branch, using the reel enchant row.
                messageCount = count.ToString() + " / " + tbReelEnchant.Durability.ToString();
                long gold = itemPrice * (tbReelEnchant.Durability - count);
                messageValue = Util.GetComma(gold);
            }
        }
        else if (itemType == Global.ItemType.fish_line.ToString())
        {
            this.m_uiRePurchaseButton.gameObject.SetActive(true);

            title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_06");
            title = title + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_03");

            TBFishLine tbFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);
            if (tbFishLine != null)
            {
                messageName = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFishLine.NameCode);
                messageCount = "x  " + count.ToString();
                // For line and bait, the stored price is already the total and is shown unchanged.
                messageValue = Util.GetComma(itemPrice);

                Texture2D icon = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_line.ToString(), itemIdx);
                this.m_uiItemIcon.mainTexture = icon;
            }
        }
        else if (itemType == Global.ItemType.fish_bait.ToString())
        {
            this.m_uiRePurchaseButton.gameObject.SetActive(true);

            title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_04");
            title = title + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_03");

            TBFishBait tbFishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);
            if (tbFishBait != null)
            {
                messageName = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFishBait.NameCode);
                messageCount = "x  " + count.ToString();
                messageValue = Util.GetComma(itemPrice);

                Texture2D icon = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_bait.ToString(), itemIdx);
                this.m_uiItemIcon.mainTexture = icon;
            }
        }

        // A price type other than "g" or "c" leaves both currency icons as they were.
        if (itemPriceType == "g")
        {
            this.m_uiGoldIcon.gameObject.SetActive(true);
            this.m_uiCashIcon.gameObject.SetActive(false);
        }
        else if (itemPriceType == "c")
        {
            this.m_uiGoldIcon.gameObject.SetActive(false);
            this.m_uiCashIcon.gameObject.SetActive(true);
        }

        this.m_uiTitle.text = title;
        this.m_uiCount.text = messageCount;
        this.m_uiName.text = messageName;
        this.m_uiValue.text = messageValue;
    }
}
