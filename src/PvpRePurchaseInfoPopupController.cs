/*
 * Shows a popup about one equipped item and forwards the player to the repair or repurchase popup.
 * CreateContents takes a ReadyEquipData from the intent and fills the labels and icon according to
 * the item type. When the action button is pressed, rod and reel prices are read from the enchant
 * tables, while other types get their price from an ItemBuyInfo server request. Either way the
 * root view's ReadyEquipDetailData is filled and passed to Panel(PvpRePurchasePopup). When that
 * popup reports repurchase_ok as true, this popup removes itself as well.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brateto.Network;

public class PvpRePurchaseInfoPopupController : ViewController
{
    [SerializeField]
    private ReadyEquipData m_readyEquipData = null;

    public UILabel                              m_uiTitle                   = null;
    public UILabel                              m_uiMessage01               = null;
    public UILabel                              m_uiMessage02               = null;
    public UITexture                            m_uiItemIcon                = null;
    public UILabel                              m_uiCount                   = null;
    public UIButton                             m_uiRePurchasePopupButton   = null;
    public UILabel                              m_uiRePurchase              = null;

    /// <summary>
    /// While true, CreateContents rebuilds the popup. When false, the next call only sets it back
    /// to true and returns, so exactly one rebuild is skipped.
    /// </summary>
    bool m_isCheckCreateContents = true;

    void Start()
    {
        this.m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
    }

    /// <summary>
    /// Receives the IntentReturn of the repurchase popup, whose DestroyContents always stores a
    /// bool under "repurchase_ok". Only a true value closes this popup too. A null dictionary, a
    /// missing key or false leaves it open.
    /// </summary>
    void RePurchasePopupCallBack(Dictionary<string, object> dic)
    {
        if (dic != null && dic.ContainsKey("repurchase_ok") == true)
        {
            bool repurchaseOk = (bool)dic["repurchase_ok"];
            if (repurchaseOk == true)
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
            }
        }
    }

    public override void CreateContents()
    {
        if (m_isCheckCreateContents == false)
        {
            m_isCheckCreateContents = true;
            return;
        }

        // Intent is cleared after reading, so a later CreateContents call with no new intent keeps
        // the stored data.
        if (this.Intent != null && this.Intent.ContainsKey("ready_equip") == true)
        {
            this.m_readyEquipData = (ReadyEquipData)this.Intent["ready_equip"];
            this.Intent = null;
        }

        SetRePurchaseInfoPopup();
    }

    public void OnRePurchaseCloseClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }

    public void OnRePurchaseClick()
    {
        // 다시 구매하기.
        long userItemIdx = m_readyEquipData.m_userItemIdx;
        long itemIdx = m_readyEquipData.m_itemIdx;
        long count = m_readyEquipData.m_itemCount;
        string itemType = m_readyEquipData.m_itemType;
        // Rod and reel go straight to the repair popup without a server round trip. Every other
        // type asks the server for its price first.
        if (itemType == Global.ItemType.rod.ToString() || itemType == Global.ItemType.reel.ToString())
        {
            long repairPrice = 0;
            // Repairs are always priced in gold. RepairPrice is a per-point rate that the detail
            // popup multiplies by the missing durability: rate 10, durability 100 and count 40
            // give 600.
            string priceType = "g";
            if (itemType == Global.ItemType.rod.ToString())
            {
                TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
                // If the enchant row is missing, the price stays 0.
                if (tbRodEnchant != null)
                {
                    repairPrice = tbRodEnchant.RepairPrice;
                }
            }
            else if (itemType == Global.ItemType.reel.ToString())
            {
                TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
                if (tbReelEnchant != null)
                {
                    repairPrice = tbReelEnchant.RepairPrice;
                }
            }

            // The ReadyEquipDetailData component on the root view is filled in place and handed
            // over in the intent, so the detail popup reads this same object.
            ReadyEquipDetailData readyEquipDetail = this.RootView.GetComponent<ReadyEquipDetailData>();
            readyEquipDetail.m_userItemIdx = userItemIdx;
            readyEquipDetail.m_itemIdx = itemIdx;
            readyEquipDetail.m_itemCount = count;
            readyEquipDetail.m_itemPrice = repairPrice;
            readyEquipDetail.m_itemPriceType = priceType;
            readyEquipDetail.m_itemType = itemType;

            Dictionary<string, object> intent = new Dictionary<string, object>();
            intent.Add("ready_equip_detail", readyEquipDetail);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(PvpRePurchasePopup)", intent, RePurchasePopupCallBack);
        }
        else
        {
            // For line, bait and any other type, the price and currency come from the server and
            // are applied in ItemBuyInfoCallBack.
            long uIdx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
            string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;

            Packet.ItemBuyInfo(uIdx, admitCode, itemIdx, itemType, ItemBuyInfoCallBack);
        }
    }

    void ItemBuyInfoCallBack(IDictionary json)
    {
        // Code 1000 is handled as success. Any other code goes to the shared error handler, and no
        // popup opens.
        long code = (long)json["code"];
        if (code == 1000)
        {
            string itemType = (string)json["item_type"];
            long itemCode = (long)json["item_idx"];
            long itemCount = (long)json["item_count"];
            string priceType = (string)json["price_type"];
            long price = (long)json["price"];

            // Unlike the repair path, m_userItemIdx is not written here. The detail popup's buy
            // request reads only the item index, type, price and price type.
            ReadyEquipDetailData readyEquipDetail = this.RootView.GetComponent<ReadyEquipDetailData>();
            readyEquipDetail.m_itemIdx = itemCode;
            readyEquipDetail.m_itemCount = itemCount;
            readyEquipDetail.m_itemPrice = price;
            readyEquipDetail.m_itemPriceType = priceType;
            readyEquipDetail.m_itemType = itemType;

            Dictionary<string, object> intent = new Dictionary<string, object>();
            intent.Add("ready_equip_detail", readyEquipDetail);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(PvpRePurchasePopup)", intent, RePurchasePopupCallBack);
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    /// <summary>
    /// Does nothing when no data is set. Rod and reel show the count against maximum durability
    /// plus the repair label; line and bait show "x  count" plus the purchase label. An unknown
    /// type leaves all three messages empty but still loads an icon.
    /// </summary>
    void SetRePurchaseInfoPopup()
    {
        if (this.m_readyEquipData != null)
        {
            long itemIdx = m_readyEquipData.m_itemIdx;
            long count = m_readyEquipData.m_itemCount;
            string itemType = this.m_readyEquipData.m_itemType;

            string title = string.Empty;
            string message01 = string.Empty;
            string message02 = string.Empty;
            string messageCount = string.Empty;
            string repurchase = string.Empty;

            if (itemType == Global.ItemType.rod.ToString())
            {
                title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_02");
                // Rod and reel put a space between the item title and the message text; line and
                // bait join them directly.
                message01 = title + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_01");
                message02 = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_02");
                repurchase = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");
                TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
                // Without an enchant row, the count label stays empty. Example: count 40 with
                // Durability 100 shows "40 / 100".
                if (tbRodEnchant != null)
                {
                    messageCount = count.ToString() + " / " + tbRodEnchant.Durability.ToString();
                }
            }
            else if (itemType == Global.ItemType.reel.ToString())
            {
                title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_03");
                message01 = title + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_01");
                message02 = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_02");
                repurchase = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");
                TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
                if (tbReelEnchant != null)
                {
                    messageCount = count.ToString() + " / " + tbReelEnchant.Durability.ToString();
                }
            }
            else if (itemType == Global.ItemType.fish_line.ToString())
            {
                title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_06");
                message01 = title + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_05");
                message02 = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_06");
                messageCount = "x  " + count.ToString();
                repurchase = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_03");
            }
            else if (itemType == Global.ItemType.fish_bait.ToString())
            {
                title = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_04");
                message01 = title + SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_05");
                message02 = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_06");
                messageCount = "x  " + count.ToString();
                repurchase = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_03");
            }

            this.m_uiMessage01.text = message01;
            this.m_uiMessage02.text = message02;
            this.m_uiCount.text = messageCount;

            this.m_uiItemIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(itemType, itemIdx);
            this.m_uiRePurchase.text = repurchase;
        }
    }
}
