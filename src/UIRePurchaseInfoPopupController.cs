/*
 * Shows a notice about one equipped item (rod, reel, fish line or bait) and lets the player either
 * swap it in the bag or repair or rebuy it. CreateContents takes a ReadyEquipData from the intent
 * and fills the labels. OnRePurchaseClick fills the ReadyEquipDetailData component on the root
 * view and opens the RePurchasePopup panel. For rods and reels it does this straight away, using
 * repair prices from the local table; for other types it first asks the server for the buy price
 * through ItemBuyInfo. RePurchasePopupCallBack closes this popup once that panel reports success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Brateto.Network;

public class UIRePurchaseInfoPopupController : ViewController
{
	/// <summary>
	/// Item data taken from the intent in CreateContents. It is serialized so the inspector can
	/// also hold it, and it is kept when a later intent lacks the key.
	/// </summary>
	[SerializeField]
	ReadyEquipData m_readyEquipData = null;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public UILabel m_uiTitle = null;
	public UILabel m_uiMessage01 = null;
	public UILabel m_uiMessage02 = null;
	public UITexture m_uiItemIcon = null;
	public UILabel m_uiCount = null;
	public UIButton m_uiChangeButton = null;
	public UILabel m_uiChange = null;
	public UIButton m_uiRePurchasePopupButton = null;
	public UILabel m_uiRePurchase = null;
	
	/// <summary>
	/// When false, the next CreateContents only resets it to true and skips rebuilding; it starts
	/// true so the first call builds the popup.
	/// </summary>
	private bool m_isCheckCreateContents = true;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	void Start() 
	{
		m_uiTitle.text = TableManager.Instance.GetString("ingame_ui_ready_05");
	}
	
	/// <summary>
	/// Receives the return dictionary of the RePurchasePopup panel. This popup is removed only when
	/// repurchase_ok is present and true, so a cancel or a failed purchase leaves it open for
	/// another choice.
	/// </summary>
	void RePurchasePopupCallBack(Dictionary<string, object> dic)
	{
		if(dic != null && dic.ContainsKey("repurchase_ok") == true)
		{
			// Direct cast: the stored value must be a boxed bool, or this line throws.
			bool isRePurchaseOk = (bool)dic["repurchase_ok"];
			if(isRePurchaseOk == true)
			{
				ViewControllerManager.Instance.RemoveViewController(this);
			}
		}
	}
	
	public override void CreateContents()
	{
		if(m_isCheckCreateContents == false)
		{
			m_isCheckCreateContents = true;
			return;
		}
		
		// Intent is cleared after reading, so a later CreateContents reuses m_readyEquipData
		// instead of reading the same entry again.
		if(Intent != null && Intent.ContainsKey("ready_equip") == true)
		{
			m_readyEquipData = (ReadyEquipData)Intent["ready_equip"];
			Intent = null;
		}
		
		SetRePurchaseInfoPopup();
	}
	
	public void OnRePurchaseCloseClick()
	{
		ViewControllerManager.Instance.RemoveViewController(this);
	}
	
	public void OnEquipChangeClick()
	{
		// 내가방으로 이동한다.
		Dictionary<string, object> dic = new Dictionary<string, object>();
		// Opens the bag with the item's state and bag_create_contents set to false, then removes
		// this popup; m_readyEquipData must be set, or the field access throws.
		dic.Add("item_states", m_readyEquipData.m_itemState);
		dic.Add("bag_create_contents", false);
		ViewControllerManager.Instance.CreateViewController("Panel(UIMyBag)", dic, null);
		
		ViewControllerManager.Instance.RemoveViewController(this);
	}
	
	public void OnRePurchaseClick()
	{
		long  userItemIdx = m_readyEquipData.m_userItemIdx;
		long itemIdx = m_readyEquipData.m_itemIdx;
		long itemCount = m_readyEquipData.m_itemCount;
		string itemType = m_readyEquipData.m_itemType;
		
		// Rods and reels are repaired, so their price comes from the local enchant table in gold
		// ("g") and no server call is needed; the price stays 0 when the enchant row is missing.
		// Any other type asks the server for its buy price first.
		if(itemType == Global.ItemType.rod.ToString() ||
			itemType == Global.ItemType.reel.ToString())
		{
			long priceValue = 0;
			string priceType = "g";
			
			if(itemType == Global.ItemType.rod.ToString())
			{
				TBRodEnchant rodEnchant = TableManager.Instance.GetRodEnchant(itemIdx);
				if(rodEnchant != null)
				{
					priceValue = rodEnchant.RepairPrice;
				}
			}
			else if(itemType == Global.ItemType.reel.ToString())
			{
				TBReelEnchant reelEnchant = TableManager.Instance.GetReelEnchant(itemIdx);
				if(reelEnchant != null)
				{
					priceValue = reelEnchant.RepairPrice;
				}
			}
			
			// The detail object is a component on the root view, shared by both paths and passed
			// by reference in the intent; fields not written here keep their earlier values.
			ReadyEquipDetailData readyEquipDetail = RootView.GetComponent<ReadyEquipDetailData>();
			readyEquipDetail.m_userItemIdx = userItemIdx;
			readyEquipDetail.m_itemIdx = itemIdx;
			readyEquipDetail.m_itemCount = itemCount;
			readyEquipDetail.m_itemPrice = priceValue;
			readyEquipDetail.m_itemPriceType = priceType;
			readyEquipDetail.m_itemType = itemType;
			
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("ready_equip_detail", readyEquipDetail);
			
			ViewController.OnIntentCallBack action = new ViewController.OnIntentCallBack(RePurchasePopupCallBack);
			ViewControllerManager.Instance.CreateViewController("Panel(RePurchasePopup)", dic, action);
		}
		else
		{
			long UIdx = AppController.Instance.UIdx;
			string admitCode = AppController.Instance.AdmitCode;
			
			// ItemBuyInfoCallBack continues this flow when the server answers.
			Packet.ItemBuyInfo(UIdx, admitCode, itemIdx, itemType, new GameServer.OnRecvCallBack(ItemBuyInfoCallBack));
		}
	}
	
	/// <summary>
	/// Fills the same shared detail component from the server reply and opens RePurchasePopup.
	/// Unlike the rod/reel path it does not set m_userItemIdx, which the repurchase popup reads
	/// only for repairs. Non-success codes go to the default error handler.
	/// </summary>
	void ItemBuyInfoCallBack(IDictionary json)
	{
		// Each field is cast directly, so a missing key or a different boxed type throws.
		long code = (long)json["code"];
		if(code == (long)Global.ServerEventCode.success)
		{
			string itemType = (string)json["item_type"];
			long itemIdx = (long)json["item_idx"];
			long itemCount = (long)json["item_count"];
			string priceType = (string)json["price_type"];
			long priceValue = (long)json["price"];
			
			ReadyEquipDetailData readyEquipDetail = RootView.GetComponent<ReadyEquipDetailData>();
			readyEquipDetail.m_itemIdx = itemIdx;
			readyEquipDetail.m_itemCount = itemCount;
			readyEquipDetail.m_itemPrice = priceValue;
			readyEquipDetail.m_itemPriceType = priceType;
			readyEquipDetail.m_itemType = itemType;
			
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("ready_equip_detail", readyEquipDetail);
			
			ViewController.OnIntentCallBack action = new ViewController.OnIntentCallBack(RePurchasePopupCallBack);
			ViewControllerManager.Instance.CreateViewController("Panel(RePurchasePopup)", dic, action);
		}
		else
		{
			AppController.Instance.DefaultErrorHandler(json);
		}
	}
	
	/// <summary>
	/// Builds label text for each item type. Rods and reels show current and maximum durability,
	/// for example count 40 with durability 100 gives "40 / 100". Fish line and bait show a
	/// quantity such as "x  5". An unknown type leaves the messages empty but still loads an icon.
	/// </summary>
	void SetRePurchaseInfoPopup()
	{
		if(m_readyEquipData != null)
		{
			long itemIdx = m_readyEquipData.m_itemIdx;
			long itemCount = m_readyEquipData.m_itemCount;
			string itemType = m_readyEquipData.m_itemType;
			
			string uiTitle = string.Empty;
			string uiMessage01 = string.Empty;
			string uiMessage02 = string.Empty;
			string uiCount = string.Empty;

			string uiChange = string.Empty;
			
			if(itemType == Global.ItemType.rod.ToString())
			{
				uiTitle = TableManager.Instance.GetString("mybag_button_02");
				
				// Rod and reel messages join the name to the text with a space, while the fish
				// line and bait branches join them without one.
				uiMessage01 = uiTitle + " " + TableManager.Instance.GetString("ingame_ui_text_01");
				uiMessage02 = TableManager.Instance.GetString("ingame_ui_text_02");
				uiChange = TableManager.Instance.GetString("mybag_item_common_button_01");
				
				TBRodEnchant rodEnchant = TableManager.Instance.GetRodEnchant(itemIdx);
				if(rodEnchant != null)
				{
					uiCount = itemCount.ToString() + " / " + rodEnchant.Durability.ToString();
				}
			}
			else if(itemType == Global.ItemType.reel.ToString())
			{
				uiTitle = TableManager.Instance.GetString("mybag_button_03");
				
				uiMessage01 = uiTitle + " " + TableManager.Instance.GetString("ingame_ui_text_01");
				uiMessage02 = TableManager.Instance.GetString("ingame_ui_text_02");
				uiChange = TableManager.Instance.GetString("mybag_item_common_button_01");
				
				TBReelEnchant reelEnchant = TableManager.Instance.GetReelEnchant(itemIdx);
				if(reelEnchant != null)
				{
					uiCount = itemCount.ToString() + " / " + reelEnchant.Durability.ToString();
				}
			}
			else if(itemType == Global.ItemType.fish_line.ToString())
			{
				uiTitle = TableManager.Instance.GetString("mybag_button_06");
				
				uiMessage01 = uiTitle + TableManager.Instance.GetString("ingame_ui_text_05");
				uiMessage02 = TableManager.Instance.GetString("ingame_ui_text_06");
				uiCount = "x  " + itemCount.ToString();
				uiChange = TableManager.Instance.GetString("ingame_ui_text_03");
			}
			else if(itemType == Global.ItemType.fish_bait.ToString())
			{
				uiTitle = TableManager.Instance.GetString("mybag_button_04");
				
				uiMessage01 = uiTitle + TableManager.Instance.GetString("ingame_ui_text_05");
				uiMessage02 = TableManager.Instance.GetString("ingame_ui_text_06");
				uiCount = "x  " + itemCount.ToString();
				uiChange = TableManager.Instance.GetString("ingame_ui_text_03");
			}
			
			m_uiMessage01.text = uiMessage01;
			m_uiMessage02.text = uiMessage02;
			m_uiCount.text = uiCount;
			
			Texture2D icon = ResourceManager.Instance.LoadItemIcon(itemType, itemIdx);
			m_uiItemIcon.mainTexture = icon;
			
			// The change button's label is fixed, while the rebuy button shows the per-type text
			// chosen above.
			m_uiChange.text = TableManager.Instance.GetString("ingame_ui_text_04");
			m_uiRePurchase.text = uiChange;
		}
	}
}
