/*
 * Confirms a repair (rods, reels) or a rebuy (fish line, bait) of an item described by a
 * ReadyEquipDetailData received in the intent. SetRePurchasePopup shows one of the two buttons
 * along with the name, the durability or quantity, and the price. The click handlers first check
 * the player's gold or cash, then send ToolRepair or ItemBuy. The success callbacks update player
 * data through AppController, show a toast and close the panel. m_isCheckRePurchase records
 * success and DestroyContents hands it back as repurchase_ok, while two flags let CreateContents
 * skip rebuilding after a server request or a declined shortfall box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brateto.Network;

public class UIRePurchasePopupController : ViewController
{
	/// <summary>
	/// Set from the intent. For rods and reels its price is multiplied by the missing durability;
	/// for other types the price is shown as it is.
	/// </summary>
	[SerializeField]
	ReadyEquipDetailData m_readyEquipDetailData = null;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public UILabel m_uiTitle = null;
	public UITexture m_uiItemIcon = null;
	public UILabel m_uiCount = null;
	public UILabel m_uiName = null;
	public UILabel m_uiValue = null;
	public UIButton m_uiReRepairButton = null;
	public UILabel m_uiReRepair = null;
	public UIButton m_uiRePurchaseButton = null;	
	public UILabel m_uiRePurchase = null;
	public UISprite m_uiGoldIcon = null;
	public UISprite m_uiCashIcon = null;
	
	/// <summary>
	/// Set true when a repair or buy is attempted and cleared on success; while it is true,
	/// CreateContents clears it instead of rebuilding the labels.
	/// </summary>
	private bool m_isCheckSever = false;
	
	/// <summary>
	/// Becomes true only in a success callback; DestroyContents reports it.
	/// </summary>
	private bool m_isCheckRePurchase = false;
	
	/// <summary>
	/// Set false by the cancel action of a shortfall message box, which makes the next
	/// CreateContents return early and restore it to true.
	/// </summary>
	private bool m_isCheckCreateContents = true;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public override void CreateContents()
	{
		if(m_isCheckCreateContents == false)
		{
			m_isCheckCreateContents = true;
			return;
		}
		
		// The intent is read before the m_isCheckSever check, so a new detail object is stored
		// even when the label rebuild is skipped.
		if(Intent != null && Intent.ContainsKey("ready_equip_detail") == true)
		{
			m_readyEquipDetailData = (ReadyEquipDetailData)Intent["ready_equip_detail"];
			Intent = null;
		}
		
		if(m_isCheckSever == true)
		{
			m_isCheckSever = false;
		}
		else
		{
			SetRePurchasePopup();
		}
	}	
	
	/// <summary>
	/// Reports the outcome to the opener under repurchase_ok, the key that the info popup's
	/// callback reads; closing without a success reports false.
	/// </summary>
	public override void DestroyContents()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("repurchase_ok", m_isCheckRePurchase);
		IntentReturn = dic;
	}
	
	public void OnRePurchaseCloseClick()
	{
		ViewControllerManager.Instance.RemoveViewController(this);
	}
	
	/// <summary>
	/// Repair flow. CheckItemRepair may show a shortfall box and return false, but m_isCheckSever
	/// is set in both cases, so the next CreateContents skips the rebuild.
	/// </summary>
	public void OnItemReRepairClick()
	{
		if(m_readyEquipDetailData != null)
		{
			long  userItemIdx = m_readyEquipDetailData.m_userItemIdx;
			string itemType = m_readyEquipDetailData.m_itemType;
			
			bool isRepair = CheckItemRepair();
			
			m_isCheckSever = true;
			
			if(isRepair == true)
			{
				Packet.ToolRepair(AppController.Instance.UIdx, AppController.Instance.AdmitCode, userItemIdx, itemType, new GameServer.OnRecvCallBack(ToolRepairCallBack));
			}
		}
	}
	
	/// <summary>
	/// On success the order matters: m_isCheckRePurchase is set before OnRePurchaseCloseClick
	/// removes the panel, so DestroyContents reports true. The reply is passed to RecvToolRepair
	/// before the cash display is refreshed.
	/// </summary>
	void ToolRepairCallBack(IDictionary json)
	{
		long code = (long)json["code"];
		if(code == (long)Global.ServerEventCode.success)
		{
			SoundManager.Instance.PlayOneShot("game_buy_or_repair_ok");
			
			m_isCheckSever = false;
			
			m_isCheckRePurchase = true;
			
			AppController.Instance.RecvToolRepair(json);			
			ViewControllerManager.Instance.UpdateCash();
			
			string usetoastmsg =  TableManager.Instance.GetString("ingame_item_repair_01");
			ViewControllerManager.Instance.ShowToast(usetoastmsg, Global.ToastType.toast_default, 1.0f, 0f, null);
			
			OnRePurchaseCloseClick();
		}
		else
		{
			AppController.Instance.DefaultErrorHandler(json);
		}
	}
	
	/// <summary>
	/// Buy flow, mirroring the repair flow, with the currency check driven by the stored price type
	/// and price.
	/// </summary>
	public void OnItemRePurchaseClick()
	{
		if(m_readyEquipDetailData != null)
		{
			long itemIdx = m_readyEquipDetailData.m_itemIdx;
			long itemPrice = m_readyEquipDetailData.m_itemPrice;
			string itemPriceType = m_readyEquipDetailData.m_itemPriceType;
			string itemType = m_readyEquipDetailData.m_itemType;
			
			bool isBuy = CheckItemCurrency(itemPriceType, itemPrice);
			
			m_isCheckSever = true;
			
			if(isBuy == true)
			{
				long UIdx = AppController.Instance.UIdx;
				string admitCode = AppController.Instance.AdmitCode;
				
				Packet.ItemBuy(UIdx, admitCode, itemIdx, itemType, new GameServer.OnRecvCallBack(ItemBuyCallBack));
			}
		}
	}
	
	/// <summary>
	/// Same success sequence as ToolRepairCallBack, but it calls RecvItemBuy and shows a different
	/// toast string.
	/// </summary>
	void ItemBuyCallBack(IDictionary json)
	{
		long code = (long)json["code"];
		if(code == (long)Global.ServerEventCode.success)
		{
			SoundManager.Instance.PlayOneShot("game_buy_or_repair_ok");
			
			m_isCheckSever = false;
			
			m_isCheckRePurchase = true;
			
			AppController.Instance.RecvItemBuy(json);
			ViewControllerManager.Instance.UpdateCash();
			
			string usetoastmsg =  TableManager.Instance.GetString("ingame_item_repair_02");
			ViewControllerManager.Instance.ShowToast(usetoastmsg, Global.ToastType.toast_default, 1.0f, 0f, null);
			
			OnRePurchaseCloseClick();
		}
		else
		{
			AppController.Instance.DefaultErrorHandler(json);
		}
	}
	
	/// <summary>
	/// Returns true when the matching balance covers the price: "g" compares gold and "c" compares
	/// cash. Any other type leaves the balance at 0, so a positive price returns false without
	/// showing a box. For example, gold 500 against price 800 returns false and shows a box whose
	/// OK opens the gold store.
	/// </summary>
	bool CheckItemCurrency(string priceType, long price)
	{
		long haveCurrency = 0;
		
		string messageTitle = TableManager.Instance.GetString("ingame_ui_ready_05");
		string message = string.Empty;
		string priceName = string.Empty;
		
		if(priceType == "g")
		{
			haveCurrency = AppController.Instance.Gold;
			priceName = TableManager.Instance.GetString("name_item_currency_gold");
		}
		else if(priceType == "c")
		{
			haveCurrency = AppController.Instance.Cash;
			priceName = TableManager.Instance.GetString("name_item_currency_cash");
		}
		
		if(haveCurrency < price)
		{
			message = TableManager.Instance.GetString("system_message_emety", priceName) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");
			
			UIMessageBoxController.DelegateOk ok = () => 
			{
				if(priceType == "g")
				{
					// UI 상점으로 이동한다.
					ViewControllerManager.Instance.CreateViewController("Panel(UIGoldStore)", null, null);
				}
				else if(priceType == "c")
				{
					// UI 상점으로 이동한다.
					ViewControllerManager.Instance.CreateViewController("Panel(UICashStore)", null, null);
				}
				
				ViewControllerManager.Instance.IsCheckDontCreateContents = true;
			};
			
			UIMessageBoxController.DelegateCancel cancel = () => 
			{
				// Declining makes the next CreateContents skip the rebuild once.
				m_isCheckCreateContents = false;
			};
			
			if(priceType == "g")
			{
				ViewControllerManager.Instance.ShowMessageBox(messageTitle, message, ok, cancel, Global.MessageBoxType.message_ads_gold, 0L);
			}
			else if(priceType == "c")
			{
				ViewControllerManager.Instance.ShowMessageBox(messageTitle, message, ok, cancel, Global.MessageBoxType.message_default, 0L);
			}
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Recomputes the full repair cost from the table rather than from m_itemPrice: the repair
	/// price per point times the missing durability. For example, 10 per point with durability 100
	/// and count 40 gives 10 * 60 = 600 gold. Other types cost 0 and pass. A gold shortfall shows
	/// the gold store box and returns false.
	/// </summary>
	bool CheckItemRepair()
	{
		if(m_readyEquipDetailData == null)
		{
			return false;
		}
		
		long itemIdx = m_readyEquipDetailData.m_itemIdx;
		long itemCount = m_readyEquipDetailData.m_itemCount;
		string itemType = m_readyEquipDetailData.m_itemType;
		
		string uiValue = string.Empty;
		
		long durability = 0;
		
		string message = string.Empty;
		
		long repairPrice = 0L;
		
		if(itemType == Global.ItemType.rod.ToString())
		{
			TBRodEnchant rodEnchant = TableManager.Instance.GetRodEnchant(itemIdx);
			
			if(rodEnchant != null)
			{
				durability = rodEnchant.Durability;
				
				repairPrice = rodEnchant.RepairPrice * (durability - itemCount);
				
				uiValue = Util.GetComma(repairPrice) + TableManager.Instance.GetString("name_item_currency_gold");
			}
		}
		else if(itemType == Global.ItemType.reel.ToString())
		{
			TBReelEnchant reelEnchant = TableManager.Instance.GetReelEnchant(itemIdx);
			
			if(reelEnchant != null)
			{
				durability = reelEnchant.Durability;
				
				repairPrice = reelEnchant.RepairPrice * (durability - itemCount);
				
				uiValue = Util.GetComma(repairPrice) + TableManager.Instance.GetString("name_item_currency_gold");
			}
		}
		
		if(AppController.Instance.Gold < repairPrice)
		{
			string messageTitle = TableManager.Instance.GetString("ingame_ui_ready_05");
			string priceName = TableManager.Instance.GetString("name_item_currency_gold");
			
			message = TableManager.Instance.GetString("system_message_emety", priceName) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");
			
			UIMessageBoxController.DelegateOk ok = () => 
			{
				// UI 상점으로 이동한다.
				ViewControllerManager.Instance.CreateViewController("Panel(UIGoldStore)", null, null);
				ViewControllerManager.Instance.IsCheckDontCreateContents = true;
			};
			
			UIMessageBoxController.DelegateCancel cancel = () => 
			{
				m_isCheckCreateContents = false;
			};
			
			ViewControllerManager.Instance.ShowMessageBox(messageTitle, message, ok, cancel, Global.MessageBoxType.message_ads_gold, 0L);
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Hides both action buttons, then shows only the one that fits the type: repair for rods and
	/// reels, rebuy for fish line and bait. An unknown type shows neither button and leaves the
	/// labels empty. m_readyEquipDetailData must be set, because its fields are read without a null
	/// check.
	/// </summary>
	void SetRePurchasePopup()
	{
		m_uiReRepairButton.gameObject.SetActive(false);
		m_uiRePurchaseButton.gameObject.SetActive(false);
		
		long itemIdx = m_readyEquipDetailData.m_itemIdx;
		long itemCount = m_readyEquipDetailData.m_itemCount;
		long itemPrice = m_readyEquipDetailData.m_itemPrice;
		string itemPriceType = m_readyEquipDetailData.m_itemPriceType;
		string itemType = m_readyEquipDetailData.m_itemType;
		
		m_uiReRepair.text = TableManager.Instance.GetString("mybag_item_common_button_01");
		m_uiRePurchase.text = TableManager.Instance.GetString("ingame_ui_text_03");
		
		string uiTitle = string.Empty;
		string uiCount = string.Empty;
		string uiName = string.Empty;
		string uiValue = string.Empty;
		
		if(itemType == Global.ItemType.rod.ToString())
		{
			m_uiReRepairButton.gameObject.SetActive(true);
			
			uiTitle = TableManager.Instance.GetString("mybag_button_02");
			
			uiTitle = uiTitle + " " + TableManager.Instance.GetString("mybag_item_common_button_01");
			
			TBRodEnchant rodEnchant = TableManager.Instance.GetRodEnchant(itemIdx);
			
			if(rodEnchant != null)
			{
				TBRod rod = TableManager.Instance.GetRod(rodEnchant.RodIdx);
				
				if(rod != null)
				{
					// The name is "+" and the enchant level placed before the localized name, so
					// level 3 gives "+3" followed by the name.
					uiName = "+" + rodEnchant.Level.ToString() + TableManager.Instance.GetString(rod.NameCode);
					
					Texture2D icon = ResourceManager.Instance.LoadItemIcon(Global.ItemType.rod.ToString(), itemIdx);
					m_uiItemIcon.mainTexture = icon;
				}
				
				uiCount = itemCount.ToString() + " / " + rodEnchant.Durability.ToString();
				
				// The displayed cost is m_itemPrice times the missing durability; with price 10,
				// durability 100 and count 40 it shows 600, formatted by Util.GetComma.
				long repairPrice = itemPrice * (rodEnchant.Durability - itemCount);
				
				uiValue = Util.GetComma(repairPrice);
			}
		}
		else if(itemType == Global.ItemType.reel.ToString())
		{
			m_uiReRepairButton.gameObject.SetActive(true);
			
			uiTitle = TableManager.Instance.GetString("mybag_button_03");
			
			uiTitle = uiTitle + " " + TableManager.Instance.GetString("mybag_item_common_button_01");
			
			TBReelEnchant reelEnchant = TableManager.Instance.GetReelEnchant(itemIdx);
			
			if(reelEnchant != null)
			{
				TBReel reel = TableManager.Instance.GetReel(reelEnchant.ReelIdx);
				
				if(reel != null)
				{
					uiName = "+" + reelEnchant.Level.ToString() + TableManager.Instance.GetString(reel.NameCode);
					
					Texture2D icon = ResourceManager.Instance.LoadItemIcon(Global.ItemType.reel.ToString(), itemIdx);
					m_uiItemIcon.mainTexture = icon;
				}
				
				uiCount = itemCount.ToString() + " / " + reelEnchant.Durability.ToString();
				
				long repairPrice = itemPrice * (reelEnchant.Durability - itemCount);
				
				uiValue = Util.GetComma(repairPrice);
			}
		}
		else if(itemType == Global.ItemType.fish_line.ToString())
		{
			m_uiRePurchaseButton.gameObject.SetActive(true);
			
			uiTitle = TableManager.Instance.GetString("mybag_button_06");
			
			uiTitle = uiTitle + " " + TableManager.Instance.GetString("ingame_ui_text_03");
			
			TBFishLine fishLine = TableManager.Instance.GetFishLine(itemIdx);
			
			if(fishLine != null)
			{
				uiName = TableManager.Instance.GetString(fishLine.NameCode);
				
				uiCount = "x  " + itemCount.ToString();
				
				// The buy price is shown as received, without multiplying by the count.
				uiValue = Util.GetComma(itemPrice);
				
				Texture2D icon = ResourceManager.Instance.LoadItemIcon(Global.ItemType.fish_line.ToString(), itemIdx);
				m_uiItemIcon.mainTexture = icon;
			}
		}
		else if(itemType == Global.ItemType.fish_bait.ToString())
		{
			m_uiRePurchaseButton.gameObject.SetActive(true);
			
			uiTitle = TableManager.Instance.GetString("mybag_button_04");
			
			uiTitle = uiTitle + " " + TableManager.Instance.GetString("ingame_ui_text_03");
			
			TBFishBait fishBait = TableManager.Instance.GetFishBait(itemIdx);
			
			if(fishBait != null)
			{
				uiName = TableManager.Instance.GetString(fishBait.NameCode);
				
				uiCount = "x  " + itemCount.ToString();
				
				uiValue = Util.GetComma(itemPrice);
				
				Texture2D icon = ResourceManager.Instance.LoadItemIcon(Global.ItemType.fish_bait.ToString(), itemIdx);
				m_uiItemIcon.mainTexture = icon;
			}
		}
		
		// The currency icon follows the price type; an unknown type leaves both icons as they
		// were.
		if(itemPriceType == "g")
		{
			m_uiGoldIcon.gameObject.SetActive(true);
			m_uiCashIcon.gameObject.SetActive(false);
		}
		else if(itemPriceType == "c")
		{
			m_uiGoldIcon.gameObject.SetActive(false);
			m_uiCashIcon.gameObject.SetActive(true);
		}
		
		m_uiTitle.text = uiTitle;
		m_uiCount.text = uiCount;
		m_uiName.text = uiName;
		m_uiValue.text = uiValue;
	}
}
