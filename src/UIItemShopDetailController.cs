/*
 * Shows the detail panel for one shop item and runs its purchase. CreateContents takes a
 * UIItemShopDetailData from Intent and then, unless a one-shot skip flag is cleared, calls
 * SetMyBagDetail. That method sets both purchase buttons from the normal or VIP level requirement
 * and fills either the tool panel (rod, reel, fish line) or the item panel (fish bait, ground
 * bait, ticket, booster) from TableManager rows. The purchase click builds a confirmation message,
 * checks the player's gold or cash through CheckItemPurchase and, once the player confirms, sends
 * a normal or VIP buy request whose reply goes to ItemShopPurchaseCallBack. DestroyContents
 * returns the shown item type and the inventory-limit flag to the caller through IntentReturn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A ViewController whose CreateContents and DestroyContents hooks drive the panel. Everything it
/// shows is read from m_uiItemShopDetailData, so that object must be set before any display or
/// purchase method can do work.
/// </summary>
public class UIItemShopDetailController : ViewController
{
	[SerializeField]
	private UIItemShopDetailData	m_uiItemShopDetailData;					// 상점 상세 데이터관리(Class 객체)
	/// <summary>
	/// Parent of the rod, reel and fish line widgets, which are found by child name. SetMyBagDetail
	/// hides it before choosing which panel to show.
	/// </summary>
	public GameObject				m_shopToolDetail;						// 낚시대 릴 상세
	/// <summary>
	/// Parent of the fish bait, ground bait, ticket and booster widgets, found by child name in the
	/// same way as the tool panel.
	/// </summary>
	public GameObject				m_shopItemDetail;						// 미끼 상세
	/// <summary>
	/// Enabled and disabled together with m_itemPurchaseButton by the level checks, whichever panel
	/// is visible.
	/// </summary>
	public UIButton					m_toolPurchaseButton;					// 구매버튼	[ 낚시대 릴 ]
	public UIButton					m_itemPurchaseButton;					// 구매버튼 [ 아이템 전체 ]
	/// <summary>
	/// Receives the same text as m_uiItemLimitLevel. The text is an empty string whenever the level
	/// requirement is met.
	/// </summary>
	public UILabel					m_uiToolLimitLevel;						// 구매제한 레벨 [ 낚시대 릴 ]
	public UILabel					m_uiItemLimitLevel;						// 구매제한 레벨 [ 아이템 전체 ]
	
	/// <summary>
	/// One-shot guard. While it is false, the next CreateContents sets it back to true and skips
	/// rebuilding the panels. CheckPopupCallBack assigns it from a returned "check_return" value.
	/// </summary>
	public bool						m_isCheckCreateContents				= true;
	/// <summary>
	/// Becomes true only when the player confirms the message box shown for reply code 2014.
	/// DestroyContents then adds "check_extend" = true to IntentReturn.
	/// </summary>
	private bool					m_isCheckExtend;						// 구매중 인벤토리 한계 도달 시 나감?
	/// <summary>
	/// Item type currently displayed. SetMyBagDetail assigns it and DestroyContents returns it
	/// under "shop_detail_states". It keeps its previous value when the type string matches none of
	/// the handled types.
	/// </summary>
	private Global.ItemType			m_shopDetailStates;						// 상점 -> 상세로 가있는 상태
	/// <summary>
	/// Set to true in DestroyContents just before it is written under "check_return".
	/// </summary>
	private bool					m_isCheckIntentReturn;					// IntentReturn

	#region Definition of 'IntentReturn'

	/// <summary>
	/// 1) {"check_return", (	bool				m_isCheckIntentReturn)		} => 나온 창으로 돌아오는지 체크 (인테트 사용 가능 이벤트 발생)
	/// 2) {"shop_detail_states",  (	Global.ItemType		m_shopDetailStates)		}	=> 상점 상세의 상태
	/// 3) {"check_extend", (	bool				true)						} => 인벤토리 한계 도달로 나감
	/// </summary>
	#endregion

	/// <summary>
	/// Intent 받기
	/// Popup에서 가지고 돌아온 결과를 돌려받는다.
	/// </summary>
	private void CheckPopupCallBack(Dictionary<string, object> dic)
	{
		// A null dictionary or a missing key leaves the flag unchanged. A false value makes the
		// next CreateContents skip one rebuild. The cast throws if the stored value is not a bool.
		if (dic != null && dic.ContainsKey("check_return"))
			m_isCheckCreateContents = (bool)dic["check_return"];
	}
	
	/// <summary>
	/// CreateContents
	/// </summary>
	public override void CreateContents()
	{

		// Intent is cleared after the data is taken. A later CreateContents without a new Intent
		// therefore keeps using the stored data instead of reading the same entry again.
		if(Intent != null && Intent.ContainsKey("detail_data"))
		{
			m_uiItemShopDetailData = (UIItemShopDetailData)Intent["detail_data"];
			Intent = null;
		}
		// A false flag skips exactly one rebuild and rearms itself, so the panels keep what they
		// showed before.
		if(m_isCheckCreateContents == false) 
			m_isCheckCreateContents = true;
		else
		{
			SetMyBagDetail();
		}
	}

	/// <summary>
	/// Builds the dictionary handed back to whichever controller opened this one. Its keys match
	/// the list in the region above.
	/// </summary>
	public override void DestroyContents()
	{
		m_isCheckIntentReturn = true;
		
		// A new dictionary is made on every call, so values from an earlier close never carry
		// over.
		Dictionary<string , object> dic = new Dictionary<string, object>();
		
		dic.Add ("check_return", m_isCheckIntentReturn);
		dic.Add ("shop_detail_states", m_shopDetailStates);
		
		// The key is added only when the flag is true. Receivers must therefore test whether the
		// key is present rather than read a false value.
		if(m_isCheckExtend)	dic.Add("check_extend", true);
		
		IntentReturn = dic;
	}

	/// <summary>
	/// SetMyBagDetail.
	/// </summary>
	private void SetMyBagDetail()
	{
		// Both panels start hidden so that only the one activated by the matching Set method
		// shows. A type string that matches no branch leaves both hidden.
		m_shopToolDetail.SetActive(false);
		m_shopItemDetail.SetActive(false);

		// The buttons are configured before the panel is filled. The VIP flag decides whether the
		// player's normal level or VIP level is compared with the item's requirement.
		bool isCheckVip = m_uiItemShopDetailData.m_checkVip;
		if(!isCheckVip)
			SetPurchaseButton();
		else
			SetPurchaseVipButton();
		
		// Compared with the enum member names as exact strings, for example "fish_line". Any other
		// spelling or casing falls through every branch.
		string itemType	= m_uiItemShopDetailData.m_itemType;
		
		if( itemType == Global.ItemType.rod.ToString() ) 			// 낚시대	
		{
			m_shopDetailStates = Global.ItemType.rod;
			SetShopRodItemDetail();		
		}
		else if( itemType == Global.ItemType.reel.ToString() ) 		// 릴
		{ 	
			m_shopDetailStates = Global.ItemType.reel;
			SetShopReelItemDetail();	
		}
		else if( itemType == Global.ItemType.fish_line.ToString() ) // 낚시줄
		{				
			m_shopDetailStates = Global.ItemType.fish_line;
			SetShopFishLineItemDetail();
		}
		else if( itemType == Global.ItemType.fish_bait.ToString() ) // 물고기 미끼
		{
			m_shopDetailStates = Global.ItemType.fish_bait;
			SetShopFishBaitItemDetail();
		}
		else if( itemType == Global.ItemType.ground_bait.ToString()) // 떡밥
		{
			m_shopDetailStates = Global.ItemType.ground_bait;
			SetShopGroundBaitItemDetail();
		}
		else if( itemType == Global.ItemType.ticket.ToString() )	 // 요금소	
		{
			m_shopDetailStates = Global.ItemType.ticket;
			SetShopTicketItemDetail();	
		}
		else if( itemType == Global.ItemType.boost.ToString() )		 // 부스터
		{
			m_shopDetailStates = Global.ItemType.boost;
			SetShopBoostItemDetail();	
		}
	}
	
	/// <summary>
	/// 구매버튼 설정
	/// </summary>
	private void SetPurchaseButton()
	{
		// 구매 버튼 유무 검사
		long level = SingletonMonoBehaviour<AppController>.Instance.Level;
		// Requirement from the shop data, compared with the player's current level from
		// AppController.
		long limitLevel = m_uiItemShopDetailData.m_limitLevel;
		string limitLevelString = string.Empty;
		
		// Example: level 5 and limit 10 give the label text "<store_lvlimit_01>
		// <common_level_text>10" and disable both buttons. Level 10 or higher leaves the label
		// empty and enables both buttons.
		if(level < limitLevel)
		{
			limitLevelString = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_lvlimit_01")
								+ " "
								+ SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text")
								+ limitLevel.ToString();
			
			// Both the visual Disabled state and isEnabled are set, and both buttons change
			// together even though only one panel is shown.
			m_toolPurchaseButton.SetState(UIButtonColor.State.Disabled, true);
			m_itemPurchaseButton.SetState(UIButtonColor.State.Disabled, true);
			
			m_toolPurchaseButton.isEnabled = false;
			m_itemPurchaseButton.isEnabled = false;
		}
		else
		{
			m_toolPurchaseButton.isEnabled = true;
			m_itemPurchaseButton.isEnabled = true;
		}
		
		// Writing the empty string when the requirement is met clears any warning left from an
		// earlier item.
		m_uiToolLimitLevel.text = limitLevelString;
		m_uiItemLimitLevel.text = limitLevelString;
	}
	
	/// <summary>
	/// 구매버튼 설정
	/// </summary>
	private void SetPurchaseVipButton()
	{
		// 구매제한 레벨
		long vipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
		// Uses the VIP requirement field instead of m_limitLevel and compares it with
		// AppController.VipLevel.
		long limitLevel = m_uiItemShopDetailData.m_limitVipLevel;
		string limitLevelString = string.Empty;

		// 레벨에 도달했는지를 체크해 도달하지 않았다면 vip제한 레벨 적어주고 return
		if(vipLevel < limitLevel)
		{
			// Example: VIP level 1 against limit 3 gives "<store_lvlimit_01> <lobby_vip_text> 3".
			// Unlike the normal-level text, a space separates the label from the number.
			limitLevelString = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_lvlimit_01")
								+ " "
								+ SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text")
								+ " "
								+ limitLevel.ToString();
			
			m_toolPurchaseButton.SetState(UIButtonColor.State.Disabled, true);
			m_itemPurchaseButton.SetState(UIButtonColor.State.Disabled, true);
			
			m_toolPurchaseButton.isEnabled = false;
			m_itemPurchaseButton.isEnabled = false;
		}
		else
		{
			m_toolPurchaseButton.isEnabled = true;
			m_itemPurchaseButton.isEnabled = true;
		}
		
		m_uiToolLimitLevel.text = limitLevelString;
		// The same label text goes to both panels' level labels whichever panel is visible.
		m_uiItemLimitLevel.text = limitLevelString;
	}

	/// <summary>
	/// 상점  낚시대 상세 셋팅
	/// </summary>
	public void SetShopRodItemDetail()
	{
		// Returning here happens before the panel is activated, so the tool panel stays hidden
		// when no data is set.
		if(m_uiItemShopDetailData == null)
			return;

		m_shopToolDetail.SetActive(true);

		// The widgets are looked up by child name under the tool panel on every call. The child
		// names in the prefab must match these strings.
		UILabel itemName 		= Util.GetComponentInChildren<UILabel>(m_shopToolDetail , "Label(ItemName)");
		UILabel itemPrice 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail, "Label(ItemPrice)");
		UISprite spritePrice 	= Util.GetComponentInChildren<UISprite>(m_shopToolDetail, "Sprite(IconPrice)");
		UILabel labelGrade 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail, "Label(Grade)");
		UILabel labelDurability		 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail, "Label(Durability)");
		UILabel labelDamage 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail, "Label(Damage)");
		UILabel itemInfo	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail , "Label(DetailItemInfo)");
		UILabel purchaseLabel	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail , "Label(Purchase)");
		UITexture	texture_icon = Util.GetComponentInChildren<UITexture>(m_shopToolDetail ,  "Texture(Icon)");
		UISprite	spriteBelt = Util.GetComponentInChildren<UISprite>(m_shopToolDetail , "Sprite(SaleBelt)");
		UILabel		labelSaleText = Util.GetComponentInChildren<UILabel>(m_shopToolDetail , "Label(Sale)");
		
		// Static localized captions for the sale belt and the purchase button, set each time the
		// panel is filled.
		labelSaleText.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
		purchaseLabel.text	= SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01");

		long iIndex			= m_uiItemShopDetailData.m_itemIdx;
		long iCount			= m_uiItemShopDetailData.m_itemCount;
		string priceType	= m_uiItemShopDetailData.m_priceType;
		long price			= m_uiItemShopDetailData.m_price;
		long salepoint		= m_uiItemShopDetailData.m_salePoint;
		long saleprice		= m_uiItemShopDetailData.m_salePrice;

		// Example: price 1000, salePoint 10, salePrice 900 shows the belt and 900 formatted by
		// Util.GetComma. A salePoint of 0 or below hides the belt and shows 1000 instead.
		if(salepoint <= 0)
		{
			spriteBelt.gameObject.SetActive(false);

			itemPrice.text 		= Util.GetComma(price);
		}
		else
		{
			spriteBelt.gameObject.SetActive(true);
			itemPrice.text 		= Util.GetComma(saleprice);
		}
			
		// Maps "g" to currency row 1 and "c" to row 2. Any other price type keeps row 1.
		long curIndex		= 1;
		if(priceType == "g")
			curIndex = 1;
		else if(priceType == "c")
			curIndex = 2;
		
		TBCurrency tbCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(curIndex);
		
		// The currency row's UnityFile names the price icon sprite. A missing row leaves the
		// sprite that was already set.
		if(tbCurrency != null)
			spritePrice.spriteName = tbCurrency.UnityFile;
		
		// The item index addresses the rod enchant table. The enchant row then leads to the base
		// rod row through RodIdx.
		TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(iIndex);
		string desc = string.Empty;
		
		if(tbRodEnchant != null)
		{
			// The table's Durability value is shown on both sides of the slash. For example, 120
			// gives "<mybag_item_common_des_02> : 120/120".
			labelDurability.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_02") + " : "
										+ tbRodEnchant.Durability.ToString() + "/" + tbRodEnchant.Durability.ToString();
			labelDamage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : "
										+ tbRodEnchant.Damage.ToString();
			
			// The option texts are joined with a blank line between them. For example, entries A,
			// B and C give "A\n\nB\n\nC".
			if(tbRodEnchant.OptionExplainList.Count > 0)
			{
				for(int ii = 0; ii < tbRodEnchant.OptionExplainList.Count; ii++)
				{
					if(ii == 0)
						desc += tbRodEnchant.OptionExplainList[ii].ExplainFullString;
					else
						desc += "\n\n" + tbRodEnchant.OptionExplainList[ii].ExplainFullString;
				}
				
				// The base rod row supplies the name code and the rarity. It is looked up only
				// when the enchant row has at least one option line.
				TBRod tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(tbRodEnchant.RodIdx);
				
				if(tbRod != null)
				{
					// Example: enchant level 3 and item count 1 give "+3<rod name>
					// 1<name_item_ui_common_01>".
					itemName.text = "+" + tbRodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbRod.NameCode);
					string myIndex = "  " + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					itemName.text += myIndex;
					labelGrade.text = Util.GetRare((int)tbRod.Rare);
					
					// 텍스쳐 설정
					Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.rod.ToString(), iIndex);	
					
					// The icon is loaded by item type name and the enchant index, not by the base
					// rod index.
					texture_icon.mainTexture = tex;
				} // end if(tbRod != null)
			} // end if(tbRodEnchant.OptionExplainList.Count > 0)
		} // end if(tbRodEnchant != null)
		
		// Written even when no enchant row is found, so an empty desc clears the info text.
		itemInfo.text = desc;		
	}

	/// <summary>
	/// 상점 릴 상세 셋팅
	/// </summary>
	public void SetShopReelItemDetail()
	{
		if(m_uiItemShopDetailData == null)
			return;

		m_shopToolDetail.SetActive(true);
		
		UILabel itemName 		= Util.GetComponentInChildren<UILabel>(m_shopToolDetail , "Label(ItemName)");
		UILabel itemPrice 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail, "Label(ItemPrice)");
		UISprite spritePrice 	= Util.GetComponentInChildren<UISprite>(m_shopToolDetail, "Sprite(IconPrice)");
		UILabel labelGrade 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail, "Label(Grade)");
		UILabel labelDurability		 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail, "Label(Durability)");
		UILabel labelDamage 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail, "Label(Damage)");
		UILabel itemInfo	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail , "Label(DetailItemInfo)");
		UILabel purchaseLabel	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail , "Label(Purchase)");
		UITexture	texture_icon = Util.GetComponentInChildren<UITexture>(m_shopToolDetail ,  "Texture(Icon)");
		UISprite	spriteBelt = Util.GetComponentInChildren<UISprite>(m_shopToolDetail , "Sprite(SaleBelt)");
		UILabel		labelSaleText = Util.GetComponentInChildren<UILabel>(m_shopToolDetail , "Label(Sale)");
		
		labelSaleText.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
		purchaseLabel.text	= SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01");

		
		long iIndex			= m_uiItemShopDetailData.m_itemIdx;
		long iCount			= m_uiItemShopDetailData.m_itemCount;
		string priceType	= m_uiItemShopDetailData.m_priceType;
		long price			= m_uiItemShopDetailData.m_price;
		long salepoint		= m_uiItemShopDetailData.m_salePoint;
		long saleprice		= m_uiItemShopDetailData.m_salePrice;
		
		if(salepoint <= 0)
		{
			spriteBelt.gameObject.SetActive(false);
			
			itemPrice.text 		= Util.GetComma(price);
		}
		else
		{
			spriteBelt.gameObject.SetActive(true);
			itemPrice.text 		= Util.GetComma(saleprice);
		}
		
		long curIndex		= 1;
		if(priceType == "g")
			curIndex = 1;
		else if(priceType == "c")
			curIndex = 2;

		TBCurrency tbCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(curIndex);
		
		if(tbCurrency != null)
			spritePrice.spriteName = tbCurrency.UnityFile;
		
		// The item index addresses the reel enchant table. ReelIdx then leads to the base reel row
		// for name and rarity.
		TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(iIndex);
		
		string desc = string.Empty;
		
		if(tbReelEnchant != null)
		{
			labelDurability.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_02") + " : "
										+ tbReelEnchant.Durability.ToString() + "/" + tbReelEnchant.Durability.ToString();
			labelDamage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : "
										+ tbReelEnchant.Damage.ToString();
			
			if(tbReelEnchant.OptionExplainList.Count > 0)
			{
				for(int ii = 0; ii < tbReelEnchant.OptionExplainList.Count; ii++)
				{
					if(ii == 0)
						desc += tbReelEnchant.OptionExplainList[ii].ExplainFullString;
					else
						desc += "\n\n" + tbReelEnchant.OptionExplainList[ii].ExplainFullString;
				}
				
				TBReel tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(tbReelEnchant.ReelIdx);
				
				if(tbReel != null)
				{
					// Example: enchant level 2 and count 5 give "+2<reel name>
					// 5<name_item_ui_common_01>".
					itemName.text = "+" + tbReelEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbReel.NameCode);
					string myIndex = "  " + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					itemName.text += myIndex;
					labelGrade.text = Util.GetRare((int)tbReel.Rare);
					
					// 텍스쳐 설정
					Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.reel.ToString(), iIndex);	
					
					texture_icon.mainTexture = tex;
				} // end if(tbReel != null)
			} // end if(tbReelEnchant.OptionExplainList.Count > 0)
		} // end if(tbReelEnchant != null)
		
		// Assigned outside the null checks, so a missing reel enchant row leaves the info label
		// empty.
		itemInfo.text = desc;
	}
	
	/// <summary>
	/// 상점 낚시줄 상세 셋팅
	/// </summary>
	public void SetShopFishLineItemDetail()
	{
		if(m_uiItemShopDetailData == null)
			return;

		m_shopToolDetail.SetActive(true);
		
		UILabel	itemName 		= Util.GetComponentInChildren<UILabel>(m_shopToolDetail	, "Label(ItemName)");
		UILabel	itemPrice 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail			, "Label(ItemPrice)");
		UISprite spritePrice 	= Util.GetComponentInChildren<UISprite>(m_shopToolDetail		, "Sprite(IconPrice)");
		UILabel	labelGrade 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail			, "Label(Grade)");
		UILabel	labelDurability		 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail	, "Label(Durability)");
		UILabel	labelDamage 	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail			, "Label(Damage)");
		UILabel	itemInfo	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail 			, "Label(DetailItemInfo)");
		UILabel	purchaseLabel	= Util.GetComponentInChildren<UILabel>(m_shopToolDetail 		, "Label(Purchase)");
		UITexture	texture_icon = Util.GetComponentInChildren<UITexture>(m_shopToolDetail		, "Texture(Icon)");
		UISprite	spriteBelt = Util.GetComponentInChildren<UISprite>(m_shopToolDetail 		, "Sprite(SaleBelt)");
		UILabel	labelSaleText = Util.GetComponentInChildren<UILabel>(m_shopToolDetail 		, "Label(Sale)");
		
		labelSaleText.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
		purchaseLabel.text	= SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01");

		long iIndex			= m_uiItemShopDetailData.m_itemIdx;
		long iCount			= m_uiItemShopDetailData.m_itemCount;
		string priceType	= m_uiItemShopDetailData.m_priceType;
		long price			= m_uiItemShopDetailData.m_price;
		long salepoint		= m_uiItemShopDetailData.m_salePoint;
		long saleprice		= m_uiItemShopDetailData.m_salePrice;

		if(salepoint <= 0)
		{
			spriteBelt.gameObject.SetActive(false);

			itemPrice.text 		= Util.GetComma(price);
		}
		else
		{
			spriteBelt.gameObject.SetActive(true);
			itemPrice.text 		= Util.GetComma(saleprice);
		}
			
		long curIndex		= 1;
		if(priceType == "g")
			curIndex = 1;
		else if(priceType == "c")
			curIndex = 2;
		
		TBCurrency tbCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(curIndex);
		
		if(tbCurrency != null)
			spritePrice.spriteName = tbCurrency.UnityFile;
		
		// The item index goes straight to the fish line table.
		TBFishLine tbLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(iIndex);
		string desc = string.Empty;

		if(tbLine != null)
		{
			// This label shows the purchased count, formatted by Util.GetComma, rather than a
			// table durability value.
			labelDurability.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_02") + " : "
										+ Util.GetComma(iCount);
			labelDamage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " 
										+ tbLine.Damage.ToString();
			// The description comes from two format strings, one taking the line Length and the
			// other the count, separated by a blank line.
			desc = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_line_des_01", tbLine.Length); 
		  	desc += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_line_des_02", iCount);

			itemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbLine.NameCode);
			string myIndex = "  " + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
			itemName.text += myIndex;
			
			// 텍스쳐 설정
			Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_line.ToString(), iIndex);	
			
			texture_icon.mainTexture = tex;
			
			// Rare is passed to Util.GetRare here without the int cast that the rod and reel
			// methods use.
			labelGrade.text = Util.GetRare(tbLine.Rare);
		}
		
		itemInfo.text 	= desc;
	}
	
	/// <summary>
	/// 상점 낚시 미끼 상세 셋팅
	/// </summary>
	public void SetShopFishBaitItemDetail()
	{
		if(m_uiItemShopDetailData == null)
			return;

		m_shopItemDetail.SetActive(true);
		
		UILabel	itemName 		= Util.GetComponentInChildren<UILabel>(m_shopItemDetail	, "Label(ItemName)");
		UILabel	itemPrice 	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail			, "Label(ItemPrice)");
		UISprite spritePrice 	= Util.GetComponentInChildren<UISprite>(m_shopItemDetail		, "Sprite(IconPrice)");
		UILabel	itemInfo	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail 			, "Label(DetailItemInfo)");
		UILabel	purchaseLabel	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail 		, "Label(Purchase)");
		UITexture	texture_icon = Util.GetComponentInChildren<UITexture>(m_shopItemDetail		, "Texture(Icon)");
		UISprite	spriteBelt = Util.GetComponentInChildren<UISprite>(m_shopItemDetail 		, "Sprite(SaleBelt)");
		UILabel	labelSaleText = Util.GetComponentInChildren<UILabel>(m_shopItemDetail 		, "Label(Sale)");
		
		labelSaleText.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
		purchaseLabel.text	= SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01");

		long iIndex			= m_uiItemShopDetailData.m_itemIdx;
		long iCount			= m_uiItemShopDetailData.m_itemCount;
		string priceType	= m_uiItemShopDetailData.m_priceType;
		long price			= m_uiItemShopDetailData.m_price;
		long salepoint		= m_uiItemShopDetailData.m_salePoint;
		long saleprice		= m_uiItemShopDetailData.m_salePrice;

		if(salepoint <= 0)
		{
			spriteBelt.gameObject.SetActive(false);

			itemPrice.text 		= Util.GetComma(price);
		}
		else
		{
			spriteBelt.gameObject.SetActive(true);
			itemPrice.text 		= Util.GetComma(saleprice);
		}
			
		long curIndex		= 1;
		if(priceType == "g")
			curIndex = 1;
		else if(priceType == "c")
			curIndex = 2;
		
		TBCurrency tbCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(curIndex);
		
		if(tbCurrency != null)
			spritePrice.spriteName = tbCurrency.UnityFile;
		
		TBFishBait tbFishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(iIndex);
		
		string desc = string.Empty;
		
		if(tbFishBait != null)
		{
			// The name and icon are set whenever the bait row exists. The description comes only
			// from its option texts, joined with blank lines.
			itemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFishBait.NameCode);
			string myIndex = "  " + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
			itemName.text += myIndex;
			// 텍스쳐 설정
			Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_bait.ToString(), iIndex);	
			
			texture_icon.mainTexture = tex;
			
			if(tbFishBait.OptionExplainList.Count > 0)
			{
				for(int ii = 0; ii < tbFishBait.OptionExplainList.Count; ii++)
				{
					if(ii == 0)
						desc += tbFishBait.OptionExplainList[ii].ExplainFullString;
					else
						desc += "\n\n" + tbFishBait.OptionExplainList[ii].ExplainFullString;
				}
			}
		}
		
		itemInfo.text = desc;
	}
	
	/// <summary>
	/// 상점 떡밥 상세 셋팅
	/// </summary>
	public void SetShopGroundBaitItemDetail()
	{
		if(m_uiItemShopDetailData == null)
			return;

		m_shopItemDetail.SetActive(true);
		
		UILabel	itemName 		= Util.GetComponentInChildren<UILabel>(m_shopItemDetail	, "Label(ItemName)");
		UILabel	itemPrice 	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail			, "Label(ItemPrice)");
		UISprite spritePrice 	= Util.GetComponentInChildren<UISprite>(m_shopItemDetail		, "Sprite(IconPrice)");
		UILabel	itemInfo	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail 			, "Label(DetailItemInfo)");
		UILabel	purchaseLabel	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail 		, "Label(Purchase)");
		UITexture	texture_icon = Util.GetComponentInChildren<UITexture>(m_shopItemDetail		, "Texture(Icon)");
		UISprite	spriteBelt = Util.GetComponentInChildren<UISprite>(m_shopItemDetail 		, "Sprite(SaleBelt)");
		UILabel	labelSaleText = Util.GetComponentInChildren<UILabel>(m_shopItemDetail 		, "Label(Sale)");
		
		labelSaleText.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
		purchaseLabel.text	= SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01");

		
		long iIndex			= m_uiItemShopDetailData.m_itemIdx;
		long iCount			= m_uiItemShopDetailData.m_itemCount;
		string priceType	= m_uiItemShopDetailData.m_priceType;
		long price			= m_uiItemShopDetailData.m_price;
		long salepoint		= m_uiItemShopDetailData.m_salePoint;
		long saleprice		= m_uiItemShopDetailData.m_salePrice;

		if(salepoint <= 0)
		{
			spriteBelt.gameObject.SetActive(false);
			
			itemPrice.text 		= Util.GetComma(price);
		}
		else
		{
			spriteBelt.gameObject.SetActive(true);
			itemPrice.text 		= Util.GetComma(saleprice);
		}

		long curIndex		= 1;
		if(priceType == "g")
			curIndex = 1;
		else if(priceType == "c")
			curIndex = 2;
		
		TBCurrency tbCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(curIndex);
		
		if(tbCurrency != null)
			spritePrice.spriteName = tbCurrency.UnityFile;
		
		// Lookup by item index. A null row leaves the name and icon as they were and clears the
		// description.
		TBGroundBait tbGroundBait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(iIndex);
		
		string desc = string.Empty;
		
		if(tbGroundBait != null)
		{

			itemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbGroundBait.NameCode);
			string myIndex = "  " + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
			itemName.text += myIndex;
		
			
			// 텍스쳐 설정
			Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ground_bait.ToString(), iIndex);	
			
			texture_icon.mainTexture = tex;
			
			if(tbGroundBait.OptionExplainList.Count > 0)
			{
				for(int ii = 0; ii < tbGroundBait.OptionExplainList.Count; ii++)
				{
					if(ii == 0)
						desc += tbGroundBait.OptionExplainList[ii].ExplainFullString;
					else
						desc += "\n\n" + tbGroundBait.OptionExplainList[ii].ExplainFullString;
				}
			}
		}
		
		itemInfo.text = desc;
	}
	
	/// <summary>
	/// 상점  요금소 상세 셋팅
	/// </summary>
	public void SetShopTicketItemDetail()
	{
		if(m_uiItemShopDetailData == null)
			return;

		m_shopItemDetail.SetActive(true);
		
		UILabel	itemName 		= Util.GetComponentInChildren<UILabel>(m_shopItemDetail	, "Label(ItemName)");
		UILabel	itemPrice 	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail			, "Label(ItemPrice)");
		UISprite spritePrice 	= Util.GetComponentInChildren<UISprite>(m_shopItemDetail		, "Sprite(IconPrice)");
		UILabel	itemInfo	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail 			, "Label(DetailItemInfo)");
		UILabel	purchaseLabel	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail 		, "Label(Purchase)");
		UITexture	texture_icon = Util.GetComponentInChildren<UITexture>(m_shopItemDetail		, "Texture(Icon)");
		UISprite	spriteBelt = Util.GetComponentInChildren<UISprite>(m_shopItemDetail 		, "Sprite(SaleBelt)");
		UILabel	labelSaleText = Util.GetComponentInChildren<UILabel>(m_shopItemDetail 		, "Label(Sale)");
		
		labelSaleText.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
		purchaseLabel.text	= SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01");

		
		long iIndex			= m_uiItemShopDetailData.m_itemIdx;
		long iCount			= m_uiItemShopDetailData.m_itemCount;
		string priceType	= m_uiItemShopDetailData.m_priceType;
		long price			= m_uiItemShopDetailData.m_price;
		long salepoint		= m_uiItemShopDetailData.m_salePoint;
		long saleprice		= m_uiItemShopDetailData.m_salePrice;

		if(salepoint <= 0)
		{
			spriteBelt.gameObject.SetActive(false);
			
			itemPrice.text 		= Util.GetComma(price);
		}
		else
		{
			spriteBelt.gameObject.SetActive(true);
			itemPrice.text 		= Util.GetComma(saleprice);
		}
			
		long curIndex		= 1;
		if(priceType == "g")
			curIndex = 1;
		else if(priceType == "c")
			curIndex = 2;
		
		TBCurrency tbCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(curIndex);
		
		if(tbCurrency != null)
			spritePrice.spriteName = tbCurrency.UnityFile;
		
		string desc =  string.Empty;
		
		TBTicket tbTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(iIndex);
		
		if(tbTicket != null)
		{
			// When Type equals 6, the row's Value is passed as a format argument to the name
			// string. Every other type uses the plain name string.
			if(tbTicket.Type == 6)
				itemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode ,tbTicket.Value);
			else
				itemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode);

			string myIndex = "  " + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
			itemName.text += myIndex;
			// The description is the localized InfoCode text. No option list is read for tickets.
			desc = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.InfoCode);
			
			// 텍스쳐 설정
			Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ticket.ToString(), iIndex);	
			
			texture_icon.mainTexture = tex;
		}
		
		itemInfo.text 	= desc;
	}
	
	/// <summary>
	/// 상점 부스터 상세 셋팅
	/// </summary>
	public void SetShopBoostItemDetail()
	{
		if(m_uiItemShopDetailData == null)
			return;

		m_shopItemDetail.SetActive(true);
		
		UILabel	itemName 		= Util.GetComponentInChildren<UILabel>(m_shopItemDetail	, "Label(ItemName)");
		UILabel	itemPrice 	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail			, "Label(ItemPrice)");
		UISprite spritePrice 	= Util.GetComponentInChildren<UISprite>(m_shopItemDetail			, "Sprite(IconPrice)");
		UILabel	itemInfo	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail 			, "Label(DetailItemInfo)");
		UILabel	purchaseLabel	= Util.GetComponentInChildren<UILabel>(m_shopItemDetail 		, "Label(Purchase)");
		UITexture	texture_icon = Util.GetComponentInChildren<UITexture>(m_shopItemDetail		, "Texture(Icon)");
		UISprite	spriteBelt = Util.GetComponentInChildren<UISprite>(m_shopItemDetail 		, "Sprite(SaleBelt)");
		UILabel	labelSaleText = Util.GetComponentInChildren<UILabel>(m_shopItemDetail 		, "Label(Sale)");
		
		labelSaleText.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
		purchaseLabel.text	= SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01");

		long iIndex			= m_uiItemShopDetailData.m_itemIdx;
		long iCount			= m_uiItemShopDetailData.m_itemCount;
		string priceType	= m_uiItemShopDetailData.m_priceType;
		long price			= m_uiItemShopDetailData.m_price;
		long salepoint		= m_uiItemShopDetailData.m_salePoint;
		long saleprice		= m_uiItemShopDetailData.m_salePrice;

		if(salepoint <= 0)
		{
			spriteBelt.gameObject.SetActive(false);

			itemPrice.text 		= Util.GetComma(price);
		}
		else
		{
			spriteBelt.gameObject.SetActive(true);
			itemPrice.text 		= Util.GetComma(saleprice);
		}
		
		long curIndex		= 1;
		if(priceType == "g")
			curIndex = 1;
		else if(priceType == "c")
			curIndex = 2;
		
		TBCurrency tbCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(curIndex);
		
		if(tbCurrency != null)
			spritePrice.spriteName = tbCurrency.UnityFile;
		
		TBBooster tbBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(iIndex);
		
		string name = string.Empty;
		string desc =  string.Empty;
		
		if(tbBooster != null)
		{
			// Value is passed as a format argument to the name string, and the result is reused as
			// desc.
			name = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbBooster.NameCode, tbBooster.Value);
			desc = name;
			
			// 텍스쳐 설정
			Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.boost.ToString(), iIndex);	
			
			texture_icon.mainTexture = tex;
		}
		
		// Written outside the null check. A missing booster row therefore still shows "
		// <count><unit>" with an empty name and empty info text.
		itemName.text = name;
		string myIndex = "  " + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
		itemName.text += myIndex;
		
		itemInfo.text = desc;
	}
	
	/// <summary>
	/// 구매 버튼 클릭
	/// </summary>
	public void OnItemShopPurchaseClick()
	{
		if(m_uiItemShopDetailData == null)
			return;

		// Values are copied into locals at click time. The confirmation delegate below captures
		// shopIdx and checkVip from these locals.
		long shopIdx		= m_uiItemShopDetailData.m_shopIdx;
		string itemType		= m_uiItemShopDetailData.m_itemType;
		long iIndex			= m_uiItemShopDetailData.m_itemIdx;
		long iCount			= m_uiItemShopDetailData.m_itemCount;
		string priceType	= m_uiItemShopDetailData.m_priceType;
		long price			= m_uiItemShopDetailData.m_price;
		long salepoint		= m_uiItemShopDetailData.m_salePoint;
		long saleprice		= m_uiItemShopDetailData.m_salePrice;
		bool checkVip		= m_uiItemShopDetailData.m_checkVip;

		string name			= string.Empty;
		string messageBody	= string.Empty;
		
		Global.MessageBoxType type = Global.MessageBoxType.message_default;
		
		// The type dispatch mirrors SetMyBagDetail. An unmatched type or a missing table row
		// leaves the name empty, and the flow still continues to the price check.
		if(itemType == Global.ItemType.rod.ToString())		// 낚시대
		{
			TBRodEnchant tbRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(iIndex);
			
			if(tbRodEnchant != null)
			{
				TBRod tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(tbRodEnchant.RodIdx);
				
				if(tbRod != null)
				{
					// Example: enchant level 3 and count 1 give "+3<rod name>\n1<unit>". The line
					// break replaces the two spaces used in the panel label.
					name = "+" + tbRodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbRod.NameCode);

					string myIndex = "\n" + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					name += myIndex;
				}
			}
		} // if(itemType == Global.ItemType.rod.ToString())end
		else if(itemType == Global.ItemType.reel.ToString()) // 릴
		{
			TBReelEnchant tbReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(iIndex);
			
			if(tbReelEnchant != null)
			{
				TBReel tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(tbReelEnchant.ReelIdx);
				
				if(tbReel != null)
				{
					name = "+" + tbReelEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tbReel.NameCode);

					string myIndex = "\n" + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					name += myIndex;
				}
			}
		} // end if(itemType == Global.ItemType.reel.ToString())
		else if(itemType == Global.ItemType.fish_line.ToString())	// 낚시줄
		{
			TBFishLine tbLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(iIndex);
			
			if(tbLine != null)
			{
				name = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbLine.NameCode);

				string myIndex = "\n" + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				name += myIndex;
			}
		} // end if(itemType == Global.ItemType.fish_line.ToString())
		else if(itemType == Global.ItemType.fish_bait.ToString())	// 물고기 미끼
		{
			TBFishBait tbFishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(iIndex);
			
			if(tbFishBait != null)
			{
				name = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFishBait.NameCode);

				string myIndex = "\n" + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				name += myIndex;
			}
		} // end if(itemType == Global.ItemType.fish_bait.ToString())
		else if(itemType == Global.ItemType.ground_bait.ToString())	// 떡밥
		{
			TBGroundBait tbGroundBait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(iIndex);
			
			if(tbGroundBait != null)
			{
				name = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbGroundBait.NameCode);

				string myIndex = "\n" + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				name += myIndex;
			}
		} // end if(itemType == Global.ItemType.ground_bait.ToString())
		else if(itemType == Global.ItemType.ticket.ToString())		// 요금소
		{
			TBTicket tbTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(iIndex);
			
			if(tbTicket != null)
			{	
				if(tbTicket.Type == 6)
					name = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode, tbTicket.Value);
				else
					name = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbTicket.NameCode);

				string myIndex = "\n" + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				name += myIndex;
			}
		} // end if(itemType == Global.ItemType.ticket.ToString())
		else if(itemType == Global.ItemType.boost.ToString())		// 부스터
		{
			TBBooster tbBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(iIndex);
			
			if(tbBooster != null)
			{
				name = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbBooster.NameCode, tbBooster.Value);

				string myIndex = "\n" + iCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				name += myIndex;
			}
		} // end if(itemType == Global.ItemType.boost.ToString())
		
		// 할인 유무 검사
		long sysPrice = price;
		// The sale price replaces the list price only when salePoint is positive, matching the
		// panel display. CheckItemPurchase then stops the flow here if the player lacks funds; it
		// shows its own popup in that case.
		if(salepoint > 0)
			sysPrice = saleprice ;

		// 가격 체크
		if(!CheckItemPurchase(priceType, sysPrice, itemType))
			return;
		
		// The message box style follows the price type. Any other type keeps message_default.
		if(priceType == "g")
			type = Global.MessageBoxType.message_gold;
		else if(priceType == "c")
			type = Global.MessageBoxType.message_cash;
		
		// The confirmation text is the item name, a blank line, then the localized confirmation
		// question.
		messageBody = name + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01_popup_01");

		// Runs only when the player confirms. The VIP flag chooses VipShopBuy over ShopBuy, and
		// both send the user index, admit code and shop index, with replies going to
		// ItemShopPurchaseCallBack.
		UIMessageBoxController.DelegateOk ok = delegate() 
		{
				if(!checkVip)
					Brateto.Network.Packet.ShopBuy(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, shopIdx, ItemShopPurchaseCallBack);
				else
					Brateto.Network.Packet.VipShopBuy(SingletonMonoBehaviour<AppController>.Instance.UIdx, SingletonMonoBehaviour<AppController>.Instance.AdmitCode, shopIdx, ItemShopPurchaseCallBack);
		};
		
		// Cancelling does nothing, so no request is sent and the panel stays open.
		UIMessageBoxController.DelegateCancel cancel = delegate()
		{
			return;
		};
		
		// sysPrice is passed with the box, so the price shown matches the one that was checked.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01"), messageBody, ok, cancel, type, sysPrice);
	}
	
	/// <summary>
	/// ItemShopPurchase (구매 콜백)
	/// </summary>
	private void ItemShopPurchaseCallBack(IDictionary json)
	{
		// Unboxing to long throws if "code" is missing or is stored as another numeric type.
		long code = (long)json["code"];
		
		// On code 1000, AppController applies the purchase, the cash display refreshes, and a
		// toast shows for 1 second. Analytics then records the item type, index and count read
		// from m_uiItemShopDetailData at reply time.
		if(code == 1000) 
		{
			// 비지니스 모델 처리
			SingletonMonoBehaviour<AppController>.Instance.RecvShopBuy(json);
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
			
			string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_item_repair_02");
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(message,Global.ToastType.toast_default, 1f, 0f, null);
			
			// 분석 기획서 2.0 반영
			SingletonMonoBehaviour<AnalyticsManager>.Instance.BuyShopItem(m_uiItemShopDetailData.m_itemType, m_uiItemShopDetailData.m_itemIdx, m_uiItemShopDetailData.m_itemCount);
		}
		else if(code == 2014L)
		{
			// The flag is set before the view is removed, so it is already true whenever
			// DestroyContents builds IntentReturn afterwards.
			UIMessageBoxController.DelegateOk ok = delegate() 
			{
				m_isCheckExtend = true;
				
				SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
			};
			
			// Cancelling keeps this view open and leaves m_isCheckExtend false.
			UIMessageBoxController.DelegateCancel cancel = delegate()
			{
				return;
			};
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01"), SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01_popup_06"), ok, cancel, Global.MessageBoxType.message_default, 0);
		}
		else if(code == 2089)
		{
			UIMessageBoxController.DelegateOk ok = delegate()
			{
				return;
			};
			
			// Codes 2089 and 2091 only show their localized server_error text, with an OK button
			// that does nothing else.
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05"), SingletonMonoBehaviour<TableManager>.Instance.GetString("server_error_2089"), ok, null, Global.MessageBoxType.message_default, 0);
		}
		else if(code == 2091)
		{
			UIMessageBoxController.DelegateOk ok = delegate()
			{
				return;
			};
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05"), SingletonMonoBehaviour<TableManager>.Instance.GetString("server_error_2091"), ok, null, Global.MessageBoxType.message_default, 0);
		}
		else if(code == 2092)
		{
			UIMessageBoxController.DelegateOk ok = delegate()
			{
				return;
			};
			
			// Code 2092 shows the lobby_vip_text_07 message under the common_pop_01 title and
			// changes no state.
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(SingletonMonoBehaviour<TableManager>.Instance.GetString("common_pop_01"), SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_07"), ok, null, Global.MessageBoxType.message_default, 0);
		}
		else
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
	}
	
	/// <summary>
	/// CheckItemPurchase (골드나 캐쉬가 충분한지 검증)
	/// </summary>
	private bool CheckItemPurchase(string priceType, long price, string itemType)
	{
		// Stays 0 for a price type other than "g" or "c". Any positive price then fails, and a
		// price of 0 passes.
		long haveCurrency = 0;
		
		string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");		// 구매 제목
		string message = string.Empty;						// 구매 상품 이름
		string currencyName = string.Empty;
		
		if(priceType == "g")
		{
			haveCurrency = SingletonMonoBehaviour<AppController>.Instance.Gold;
			currencyName = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
		}
		else if(priceType == "c")
		{
			haveCurrency = SingletonMonoBehaviour<AppController>.Instance.Cash;			
			currencyName = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_cash");
		}
		
		// Example: 500 gold against a price of 900 fails, so the shortfall message is built and
		// false is returned. 900 or more passes and returns true.
		if(haveCurrency < price)	// 소지금이 구매 가격보다 작을시
		{
			// The shortfall text takes the localized currency name as its format argument and is
			// followed by the quick-store prompt.
			message = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", currencyName);
			message = message + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");

			// Confirming opens the gold or cash store view and sets IsCheckDontCreateContents on
			// the ViewControllerManager.
			UIMessageBoxController.DelegateOk ok = delegate() 
			{
				if(priceType == "g")
				{
					SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIGoldStore)", null);
				}
				else if(priceType == "c")
				{
					SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UICashStore)", null);
				}
				
				SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;			
			};
			
			// 취소버튼을 누른 경우
			UIMessageBoxController.DelegateCancel cancel = delegate()
			{
				return;
			};

			// 구매 팝업
			if(priceType == "g")
			{
				// Gold shortfalls use the message_ads_gold box style and cash shortfalls use
				// message_default. For any other price type, no box is shown but false is still
				// returned.
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, message, ok, cancel, Global.MessageBoxType.message_ads_gold, 0);
			}
			else if(priceType == "c")
			{
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, message, ok, cancel, Global.MessageBoxType.message_default, 0);
			}
			
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Removes this controller through the ViewControllerManager. No extra flag is set, so the
	/// returned dictionary has no "check_extend" key.
	/// </summary>
	public void OnShopCloseDetailClick ()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}
}
