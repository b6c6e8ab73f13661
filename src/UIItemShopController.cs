/*
 * Fetches the regular shop list and then the VIP shop list from the server, sorts each into seven
 * per-type lists, and shows one category at a time in a scrolling grid. CreateContents sends the
 * first request. Its callback stores the data and starts the VIP request, whose callback clicks
 * the tab button for m_shopStates, so that tab's handler rebuilds the grid with regular entries
 * first and VIP entries after them. Tapping an entry opens a detail popup, and CheckPopupCallBack
 * reads the popup's return values to decide whether the next CreateContents refetches and whether
 * the scroll position survives the next rebuild.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Brateto.Network;

public class UIItemShopController : ViewController
{
	
	// Label
	public Global.ItemType m_shopStates;
	/// <summary>
	/// Header and tab captions are written once in Start from string-table keys. Stat captions get
	/// the same treatment, while their values are set separately in SetEquipInfo.
	/// </summary>
	public UILabel m_uiTopShopLabel;
	public UILabel m_uiMyBagLabel;
	public UILabel m_uiRodShopLabel;
	public UILabel m_uiReelShopLabel;
	public UILabel m_uiLineShopLabel;
	public UILabel m_uiFishBaitShopLabel;
	public UILabel m_uiGroundBaitShopLabel;
	public UILabel m_uiTicketShopLabel;
	public UILabel m_uiBoostShopLabel;
	
	// Button
	public UIButton m_uiMyBagGoButton;
	
	// Prefeb
	public GameObject m_shopToolPrefab;
	/// <summary>
	/// Rod, reel and line entries are built from m_shopToolPrefab, which also carries damage and
	/// grade labels. Bait, ticket and boost entries use this prefab, and only its name, price,
	/// currency icon, icon texture and sale children are filled.
	/// </summary>
	public GameObject m_shopItemPrefab;

	// UIpanel
	public UIPanel m_uiShopPanel;
	/// <summary>
	/// Every category rebuild destroys all children of this grid and refills it, so anything else
	/// parented here is removed on the next tab change.
	/// </summary>
	public UIGrid m_uiShopGrid;
	/// <summary>
	/// Set on each entry tap to the tapped button's data component and handed to the detail popup.
	/// It keeps pointing at that component until the next tap.
	/// </summary>
	private UIItemShopDetailData m_uiItemShopDetailData;
	
	// 3D Shop
	public Camera m_shop3DRootCamera;
	/// <summary>
	/// Parent for the 3D tackle preview. Whatever Util.GetTackle3D returns is kept in m_Rod3DShop
	/// and passed back in on the next call, from both SetShopEnableButton and
	/// OnShopDetailInfoClick.
	/// </summary>
	public GameObject m_root3DShop;
	private GameObject m_Rod3DShop;
	public UILabel m_uiEnchantDamageText;
	public UILabel m_uiDamageText;
	public UILabel m_uiLengthText;
	/// <summary>
	/// Values for the currently equipped gear, filled by SetEquipInfo with the default arguments of
	/// the total methods.
	/// </summary>
	public UILabel m_uiEnchantDamage;
	public UILabel m_uiDamage;
	public UILabel m_uiLength;
	/// <summary>
	/// Containers for the compare rows. SetEquipInfo hides all three on every tab change, and
	/// OnShopDetailInfoClick shows them only for rod, reel and line entries.
	/// </summary>
	public GameObject m_compareEnchantDamage;
	public GameObject m_compareDamage;
	public GameObject m_compareLength;
	/// <summary>
	/// Compare values computed as if the tapped shop item replaced the equipped item in its slot,
	/// with the other slots left on the equipped gear.
	/// </summary>
	public UILabel m_uiCompareEnchantDamageInfo;
	public UILabel m_uiCompareDamageInfo;
	public UILabel m_uiCompareLengthInfo;
	
	
	// ShopData
	private bool m_isCheckExtend;
	/// <summary>
	/// Sent back to the previous screen as check_return by DestroyContents.
	/// </summary>
	private bool m_isCheckIntentReturn;
	/// <summary>
	/// Each list holds the dictionaries parsed from the regular shop response for one item type, in
	/// server order. SetItemShopData clears and refills all seven on every successful response, and
	/// the matching tab handler reads one of them per rebuild.
	/// </summary>
	private List<IDictionary> m_rodShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_reelShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_lineShopItemDic = new List<IDictionary>(); 
	private List<IDictionary> m_fishBaitShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_groundBaitShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_ticketShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_boostShopItemDic = new List<IDictionary>();
	
	/// <summary>
	/// VIP counterparts of the lists above, filled by SetItemVipShopData. Their entries carry
	/// limit_vip and are read by the SetVipShop... methods after the regular entries have been
	/// placed.
	/// </summary>
	private List<IDictionary> m_rodVipShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_reelVipShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_lineVipShopItemDic = new List<IDictionary>(); 
	private List<IDictionary> m_fishBaitVipShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_groundBaitVipShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_ticketVipShopItemDic = new List<IDictionary>();
	private List<IDictionary> m_boostVipShopItemDic = new List<IDictionary>();
	
	/// <summary>
	/// Tab buttons indexed by the numeric value of Global.ItemType. SetShopButton clicks, and
	/// SetShopEnableButton disables, the button whose index equals (int)m_shopStates, so the list
	/// order must follow the enum's numeric order.
	/// </summary>
	public List<UIButton> m_uiShopButtonList = new List<UIButton>();
	
	/// <summary>
	/// Local z given to the 3D shop camera in Start when no lobby view controller exists.
	/// </summary>
	private float m_ingameCameraZposition = 5000.0f;
	
	private Vector3 m_3dCameraRotationDefault = new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3 m_3dCameraRotationInGame = new Vector3(10.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// One-shot flag. When CheckPopupCallBack sets it to false, the next category rebuild keeps the
	/// scroll position and then sets it back to true, so only that one rebuild skips ResetPosition.
	/// </summary>
	private bool m_isCheckResetPosition = true;
	
	/// <summary>
	/// When false, the next CreateContents sends no requests and only resets this to true. It is
	/// cleared by an Intent carrying shop_create_contents, and assigned from the popup's
	/// check_return value.
	/// </summary>
	public bool m_isCheckCreateContents = true;
	

	/**
	Start event
	*/
	void Start()
	{
		// Captions are looked up by string-table key. The key numbers do not follow tab order: for
		// example, the line tab uses mybag_button_06 and the boost tab uses mybag_button_07.
		m_uiTopShopLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_stroe");
		m_uiMyBagLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_mybag");
		m_uiRodShopLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_02");
		m_uiReelShopLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_03");
		m_uiLineShopLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_06");
		m_uiFishBaitShopLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_04");
		m_uiGroundBaitShopLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_05");
		m_uiTicketShopLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_08");
		m_uiBoostShopLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_07");
		
		// A trailing colon is appended to the localized stat captions. The numbers beside them
		// live in separate labels.
		m_uiEnchantDamageText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_05") + " :";
		m_uiDamageText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " :";
		m_uiLengthText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_item_line_des_01") + " :";
		
		// The existence of a lobby view controller decides how the 3D shop camera is placed. With
		// a lobby, the camera copies the main camera's position and rotation exactly. Without one,
		// it copies the position, moves to local z m_ingameCameraZposition (5000), and then copies
		// the rotation.
		ViewController viewController = SingletonMonoBehaviour<ViewControllerManager>.Instance.GetLobbyViewController();
		
		if( viewController != null )
		{
			m_shop3DRootCamera.transform.position = Camera.main.transform.position;
			m_shop3DRootCamera.transform.rotation = Camera.main.transform.rotation;
		}
		else
		{
			m_shop3DRootCamera.transform.position = Camera.main.transform.position;
			// Reading localPosition right after the world copy gives that same position in the
			// parent's space. Only z is replaced, so x and y stay as copied from the main camera.
			Vector3 cameraLocalPosition = m_shop3DRootCamera.transform.localPosition;
			cameraLocalPosition.z = m_ingameCameraZposition;
			
			m_shop3DRootCamera.transform.localPosition = cameraLocalPosition;
			m_shop3DRootCamera.transform.rotation = Camera.main.transform.rotation;
		}
	}
	

	////////////////////////////////////
	// CALL BACK
	////////////////////////////////////
	
	private void CheckPopupCallBack( Dictionary<string, object> dic)
	{
		// Receives the detail popup's return dictionary; OnShopDetailInfoClick passes this method
		// as the callback. A null dictionary changes none of the flags.
		if( dic != null )
		{
			// The refetch flag and scroll flag are touched only when check_return is present. The
			// value must be a boxed bool or the cast throws.
			if( dic.ContainsKey("check_return") )
			{
				m_isCheckCreateContents = (bool) dic["check_return"];
				
				// The scroll position is kept only when the popup reports the category that is
				// open now. For example, a rod popup returning while m_shopStates is rod sets the
				// flag false, so the next rod rebuild skips ResetPosition once. A missing key or a
				// different category forces a reset.
				if( dic.ContainsKey("shop_detail_states") )
				{
					Global.ItemType outItemType = (Global.ItemType) dic["shop_detail_states"];
					if( outItemType == m_shopStates )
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
			
			// check_extend is read independently of check_return. A true value waits until
			// CheckExtend runs after the next VIP shop response.
			if( dic.ContainsKey("check_extend") )
			{
				m_isCheckExtend = (bool) dic["check_extend"];
			}	
		}
	}
	
	/**
	Create Contents
	*/
	public override void CreateContents()
	{
		// The bag-and-shop music starts even when the requests below are skipped.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_bag_and_shop");
		
		// Intent is consumed only if it carries item_states, which must be a boxed
		// Global.ItemType. Intent is cleared inside that branch, so an Intent without item_states
		// is left in place.
		if( Intent != null )
		{
			if( Intent.ContainsKey("item_states") )
			{
				m_shopStates = (Global.ItemType) Intent["item_states"];
				
				// The mere presence of shop_create_contents, whatever its value, skips this
				// round's requests.
				if( Intent.ContainsKey("shop_create_contents") )
				{
					m_isCheckCreateContents = false;
				}
				Intent = null;
			}
		}
		
		// OnlyShopDetailShow
		if( m_isCheckCreateContents == false )
		{
			// The skip lasts for one call only: the flag is restored, so the following
			// CreateContents fetches again.
			m_isCheckCreateContents = true;
			return;
		}

		// The session's user index and admit code go with the regular shop request, and
		// ShopCallBack handles the reply.
		long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;		
		Packet.Shop(uidx, admitCode, ShopCallBack);
	}
	
	/// <summary>
	/// Hands a dictionary back through IntentReturn with check_return taken from
	/// m_isCheckIntentReturn.
	/// </summary>
	public override void DestroyContents()
	{
		Dictionary<string, object> outDic = new Dictionary<string, object>();
		outDic.Add("check_return", m_isCheckIntentReturn);
		IntentReturn = outDic;
	}
	
	
	////////////////////////////////////
	// PACKET
	////////////////////////////////////
	
	/**
	* 상점 정보를 받아옵니다.
	*/
	private void ShopCallBack(IDictionary json)
	{
		// The response code must be a boxed long. Only 1000 is treated as success. Any other code
		// goes to the app's default error handler, and the stored lists are left untouched.
		long responseCode = (long)json["code"];
		if( responseCode == 1000 )
		{
			// Regular data is stored before the VIP request is sent, so both sets of lists are
			// complete when VipShopCallBack fires the tab click. A failed regular response means
			// the VIP request is never sent and the grid is not rebuilt.
			SetItemShopData(json);
			ShopPacketVipItem();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}
	
	/**
	* 상점 Vip정보를 받아옵니다.
	*/
	private void ShopPacketVipItem()
	{
		// This request uses the same credentials as the regular one. Only ShopCallBack calls this
		// method, so the VIP request always follows a successful regular response rather than
		// running alongside it.
		long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;		
		Packet.VipShop(uidx, admitCode, VipShopCallBack);
	}
	
	/**
	* 상점 Vip 정보를 받아옵니다.
	*/
	private void VipShopCallBack(IDictionary json)
	{
		long responseCode = (long)json["code"];
		// Same success rule as ShopCallBack. On failure the default error handler runs, no tab is
		// clicked, and CheckExtend is not reached.
		if( responseCode == 1000 )
		{
			SetItemVipShopData(json);
			// This must follow SetItemVipShopData, because the click it fires rebuilds the grid
			// from both the regular and VIP lists for m_shopStates.
			SetShopButton(m_shopStates);
			// Runs after the grid is built, so a pending extend request still fills the shop
			// before the bag view is created and this controller removed.
			CheckExtend();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}
	
	/**
	* Set Equip Info
	*/
	private void SetEquipInfo()
	{
		// The compare rows are hidden on every tab change, so a comparison from an earlier tap is
		// not left on screen.
		m_compareEnchantDamage.SetActive(false);
		m_compareDamage.SetActive(false);
		m_compareLength.SetActive(false);
		
		// All three values use the methods' default arguments of 0, so every slot falls back to
		// the equipped item when its IsUse is set.
		m_uiEnchantDamage.text = Util.GetComma(GetTotalEnchantDamage());
		m_uiDamage.text = Util.GetComma(GetTotalDamage());
		m_uiLength.text = Util.GetComma(GetFishLineLength());
	}
	
	/**
	* Check Extend
	*/
	private void CheckExtend()
	{
		// Clears the flag before navigating, so this fires once per request. The bag view is given
		// the current category, bag_create_contents false and check_extend true.
		if( m_isCheckExtend )
		{
			m_isCheckExtend = false;
			
			Dictionary<string, object> outDic = new Dictionary<string, object>();
			outDic.Add("item_states", m_shopStates);
			outDic.Add("bag_create_contents", false);
			outDic.Add("check_extend", true);
			
			// The bag view is created before this controller is removed from the view stack.
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIMyBag)", outDic);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
		}
	}

	/**
	* Set Shop Button
	*/
	private void SetShopButton(Global.ItemType shopStates)
	{
		// Finds the button whose index equals the enum's numeric value and runs its onClick
		// delegates as if it were tapped. For example, a value of 2 clicks the third button. A
		// value outside the list's range clicks nothing, so no rebuild happens.
		for( int i = 0; i < m_uiShopButtonList.Count; i++)
		{
			if( i == (int) shopStates )
			{
				EventDelegate.Execute( m_uiShopButtonList[i].onClick );
				break;
			}
		}
	}
	
	/**
	* Set Shop enable Button
	*/
	private void SetShopEnableButton(Global.ItemType shopStates)
	{
		// Re-enables the bag button, which OnMyBagGoClick disables when tapped.
		m_uiMyBagGoButton.isEnabled = true;
		
		// Disables the current tab's button and enables every other tab. The click handlers call
		// this before their top-view check, so the tabs change even when the grid rebuild is
		// skipped.
		for( int i = 0; i < m_uiShopButtonList.Count; i++)
		{
			if( i == (int) shopStates )
			{
				m_uiShopButtonList[i].isEnabled = false;
			}
			else
			{
				m_uiShopButtonList[i].isEnabled = true;
			}
		}

		// Passes 0 for both the rod and reel ids, the same call OnShopDetailInfoClick makes with a
		// real rod or reel id. The returned object replaces m_Rod3DShop and is passed back in next
		// time.
		m_Rod3DShop = Util.GetTackle3D(m_root3DShop, m_Rod3DShop, 0, 0, true);
		
		// Ends by resetting the stat panel to the equipped gear, with the compare rows hidden.
		SetEquipInfo();
	}

	private void SetItemShopData(IDictionary dic)
	{		
		// The response must hold a list under shop whose items are dictionaries with a string
		// item_type. A null list passes this cast but throws at Count, after all seven lists have
		// already been cleared.
		IList shopList = (IList) dic["shop"];
		
		// All seven lists are emptied first, so a repeated response replaces the previous data
		// instead of adding to it.
		m_rodShopItemDic.Clear();
		m_reelShopItemDic.Clear();
		m_lineShopItemDic.Clear();
		m_fishBaitShopItemDic.Clear();
		m_groundBaitShopItemDic.Clear();
		m_ticketShopItemDic.Clear();
		m_boostShopItemDic.Clear();
		
		if( shopList.Count > 0 )
		{
			for( int i = 0; i < shopList.Count; i++)
			{
				IDictionary shopDic = (IDictionary) shopList[i];
				// Entries are sorted by comparing item_type with the enum names. A type matching
				// none of the seven names is dropped without notice. Duplicates are kept as
				// separate entries, in server order.
				string itemType = (string) shopDic["item_type"];
				
				if( itemType == Global.ItemType.rod.ToString() )
				{
					m_rodShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.reel.ToString() )
				{
					m_reelShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.fish_line.ToString() )
				{
					m_lineShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.fish_bait.ToString() )
				{
					m_fishBaitShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.ground_bait.ToString() )
				{
					m_groundBaitShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.ticket.ToString() )
				{
					m_ticketShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.boost.ToString() )
				{
					m_boostShopItemDic.Add(shopDic);
				}
			}
		}
	}
	
	
	/**
	* Set Vip Item Data.
	*/
	private void SetItemVipShopData(IDictionary dic)
	{
		// Mirrors SetItemShopData for the VIP response and fills the seven VIP lists. The same
		// casting rules, clearing order and dropping of unmatched types apply.
		IList shopList = (IList) dic["shop"];

		m_rodVipShopItemDic.Clear();
		m_reelVipShopItemDic.Clear();
		m_lineVipShopItemDic.Clear();
		m_fishBaitVipShopItemDic.Clear();
		m_groundBaitVipShopItemDic.Clear();
		m_ticketVipShopItemDic.Clear();
		m_boostVipShopItemDic.Clear();
		
		if( shopList.Count > 0 )
		{
			for( int i = 0; i < shopList.Count; i++)
			{
				IDictionary shopDic = (IDictionary) shopList[i];
				// The item_type strings are matched against the same enum names as the regular
				// data, so a VIP entry lands in the list for the same tab as its regular
				// counterparts.
				string itemType = (string) shopDic["item_type"];
				
				if( itemType == Global.ItemType.rod.ToString() )
				{
					m_rodVipShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.reel.ToString() )
				{
					m_reelVipShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.fish_line.ToString() )
				{
					m_lineVipShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.fish_bait.ToString() )
				{
					m_fishBaitVipShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.ground_bait.ToString() )
				{
					m_groundBaitVipShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.ticket.ToString() )
				{
					m_ticketVipShopItemDic.Add(shopDic);
				}
				else if( itemType == Global.ItemType.boost.ToString() )
				{
					m_boostVipShopItemDic.Add(shopDic);
				}
			}
		}
	}
	
	/**
	* 낚싯대 상점 아이템 클릭 시 발생
	*/
	public void OnShopRodItemClick()
	{
		// The category is recorded first, so SetShopEnableButton, later bag navigation and
		// CheckPopupCallBack's comparison all see rods as current.
		m_shopStates = Global.ItemType.rod;
		SetShopEnableButton(m_shopStates);
		
		// If this screen is not the topmost view, the handler only removes whatever view is on top
		// and returns, without rebuilding the grid. The tabs, the 3D preview and the stat panel
		// have already been updated above either way.
		bool isTopPop = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
		if( isTopPop == false )
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController( SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController() );
			return;
		}
		
		// Old entries are removed before new ones are added, so the grid never mixes categories.
		Util.DestroyChildAll(m_uiShopGrid.transform);
		
		for( int i = 0; i < m_rodShopItemDic.Count; i++)
		{
			IDictionary shopDic = m_rodShopItemDic[i];
			// Each field is unboxed straight to long or string, so the server must send all nine
			// keys with exactly these types. An absent key, or a number boxed as anything but
			// long, makes the cast throw and stops the rebuild part way, after some entries were
			// already added.
			long outShopIdx = (long) shopDic["idx"];
			string outItemType = (string) shopDic["item_type"];
			long outItemIdx = (long) shopDic["item_idx"];
			long outItemCount = (long) shopDic["item_count"];
			string outPriceType = (string) shopDic["price_type"];
			long outPrice = (long) shopDic["price"];
			long outSalePoint = (long) shopDic["sale_point"];
			long outSalePrice = (long) shopDic["sale_price"];
			long outLimitLevel = (long) shopDic["limit_level"];
			
			// Rod entries use the tool prefab. Its parts are found by the child names given below,
			// so renaming those children in the prefab breaks these lookups.
			GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopToolPrefab);
			UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
			UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
			UILabel uiShopItemDamage = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemDamage)");
			UILabel uiShopItemGrade = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemGrade)");
			UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
			UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
			UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
			UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
			UILabel uiShopSaleText = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(Sale)");
			
			// The sale caption text is written on every entry, whether or not the entry is
			// discounted.
			uiShopSaleText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
			
			// The shop's item_idx is an enchant-row id. That row gives the level and damage, and
			// its RodIdx leads to the base rod row for the name, rarity and icon. Example: an
			// enchant row at level 3 with damage 120 and item_count 1 gives "+3", the rod name,
			// two spaces, "1" and the count suffix, plus a damage line ending ": 120". If either
			// row is missing, these labels and the icon keep the prefab's content.
			TBRodEnchant outRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(outItemIdx);
			if( outRodEnchant != null )
			{
				TBRod outRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(outRodEnchant.RodIdx);
				if( outRod != null )
				{
					uiShopItemName.text = "+" + outRodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(outRod.NameCode);
					uiShopItemDamage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " + outRodEnchant.Damage.ToString();
					string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					uiShopItemName.text += itemCount;
					uiShopItemGrade.text = Util.GetRare((int)outRod.Rare);
					Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.rod.ToString(), outItemIdx);
					uiShopItemTexture.mainTexture = tex;
				}
			}
			
			// Level gate: if the player's level is below limit_level, the price is replaced by a
			// colour-tagged level caption followed by the limit. For example, level 5 against
			// limit 10 shows the caption and then 10, and the sale belt still follows sale_point.
			// Otherwise, a positive sale_point shows the belt and sale_price, and zero or a
			// negative value hides the belt and shows price.
			long level = SingletonMonoBehaviour<AppController>.Instance.Level;
			if( level < outLimitLevel )
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
				}
				
				uiShopItemPrice.text = "[ff7d7dff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + outLimitLevel.ToString();
			}
			else
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
					uiShopItemPrice.text = Util.GetComma(outSalePrice);
				}
			}
			
			// The currency index starts at 1. A price_type of g also gives 1 and c gives 2, so any
			// other price_type uses currency 1's sprite. If no currency row is found, the icon
			// keeps the prefab's sprite.
			long currencyIdx = 1;
			if( outPriceType == "g" )
			{
				currencyIdx = 1;
			}
			else if( outPriceType == "c" )
			{
				currencyIdx = 2;
			}
			
			TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
			if( outCurrency != null )
			{
				uiShopPrice.spriteName = outCurrency.UnityFile;
			}
			

			// Every entry's button calls OnShopDetailInfoClick, which reads this
			// UIItemShopDetailData back from the tapped button. The component is added and then
			// fetched, and all nine values are copied onto it. m_checkVip is not set for regular
			// entries.
			EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
			shopButton.gameObject.AddComponent<UIItemShopDetailData>();
			UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
			outData.m_shopIdx = outShopIdx;
			outData.m_itemType = outItemType;
			outData.m_itemIdx = outItemIdx;
			outData.m_itemCount = outItemCount;
			outData.m_priceType = outPriceType;
			outData.m_price = outPrice;
			outData.m_salePoint = outSalePoint;
			outData.m_salePrice = outSalePrice;
			outData.m_limitLevel = outLimitLevel;
		}

		// VIP rods are added after the regular ones into the same grid, which is not cleared in
		// between.
		SetVipShopRodItem();
		
		// Reposition lays out all children in one pass, once both the regular and VIP entries
		// exist.
		m_uiShopGrid.Reposition();

		// The scroll view returns to its start unless CheckPopupCallBack asked to keep the
		// position. In that case the flag is restored, so only this one rebuild keeps it.
		if( m_isCheckResetPosition )
		{
			m_uiShopPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			m_isCheckResetPosition = true;
		}
	}
	
	/**
	* 릴 상점 아이템 클릭 시 발생
	*/
	public void OnShopReelItemClick()
	{
		// Same flow as OnShopRodItemClick, using the reel lists, the reel enchant table and reel
		// icons. Only the differences are noted below.
		m_shopStates = Global.ItemType.reel;
		SetShopEnableButton(m_shopStates);
		
		// As with rods, a screen that is not topmost only has its top view removed, and no reel
		// entries are built.
		bool isTopPop = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
		if( isTopPop == false )
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController( SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController() );
			return;
		}
		
		Util.DestroyChildAll(m_uiShopGrid.transform);
		
		for( int i = 0; i < m_reelShopItemDic.Count; i++)
		{
			IDictionary shopDic = m_reelShopItemDic[i];
			long outShopIdx = (long) shopDic["idx"];
			string outItemType = (string) shopDic["item_type"];
			long outItemIdx = (long) shopDic["item_idx"];
			long outItemCount = (long) shopDic["item_count"];
			string outPriceType = (string) shopDic["price_type"];
			long outPrice = (long) shopDic["price"];
			long outSalePoint = (long) shopDic["sale_point"];
			long outSalePrice = (long) shopDic["sale_price"];
			long outLimitLevel = (long) shopDic["limit_level"];
			
			GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopToolPrefab);
			UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
			UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
			UILabel uiShopItemDamage = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemDamage)");
			UILabel uiShopItemGrade = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemGrade)");
			UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
			UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
			UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
			UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
			
			
			UILabel uiShopSaleText = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(Sale)");
			uiShopSaleText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
			
			// Reel enchant rows lead to the base reel through ReelIdx. The name gets the "+" and
			// level prefix, damage comes from the enchant row, and the grade comes from the base
			// reel's rarity.
			TBReelEnchant outReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(outItemIdx);
			if( outReelEnchant != null )
			{
				TBReel outReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(outReelEnchant.ReelIdx);
				if( outReel != null )
				{
					uiShopItemName.text = "+" + outReelEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(outReel.NameCode);
					uiShopItemDamage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " + outReelEnchant.Damage.ToString();
					string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					uiShopItemName.text += itemCount;
					uiShopItemGrade.text = Util.GetRare((int)outReel.Rare);
					Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.reel.ToString(), outItemIdx);
					uiShopItemTexture.mainTexture = tex;
				}
			}
			
			// Price example: at level 20 with limit_level 10, sale_point 15, price 1000 and
			// sale_price 850, the belt shows and the label shows 850 formatted by Util.GetComma.
			// With sale_point 0, the belt would be hidden and 1000 shown.
			long level = SingletonMonoBehaviour<AppController>.Instance.Level;
			if( level < outLimitLevel )
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
				}
				
				uiShopItemPrice.text = "[ff7d7dff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + outLimitLevel.ToString();
			}
			else
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
					uiShopItemPrice.text = Util.GetComma(outSalePrice);
				}
			}
			
			long currencyIdx = 1;
			if( outPriceType == "g" )
			{
				currencyIdx = 1;
			}
			else if( outPriceType == "c" )
			{
				currencyIdx = 2;
			}
			
			TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
			if( outCurrency != null )
			{
				uiShopPrice.spriteName = outCurrency.UnityFile;
			}
			
			// Same click wiring and data copy as for rods, so a reel entry also opens the detail
			// popup through OnShopDetailInfoClick.
			EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
			shopButton.gameObject.AddComponent<UIItemShopDetailData>();
			UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
			outData.m_shopIdx = outShopIdx;
			outData.m_itemType = outItemType;
			outData.m_itemIdx = outItemIdx;
			outData.m_itemCount = outItemCount;
			outData.m_priceType = outPriceType;
			outData.m_price = outPrice;
			outData.m_salePoint = outSalePoint;
			outData.m_salePrice = outSalePrice;
			outData.m_limitLevel = outLimitLevel;
		}

		// VIP reels follow the regular reels. Reposition and the scroll rule then apply to both
		// sets.
		SetVipShopReelItem();
		m_uiShopGrid.Reposition();
		
		if( m_isCheckResetPosition )
		{
			m_uiShopPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			m_isCheckResetPosition = true;
		}
	}
	
	/**
	* 낚싯줄 상점 아이템 클릭 시 발생
	*/
	public void OnShopLineItemClick()
	{
		// Fishing line tab. Like rods and reels it uses the tool prefab with damage and grade
		// labels, but item_idx refers directly to a line row, with no enchant step and no "+"
		// level prefix.
		m_shopStates = Global.ItemType.fish_line;
		SetShopEnableButton(m_shopStates);
		
		bool isTopPop = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
		if( isTopPop == false )
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController( SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController() );
			return;
		}
		
		Util.DestroyChildAll(m_uiShopGrid.transform);
		
		for( int i = 0; i < m_lineShopItemDic.Count; i++)
		{
			IDictionary shopDic = m_lineShopItemDic[i];
			long outShopIdx = (long) shopDic["idx"];
			string outItemType = (string) shopDic["item_type"];
			long outItemIdx = (long) shopDic["item_idx"];
			long outItemCount = (long) shopDic["item_count"];
			string outPriceType = (string) shopDic["price_type"];
			long outPrice = (long) shopDic["price"];
			long outSalePoint = (long) shopDic["sale_point"];
			long outSalePrice = (long) shopDic["sale_price"];
			long outLimitLevel = (long) shopDic["limit_level"];
			
			GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopToolPrefab);
			UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
			UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
			UILabel uiShopItemDamage = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemDamage)");
			UILabel uiShopItemGrade = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemGrade)");
			UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
			UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
			UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
			UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
			
			UILabel uiShopSaleText = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(Sale)");
			uiShopSaleText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
			
			// The line row carries its own name, damage and rarity. A missing row leaves the
			// labels and icon at the prefab's content, while the price, currency and tap data are
			// still set.
			TBFishLine outFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(outItemIdx);
			if( outFishLine != null )
			{
				uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outFishLine.NameCode);
				uiShopItemDamage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_des_03") + " : " + outFishLine.Damage.ToString();
				string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				uiShopItemName.text += itemCount;
				uiShopItemGrade.text = Util.GetRare(outFishLine.Rare);
				Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_line.ToString(), outItemIdx);
				uiShopItemTexture.mainTexture = tex;
			}
			
			// Same level gate and sale rule as the rod tab.
			long level = SingletonMonoBehaviour<AppController>.Instance.Level;
			if( level < outLimitLevel )
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
				}
				
				uiShopItemPrice.text = "[ff7d7dff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + outLimitLevel.ToString();
			}
			else
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
					uiShopItemPrice.text = Util.GetComma(outSalePrice);
				}
			}
			
			long currencyIdx = 1;
			if( outPriceType == "g" )
			{
				currencyIdx = 1;
			}
			else if( outPriceType == "c" )
			{
				currencyIdx = 2;
			}
			
			TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
			if( outCurrency != null )
			{
				uiShopPrice.spriteName = outCurrency.UnityFile;
			}
			
			EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
			shopButton.gameObject.AddComponent<UIItemShopDetailData>();
			UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
			outData.m_shopIdx = outShopIdx;
			outData.m_itemType = outItemType;
			outData.m_itemIdx = outItemIdx;
			outData.m_itemCount = outItemCount;
			outData.m_priceType = outPriceType;
			outData.m_price = outPrice;
			outData.m_salePoint = outSalePoint;
			outData.m_salePrice = outSalePrice;
			outData.m_limitLevel = outLimitLevel;
		}
		
		// VIP lines are added after the regular lines before layout.
		SetVipShopLineItem();
		m_uiShopGrid.Reposition();
		
		if( m_isCheckResetPosition )
		{
			m_uiShopPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			m_isCheckResetPosition = true;
		}
	}
	
	/**
	* 떡밥 상점 아이템 클릭 시 발생
	*/
	public void OnShopFishBaitItemClick()
	{
		// Bait tab. It uses m_shopItemPrefab, which has no damage or grade labels, so only the
		// name with count, icon, price and currency are filled.
		m_shopStates = Global.ItemType.fish_bait;
		SetShopEnableButton(m_shopStates);
		
		bool isTopPop = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
		if( isTopPop == false )
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController( SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController() );
			return;
		}
		
		Util.DestroyChildAll(m_uiShopGrid.transform);
		
		for( int i = 0; i < m_fishBaitShopItemDic.Count; i++)
		{
			IDictionary shopDic = m_fishBaitShopItemDic[i];
			long outShopIdx = (long) shopDic["idx"];
			string outItemType = (string) shopDic["item_type"];
			long outItemIdx = (long) shopDic["item_idx"];
			long outItemCount = (long) shopDic["item_count"];
			string outPriceType = (string) shopDic["price_type"];
			long outPrice = (long) shopDic["price"];
			long outSalePoint = (long) shopDic["sale_point"];
			long outSalePrice = (long) shopDic["sale_price"];
			long outLimitLevel = (long) shopDic["limit_level"];
			
			// The item prefab is used here, but its button child is still found under the same
			// name as in the tool prefab.
			GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopItemPrefab);
			UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
			UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
			UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
			UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
			UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
			UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
			
			UILabel uiShopSaleText = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(Sale)");
			uiShopSaleText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
			
			// Example: a bait row whose name string is some text, with item_count 10, gives that
			// text, two spaces, "10" and the count suffix. A missing row leaves the name and icon
			// as in the prefab.
			TBFishBait outFishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(outItemIdx);
			if( outFishBait != null )
			{
				uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outFishBait.NameCode);
				string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				uiShopItemName.text += itemCount;
				Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_bait.ToString(), outItemIdx);
				uiShopItemTexture.mainTexture = tex;
			}
			
			// The level gate and sale belt work exactly as on the tool tabs.
			long level = SingletonMonoBehaviour<AppController>.Instance.Level;
			if( level < outLimitLevel )
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
				}
				
				uiShopItemPrice.text = "[ff7d7dff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + outLimitLevel.ToString();
			}
			else
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
					uiShopItemPrice.text = Util.GetComma(outSalePrice);
				}
			}
			
			long currencyIdx = 1;
			if( outPriceType == "g" )
			{
				currencyIdx = 1;
			}
			else if( outPriceType == "c" )
			{
				currencyIdx = 2;
			}
			
			TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
			if( outCurrency != null )
			{
				uiShopPrice.spriteName = outCurrency.UnityFile;
			}
			
			EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
			shopButton.gameObject.AddComponent<UIItemShopDetailData>();
			UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
			outData.m_shopIdx = outShopIdx;
			outData.m_itemType = outItemType;
			outData.m_itemIdx = outItemIdx;
			outData.m_itemCount = outItemCount;
			outData.m_priceType = outPriceType;
			outData.m_price = outPrice;
			outData.m_salePoint = outSalePoint;
			outData.m_salePrice = outSalePrice;
			outData.m_limitLevel = outLimitLevel;
		}
		
		// VIP baits are added after the regular baits in the same grid.
		SetVipShopFishBaitItem();
		m_uiShopGrid.Reposition();
		
		if( m_isCheckResetPosition )
		{
			m_uiShopPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			m_isCheckResetPosition = true;
		}
	}
	
	/**
	* 찌밥 상점 아이템 클릭 시 발생
	*/
	public void OnShopGroundBaitItemClick()
	{
		// Ground bait tab. It matches the bait tab apart from its lists, the GetGroundBait lookup
		// and the icon type string.
		m_shopStates = Global.ItemType.ground_bait;
		SetShopEnableButton(m_shopStates);
		
		bool isTopPop = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
		if( isTopPop == false )
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController( SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController() );
			return;
		}
		
		Util.DestroyChildAll(m_uiShopGrid.transform);
		
		for( int i = 0; i < m_groundBaitShopItemDic.Count; i++)
		{
			IDictionary shopDic = m_groundBaitShopItemDic[i];
			long outShopIdx = (long) shopDic["idx"];
			string outItemType = (string) shopDic["item_type"];
			long outItemIdx = (long) shopDic["item_idx"];
			long outItemCount = (long) shopDic["item_count"];
			string outPriceType = (string) shopDic["price_type"];
			long outPrice = (long) shopDic["price"];
			long outSalePoint = (long) shopDic["sale_point"];
			long outSalePrice = (long) shopDic["sale_price"];
			long outLimitLevel = (long) shopDic["limit_level"];
			
			GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopItemPrefab);
			UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
			UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
			UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
			UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
			UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
			UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
			
			UILabel uiShopSaleText = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(Sale)");
			uiShopSaleText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
			
			// A missing ground bait row leaves the name and icon as in the prefab. The price and
			// tap data are still filled.
			TBGroundBait outGroundBait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(outItemIdx);
			if( outGroundBait != null )
			{
				uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outGroundBait.NameCode);
				string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				uiShopItemName.text += itemCount;
				Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ground_bait.ToString(), outItemIdx);
				uiShopItemTexture.mainTexture = tex;
			}
			
			long level = SingletonMonoBehaviour<AppController>.Instance.Level;
			if( level < outLimitLevel )
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
				}
				
				uiShopItemPrice.text = "[ff7d7dff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + outLimitLevel.ToString();
			}
			else
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
					uiShopItemPrice.text = Util.GetComma(outSalePrice);
				}
			}
			
			long currencyIdx = 1;
			if( outPriceType == "g" )
			{
				currencyIdx = 1;
			}
			else if( outPriceType == "c" )
			{
				currencyIdx = 2;
			}
			
			TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
			if( outCurrency != null )
			{
				uiShopPrice.spriteName = outCurrency.UnityFile;
			}
			
			EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
			shopButton.gameObject.AddComponent<UIItemShopDetailData>();
			UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
			outData.m_shopIdx = outShopIdx;
			outData.m_itemType = outItemType;
			outData.m_itemIdx = outItemIdx;
			outData.m_itemCount = outItemCount;
			outData.m_priceType = outPriceType;
			outData.m_price = outPrice;
			outData.m_salePoint = outSalePoint;
			outData.m_salePrice = outSalePrice;
			outData.m_limitLevel = outLimitLevel;
		}
		
		// VIP ground baits follow the regular ones before layout.
		SetVipShopGroundBaitItem();
		m_uiShopGrid.Reposition();
		
		if( m_isCheckResetPosition )
		{
			m_uiShopPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			m_isCheckResetPosition = true;
		}
	}
	
	
	/**
	* 아이템 티켓 상점 아이템 클릭 시 발생
	*/
	public void OnShopTicketItemClick()
	{
		// Ticket tab. It uses the item prefab and the same price, currency and tap-data steps as
		// the bait tabs.
		m_shopStates = Global.ItemType.ticket;
		SetShopEnableButton(m_shopStates);
		
		bool isTopPop = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
		if( isTopPop == false )
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController( SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController() );
			return;
		}
		
		Util.DestroyChildAll(m_uiShopGrid.transform);
		
		for( int i = 0; i < m_ticketShopItemDic.Count; i++)
		{
			IDictionary shopDic = m_ticketShopItemDic[i];
			long outShopIdx = (long) shopDic["idx"];
			string outItemType = (string) shopDic["item_type"];
			long outItemIdx = (long) shopDic["item_idx"];
			long outItemCount = (long) shopDic["item_count"];
			string outPriceType = (string) shopDic["price_type"];
			long outPrice = (long) shopDic["price"];
			long outSalePoint = (long) shopDic["sale_point"];
			long outSalePrice = (long) shopDic["sale_price"];
			long outLimitLevel = (long) shopDic["limit_level"];
			
			GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopItemPrefab);
			UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
			UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
			UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
			UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
			UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
			UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
			
			UILabel uiShopSaleText = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(Sale)");
			uiShopSaleText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
			
			// Ticket rows are looked up by item_idx directly. Without a row, only the name and
			// icon are left unfilled.
			TBTicket outTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(outItemIdx);
			if( outTicket != null )
			{
				// Ticket rows of Type 6 format their name string with the row's Value. Every other
				// Type uses the name string alone.
				if( outTicket.Type == 6 )
				{
					uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outTicket.NameCode, outTicket.Value);
				}
				else
				{
					uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outTicket.NameCode);
				}
				string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				uiShopItemName.text += itemCount;
				Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ticket.ToString(), outItemIdx);
				uiShopItemTexture.mainTexture = tex;
			}
			
			// Same level gate and sale display as the other tabs.
			long level = SingletonMonoBehaviour<AppController>.Instance.Level;
			if( level < outLimitLevel )
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
				}
				
				uiShopItemPrice.text = "[ff7d7dff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + outLimitLevel.ToString();
			}
			else
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
					uiShopItemPrice.text = Util.GetComma(outSalePrice);
				}
			}
			
			long currencyIdx = 1;
			if( outPriceType == "g" )
			{
				currencyIdx = 1;
			}
			else if( outPriceType == "c" )
			{
				currencyIdx = 2;
			}
			
			TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
			if( outCurrency != null )
			{
				uiShopPrice.spriteName = outCurrency.UnityFile;
			}
			
			EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
			shopButton.gameObject.AddComponent<UIItemShopDetailData>();
			UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
			outData.m_shopIdx = outShopIdx;
			outData.m_itemType = outItemType;
			outData.m_itemIdx = outItemIdx;
			outData.m_itemCount = outItemCount;
			outData.m_priceType = outPriceType;
			outData.m_price = outPrice;
			outData.m_salePoint = outSalePoint;
			outData.m_salePrice = outSalePrice;
			outData.m_limitLevel = outLimitLevel;
		}
		
		// VIP tickets are added after the regular tickets.
		SetVipShopTicketItem();
		m_uiShopGrid.Reposition();
		
		if( m_isCheckResetPosition )
		{
			m_uiShopPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			m_isCheckResetPosition = true;
		}
	}

	/**
	* 특별 상점 아이템 클릭 시 발생
	*/
	public void OnShopBoostItemClick()
	{
		// Boost tab. It uses the item prefab and follows the same steps as the ticket tab, apart
		// from the name formatting.
		m_shopStates = Global.ItemType.boost;
		SetShopEnableButton(m_shopStates);
		
		bool isTopPop = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
		if( isTopPop == false )
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController( SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController() );
			return;
		}
		
		Util.DestroyChildAll(m_uiShopGrid.transform);
		
		for( int i = 0; i < m_boostShopItemDic.Count; i++)
		{
			IDictionary shopDic = m_boostShopItemDic[i];
			long outShopIdx = (long) shopDic["idx"];
			string outItemType = (string) shopDic["item_type"];
			long outItemIdx = (long) shopDic["item_idx"];
			long outItemCount = (long) shopDic["item_count"];
			string outPriceType = (string) shopDic["price_type"];
			long outPrice = (long) shopDic["price"];
			long outSalePoint = (long) shopDic["sale_point"];
			long outSalePrice = (long) shopDic["sale_price"];
			long outLimitLevel = (long) shopDic["limit_level"];
			
			GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopItemPrefab);
			UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
			UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
			UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
			UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
			UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
			UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
			
			UILabel uiShopSaleText = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(Sale)");
			uiShopSaleText.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_inappstore_text_01");
			
			// Boost rows are looked up by item_idx. A missing row leaves the name and icon as in
			// the prefab.
			TBBooster outBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(outItemIdx);
			if( outBooster != null )
			{
				// Boost names are always formatted with the row's Value, unlike tickets, where
				// only Type 6 is.
				string tempString = string.Empty;
				tempString = SingletonMonoBehaviour<TableManager>.Instance.GetString(outBooster.NameCode, outBooster.Value);
				uiShopItemName.text = tempString;
				string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
				uiShopItemName.text += itemCount;
				Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.boost.ToString(), outItemIdx);
				uiShopItemTexture.mainTexture = tex;
			}
			
			long level = SingletonMonoBehaviour<AppController>.Instance.Level;
			if( level < outLimitLevel )
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
				}
				
				uiShopItemPrice.text = "[ff7d7dff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text") + outLimitLevel.ToString();
			}
			else
			{
				if( outSalePoint <= 0 )
				{
					uiShopSaleBelt.gameObject.SetActive(false);
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				else
				{
					uiShopSaleBelt.gameObject.SetActive(true);
					uiShopItemPrice.text = Util.GetComma(outSalePrice);
				}
			}
			
			long currencyIdx = 1;
			if( outPriceType == "g" )
			{
				currencyIdx = 1;
			}
			else if( outPriceType == "c" )
			{
				currencyIdx = 2;
			}
			
			TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
			if( outCurrency != null )
			{
				uiShopPrice.spriteName = outCurrency.UnityFile;
			}
			
			EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
			shopButton.gameObject.AddComponent<UIItemShopDetailData>();
			UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
			outData.m_shopIdx = outShopIdx;
			outData.m_itemType = outItemType;
			outData.m_itemIdx = outItemIdx;
			outData.m_itemCount = outItemCount;
			outData.m_priceType = outPriceType;
			outData.m_price = outPrice;
			outData.m_salePoint = outSalePoint;
			outData.m_salePrice = outSalePrice;
			outData.m_limitLevel = outLimitLevel;
		}

		// VIP boosts follow the regular boosts. The grid is then laid out, and the scroll rule
		// applies.
		SetVipShopBoostItem();
		m_uiShopGrid.Reposition();
		
		if( m_isCheckResetPosition )
		{
			m_uiShopPanel.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			m_isCheckResetPosition = true;
		}
	}
	
	
	/**
	* Shop detail info click
	*/
	public void OnShopDetailInfoClick()
	{
		// UIButton.current is the button whose onClick is running, that is, the grid entry that
		// was tapped. The data component attached when the entry was built is read from it.
		Transform shopTrans = UIButton.current.transform;
		
		m_uiItemShopDetailData = shopTrans.GetComponent<UIItemShopDetailData>();
		// Buttons without the component do nothing: no preview change, no compare rows and no
		// popup.
		if( m_uiItemShopDetailData != null )
		{
			bool isCheck = false;
			// Rod items rebuild the 3D preview with the rod id and a reel id of 0, and compute the
			// totals with only the rod slot replaced. The length stays that of the equipped line,
			// shown with an " m" suffix.
			if( m_uiItemShopDetailData.m_itemType == Global.ItemType.rod.ToString() )
			{
				m_Rod3DShop = Util.GetTackle3D(m_root3DShop, m_Rod3DShop, m_uiItemShopDetailData.m_itemIdx, 0, true);
				m_uiCompareEnchantDamageInfo.text = Util.GetComma(GetTotalEnchantDamage(m_uiItemShopDetailData.m_itemIdx));
				m_uiCompareDamageInfo.text = Util.GetComma(GetTotalDamage(m_uiItemShopDetailData.m_itemIdx));
				m_uiCompareLengthInfo.text = Util.GetComma(GetFishLineLength()) + " m";
				isCheck = true;
			}
			else if( m_uiItemShopDetailData.m_itemType == Global.ItemType.reel.ToString() )
			{
				// Reel items put the reel id in the second slot of both GetTackle3D and the damage
				// totals. The totals keep the equipped rod and line because the other arguments
				// are 0.
				m_Rod3DShop = Util.GetTackle3D(m_root3DShop, m_Rod3DShop, 0, m_uiItemShopDetailData.m_itemIdx, true);
				m_uiCompareEnchantDamageInfo.text = Util.GetComma(GetTotalEnchantDamage(0, m_uiItemShopDetailData.m_itemIdx));
				m_uiCompareDamageInfo.text = Util.GetComma(GetTotalDamage(0, m_uiItemShopDetailData.m_itemIdx));
				m_uiCompareLengthInfo.text = Util.GetComma(GetFishLineLength()) + " m";
				isCheck = true;
			}
			else if( m_uiItemShopDetailData.m_itemType == Global.ItemType.fish_line.ToString() )
			{
				// Line items leave the 3D preview as it is and replace only the line slot. The
				// compared length comes from the shop line row.
				m_uiCompareEnchantDamageInfo.text = Util.GetComma(GetTotalEnchantDamage(0, 0, m_uiItemShopDetailData.m_itemIdx));
				m_uiCompareDamageInfo.text = Util.GetComma(GetTotalDamage(0, 0, m_uiItemShopDetailData.m_itemIdx));
				m_uiCompareLengthInfo.text = Util.GetComma(GetFishLineLength(m_uiItemShopDetailData.m_itemIdx)) + " m";
				isCheck = true;
			}
			
			// For baits, tickets and boosts isCheck stays false, so the compare rows are left as
			// they were.
			if( isCheck )
			{
				m_compareEnchantDamage.SetActive(true);
				m_compareDamage.SetActive(true);
				m_compareLength.SetActive(true);
			}
			
			// The popup receives the data component itself under detail_data and reports back
			// through CheckPopupCallBack.
			Dictionary<string, object> outDic = new Dictionary<string, object>();
			outDic.Add("detail_data", m_uiItemShopDetailData);
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIShopItemDetail)", outDic, CheckPopupCallBack);
		}
	}
	
	
	/**
	* 내가방가기 버튼 클릭 시 발생
	*/
	public void OnMyBagGoClick()
	{
		// 버튼 클릭을 막는다.
		Transform myBagTrans = UIButton.current.transform;
		
		// The tapped button is disabled at once so repeated taps do not open the bag again.
		// SetShopEnableButton re-enables m_uiMyBagGoButton on the next tab change.
		UIButton outButton = myBagTrans.gameObject.GetComponent<UIButton>();
		outButton.isEnabled = false;
		
		// If another view covers this screen, that top view is removed first, with
		// IsCheckDontCreateContents set on the manager beforehand.
		bool isTopPop = SingletonMonoBehaviour<ViewControllerManager>.Instance.CheckTopViewController(RootView);
		if( isTopPop == false )
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController( SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController() );
		}
		
		// The bag opens on the same category as the shop, with bag_create_contents false.
		// check_extend is added only while m_isCheckExtend is pending, and that flag is not
		// cleared here.
		Dictionary<string, object> outDic = new Dictionary<string, object>();
		outDic.Add("item_states", m_shopStates);
		outDic.Add("bag_create_contents", false);
		
		if( m_isCheckExtend )
		{
			outDic.Add("check_extend", true);
		}
		
		// As in CheckExtend, the bag view is created before this controller is removed.
		SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIMyBag)", outDic);
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}
	
	
	/**
	* Enchant 합계 공격력
	*/
	private long GetTotalEnchantDamage(long rodItemIdx = 0,long reelItemIdx = 0,long fishLineItemIdx = 0)
	{
		// maxLevel picks the enchant row whose damage is added for the rod and reel, whatever
		// level the chosen item actually has.
		long totalDamage = 0;
		long maxLevel = 10;
		EquipTool outRodEquipTool = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
		EquipTool outReelEquipTool = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
		EquipItem outEquipItem = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());

		long outRodItemIdx = 0;
		long outReelIdx = 0;
		long outFishLineIdx = 0;
		
		// Slot choice, used the same way in all three total methods: an argument of 0 means use
		// the equipped item if its IsUse is set, and otherwise the slot stays 0. Any non-zero
		// argument replaces the equipped item. For example, calling with (0, reel id R) uses the
		// equipped rod and reel row R.
		if( outRodEquipTool.IsUse && rodItemIdx == 0 )
		{
			outRodItemIdx = outRodEquipTool.ItemIdx;
		}
		else
		{
			outRodItemIdx = rodItemIdx;
		}
		
		if( outReelEquipTool.IsUse && reelItemIdx == 0 )
		{
			outReelIdx = outReelEquipTool.ItemIdx;	
		}
		else
		{
			outReelIdx = reelItemIdx;
		}
		
		if( outEquipItem.IsUse && fishLineItemIdx == 0 )
		{
			outFishLineIdx = outEquipItem.ItemIdx;
		}
		else
		{
			outFishLineIdx = fishLineItemIdx;
		}
		
		
		// user rod enchant
		TBRodEnchant outRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(outRodItemIdx);
		// The chosen enchant row only identifies the base rod; the damage added comes from that
		// rod's row at maxLevel. Example: an equipped +3 rod with damage 120, whose level-10 row
		// has damage 300, contributes 300.
		if( outRodEnchant != null )
		{
			TBRod outRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(outRodEnchant.RodIdx);
			if( outRod != null )
			{
				outRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(outRod.Idx, maxLevel);
				totalDamage += outRodEnchant.Damage;
			}
		}
		
		// user reel enchant
		TBReelEnchant outReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(outReelIdx);
		// Reel damage uses the same lookup: base reel first, then its row at maxLevel.
		if( outReelEnchant != null )
		{
			TBReel outReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(outReelEnchant.ReelIdx);
			if( outReel != null )
			{
				outReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(outReel.Idx, maxLevel);
				totalDamage += outReelEnchant.Damage;
			}
		}
		
		// fish line damage
		if( outFishLineIdx > 0 )
		{
			// Lines have no enchant step, so the line row's own damage is added. A line index of 0
			// adds nothing.
			TBFishLine outFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(outFishLineIdx);
			if( outFishLine != null )
			{
				totalDamage += outFishLine.Damage;
			}
		}
		
		// The result is the sum of up to three damages, with each missing row contributing 0.
		return totalDamage;
	}
	
	/**
	* 입수 데미지 <- 낚싯대공격력 +릴공격력+낚싯줄공격력
	*/
	private long GetTotalDamage(long rodItemIdx = 0,long reelItemIdx = 0,long fishLineItemIdx = 0)
	{
		// Adds the damage of the chosen rod and reel enchant rows as they stand, plus the line's
		// damage. Example: a rod row with damage 120, a reel row with 80 and a line with 30 give
		// 230. A slot whose row lookup returns null adds 0.
		long totalDamage = 0;
		EquipTool outRodEquipTool = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
		EquipTool outReelEquipTool = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
		EquipItem outEquipItem = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());
		
		long outRodItemIdx = 0;
		long outReelIdx = 0;
		long outFishLineIdx = 0;
		
		// Same slot choice as GetTotalEnchantDamage, so a non-zero argument swaps in a shop item
		// for comparison.
		if( outRodEquipTool.IsUse && rodItemIdx == 0 )
		{
			outRodItemIdx = outRodEquipTool.ItemIdx;
		}
		else
		{
			outRodItemIdx = rodItemIdx;
		}
		
		if( outReelEquipTool.IsUse && reelItemIdx == 0 )
		{
			outReelIdx = outReelEquipTool.ItemIdx;	
		}
		else
		{
			outReelIdx = reelItemIdx;
		}
		
		if( outEquipItem.IsUse && fishLineItemIdx == 0 )
		{
			outFishLineIdx = outEquipItem.ItemIdx;
		}
		else
		{
			outFishLineIdx = fishLineItemIdx;
		}

		// user rod enchant
		TBRodEnchant outRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(outRodItemIdx);
		// Unlike GetTotalEnchantDamage, the enchant row's own damage is used, with no maxLevel
		// lookup.
		if( outRodEnchant != null )
		{
			totalDamage += outRodEnchant.Damage;
		}

		// user reel enchant
		TBReelEnchant outReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(outReelIdx);
		if( outReelEnchant != null )
		{
			totalDamage += outReelEnchant.Damage;
		}

		// fish line damage
		if( outFishLineIdx > 0 )
		{
			TBFishLine outFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(outFishLineIdx);
			if( outFishLine != null )
			{
				totalDamage += outFishLine.Damage;
			}
		}
		
		return totalDamage;
	}
	
	/**
	* 낚싯줄 길이
	*/
	private long GetFishLineLength(long fishLineItemIdx = 0)
	{
		// Uses the same "0 means equipped" rule for the line slot only. Returns the chosen line
		// row's Length, or 0 when no line is chosen or the row is missing.
		long fishLineLength = 0;
		EquipItem outEquipItem = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());

		long outFishLineIdx = 0;
		// A non-zero argument wins even when a line is equipped; OnShopDetailInfoClick relies on
		// this to show a shop line's length.
		if( outEquipItem.IsUse && fishLineItemIdx == 0 )
		{
			outFishLineIdx = outEquipItem.ItemIdx;
		}
		else
		{
			outFishLineIdx = fishLineItemIdx;
		}

		// An index of 0 skips the table lookup entirely and leaves the length at 0.
		if( outFishLineIdx > 0 )
		{
			TBFishLine outFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(outFishLineIdx);
			if( outFishLine != null )
			{
				fishLineLength += outFishLine.Length;
			}
		}
		
		return fishLineLength;
	}
	
	////////////////////////////////////
	// VIP
	////////////////////////////////////
	
	/**
	* Set Vip Rod
	*/
	public void SetVipShopRodItem()
	{
		// Adds VIP rod entries to the grid that OnShopRodItemClick has just built, without
		// clearing it. An empty list adds nothing.
		if( m_rodVipShopItemDic.Count > 0)
		{
			for( int i = 0; i < m_rodVipShopItemDic.Count; i++)
			{
				IDictionary shopDic = m_rodVipShopItemDic[i];
				long outShopIdx = (long) shopDic["idx"];
				string outItemType = (string) shopDic["item_type"];
				long outItemIdx = (long) shopDic["item_idx"];
				long outItemCount = (long) shopDic["item_count"];
				string outPriceType = (string) shopDic["price_type"];
				long outPrice = (long) shopDic["price"];
				// VIP entries read only seven keys. limit_vip takes the place of the sale and
				// level fields, which are not read at all, and the same exact-type unboxing rule
				// applies.
				long outLimitVip = (long) shopDic["limit_vip"];
				
				GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopToolPrefab);
				UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
				UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
				UILabel uiShopItemGrade = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemGrade)");
				UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
				UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
				UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
				UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
				
				// VIP entries never show the sale belt.
				uiShopSaleBelt.gameObject.SetActive(false);
				
				// Name, count, grade and icon are filled as for regular rods. The damage label is
				// not looked up, so it keeps the prefab's content.
				TBRodEnchant outRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(outItemIdx);
				if( outRodEnchant != null )
				{
					TBRod outRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(outRodEnchant.RodIdx);
					if( outRod != null )
					{
						uiShopItemName.text = "+" + outRodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(outRod.NameCode);
						string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
						uiShopItemName.text += itemCount;
						uiShopItemGrade.text = Util.GetRare((int)outRod.Rare);
						Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.rod.ToString(), outItemIdx);
						uiShopItemTexture.mainTexture = tex;
					}
				}
				
				// VIP gate: if the player's VipLevel is below limit_vip, the price becomes a
				// colour-tagged VIP caption, a space and the required level. For example, VIP 1
				// against limit 3 shows the caption and then 3. Otherwise the plain price is
				// shown, since VIP entries have no sale price.
				long vipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
				if( vipLevel < outLimitVip )
				{
					uiShopItemPrice.text = "[ffaf00ff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + outLimitVip.ToString();
				}
				else
				{
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				
				// Same currency mapping as the regular entries: c gives 2, and anything else gives
				// 1.
				long currencyIdx = 1;
				if( outPriceType == "g" )
				{
					currencyIdx = 1;
				}
				else if( outPriceType == "c" )
				{
					currencyIdx = 2;
				}
				
				TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
				if( outCurrency != null )
				{
					uiShopPrice.spriteName = outCurrency.UnityFile;
				}
				
				// The tap data marks the entry with m_checkVip and the required VIP level. Its
				// sale and level fields are not set here.
				EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
				shopButton.gameObject.AddComponent<UIItemShopDetailData>();
				UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
				outData.m_shopIdx = outShopIdx;
				outData.m_itemType = outItemType;
				outData.m_itemIdx = outItemIdx;
				outData.m_itemCount = outItemCount;
				outData.m_priceType = outPriceType;
				outData.m_price = outPrice;
				outData.m_checkVip = true;
				outData.m_limitVipLevel = outLimitVip;
			}
		}
	}
	
	/**
	* Set Vip Reel.
	*/
	public void SetVipShopReelItem()
	{
		// Reel version of SetVipShopRodItem, called after the regular reels are placed. Empty
		// lists add nothing.
		if( m_reelVipShopItemDic.Count > 0)
		{
			for( int i = 0; i < m_reelVipShopItemDic.Count; i++)
			{
				IDictionary shopDic = m_reelVipShopItemDic[i];
				long outShopIdx = (long) shopDic["idx"];
				string outItemType = (string) shopDic["item_type"];
				long outItemIdx = (long) shopDic["item_idx"];
				long outItemCount = (long) shopDic["item_count"];
				string outPriceType = (string) shopDic["price_type"];
				long outPrice = (long) shopDic["price"];
				long outLimitVip = (long) shopDic["limit_vip"];
				
				GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopToolPrefab);
				UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
				UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
				UILabel uiShopItemGrade = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemGrade)");
				UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
				UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
				UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
				UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
				
				uiShopSaleBelt.gameObject.SetActive(false);
				
				// As with VIP rods, the enchant row leads to the base reel for the name and grade,
				// and the damage label is left untouched.
				TBReelEnchant outReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(outItemIdx);
				if( outReelEnchant != null )
				{
					TBReel outReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(outReelEnchant.ReelIdx);
					if( outReel != null )
					{
						uiShopItemName.text = "+" + outReelEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(outReel.NameCode);
						string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
						uiShopItemName.text += itemCount;
						uiShopItemGrade.text = Util.GetRare((int)outReel.Rare);
						Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.reel.ToString(), outItemIdx);
						uiShopItemTexture.mainTexture = tex;
					}
				}
				
				// Same VipLevel gate as VIP rods.
				long vipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
				if( vipLevel < outLimitVip )
				{
					uiShopItemPrice.text = "[ffaf00ff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + outLimitVip.ToString();
				}
				else
				{
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				
				long currencyIdx = 1;
				if( outPriceType == "g" )
				{
					currencyIdx = 1;
				}
				else if( outPriceType == "c" )
				{
					currencyIdx = 2;
				}
				
				TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
				if( outCurrency != null )
				{
					uiShopPrice.spriteName = outCurrency.UnityFile;
				}
				
				// Tap wiring matches the other VIP entries, so the popup receives m_checkVip true.
				EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
				shopButton.gameObject.AddComponent<UIItemShopDetailData>();
				UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
				outData.m_shopIdx = outShopIdx;
				outData.m_itemType = outItemType;
				outData.m_itemIdx = outItemIdx;
				outData.m_itemCount = outItemCount;
				outData.m_priceType = outPriceType;
				outData.m_price = outPrice;
				outData.m_checkVip = true;
				outData.m_limitVipLevel = outLimitVip;
			}
		}
	}
	
	/**
	* Set Vip Line.
	*/
	public void SetVipShopLineItem()
	{
		// VIP line entries also use the tool prefab. The line row gives the name, grade and icon
		// directly, with no enchant step.
		if( m_lineVipShopItemDic.Count > 0)
		{
			for( int i = 0; i < m_lineVipShopItemDic.Count; i++)
			{
				IDictionary shopDic = m_lineVipShopItemDic[i];
				long outShopIdx = (long) shopDic["idx"];
				string outItemType = (string) shopDic["item_type"];
				long outItemIdx = (long) shopDic["item_idx"];
				long outItemCount = (long) shopDic["item_count"];
				string outPriceType = (string) shopDic["price_type"];
				long outPrice = (long) shopDic["price"];
				long outLimitVip = (long) shopDic["limit_vip"];
				
				GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopToolPrefab);
				UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
				UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
				UILabel uiShopItemGrade = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemGrade)");
				UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
				UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
				UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
				UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
				
				uiShopSaleBelt.gameObject.SetActive(false);

				// A missing line row leaves the name, grade and icon as in the prefab.
				TBFishLine outFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(outItemIdx);
				if( outFishLine != null )
				{
					uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outFishLine.NameCode);
					string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					uiShopItemName.text += itemCount;
					uiShopItemGrade.text = Util.GetRare(outFishLine.Rare);
					Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_line.ToString(), outItemIdx);
					uiShopItemTexture.mainTexture = tex;
				}
				
				// VipLevel is compared with limit_vip exactly as for VIP rods and reels.
				long vipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
				if( vipLevel < outLimitVip )
				{
					uiShopItemPrice.text = "[ffaf00ff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + outLimitVip.ToString();
				}
				else
				{
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				
				long currencyIdx = 1;
				if( outPriceType == "g" )
				{
					currencyIdx = 1;
				}
				else if( outPriceType == "c" )
				{
					currencyIdx = 2;
				}
				
				TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
				if( outCurrency != null )
				{
					uiShopPrice.spriteName = outCurrency.UnityFile;
				}
				
				EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
				shopButton.gameObject.AddComponent<UIItemShopDetailData>();
				UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
				outData.m_shopIdx = outShopIdx;
				outData.m_itemType = outItemType;
				outData.m_itemIdx = outItemIdx;
				outData.m_itemCount = outItemCount;
				outData.m_priceType = outPriceType;
				outData.m_price = outPrice;
				outData.m_checkVip = true;
				outData.m_limitVipLevel = outLimitVip;
			}
		}
	}
	
	/**
	* Set Vip FishBait.
	*/
	public void SetVipShopFishBaitItem()
	{
		// Uses the item prefab, matching the regular bait entries it follows in the grid.
		if( m_fishBaitVipShopItemDic.Count > 0)
		{
			for( int i = 0; i < m_fishBaitVipShopItemDic.Count; i++)
			{
				IDictionary shopDic = m_fishBaitVipShopItemDic[i];
				long outShopIdx = (long) shopDic["idx"];
				string outItemType = (string) shopDic["item_type"];
				long outItemIdx = (long) shopDic["item_idx"];
				long outItemCount = (long) shopDic["item_count"];
				string outPriceType = (string) shopDic["price_type"];
				long outPrice = (long) shopDic["price"];
				long outLimitVip = (long) shopDic["limit_vip"];
				
				GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopItemPrefab);
				UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
				UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
				UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
				UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
				UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
				UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
				
				uiShopSaleBelt.gameObject.SetActive(false);
				
				// The bait row supplies only the name and icon. A missing row leaves both as in
				// the prefab.
				TBFishBait outFishBait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(outItemIdx);
				if( outFishBait != null )
				{
					uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outFishBait.NameCode);
					string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					uiShopItemName.text += itemCount;
					Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_bait.ToString(), outItemIdx);
					uiShopItemTexture.mainTexture = tex;
				}
				
				// Same VIP gate and plain-price display as the other VIP tabs.
				long vipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
				if( vipLevel < outLimitVip )
				{
					uiShopItemPrice.text = "[ffaf00ff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + outLimitVip.ToString();
				}
				else
				{
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				
				long currencyIdx = 1;
				if( outPriceType == "g" )
				{
					currencyIdx = 1;
				}
				else if( outPriceType == "c" )
				{
					currencyIdx = 2;
				}
				
				TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
				if( outCurrency != null )
				{
					uiShopPrice.spriteName = outCurrency.UnityFile;
				}
				
				EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
				shopButton.gameObject.AddComponent<UIItemShopDetailData>();
				UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
				outData.m_shopIdx = outShopIdx;
				outData.m_itemType = outItemType;
				outData.m_itemIdx = outItemIdx;
				outData.m_itemCount = outItemCount;
				outData.m_priceType = outPriceType;
				outData.m_price = outPrice;
				outData.m_checkVip = true;
				outData.m_limitVipLevel = outLimitVip;
			}
		}
	}

	/**
	* Set Vip GroundBait.
	*/
	public void SetVipShopGroundBaitItem()
	{
		// Ground bait version, added after the regular ground baits with the item prefab.
		if( m_groundBaitVipShopItemDic.Count > 0)
		{
			for( int i = 0; i < m_groundBaitVipShopItemDic.Count; i++)
			{
				IDictionary shopDic = m_groundBaitVipShopItemDic[i];
				long outShopIdx = (long) shopDic["idx"];
				string outItemType = (string) shopDic["item_type"];
				long outItemIdx = (long) shopDic["item_idx"];
				long outItemCount = (long) shopDic["item_count"];
				string outPriceType = (string) shopDic["price_type"];
				long outPrice = (long) shopDic["price"];
				long outLimitVip = (long) shopDic["limit_vip"];
				
				GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopItemPrefab);
				UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
				UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
				UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
				UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
				UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
				UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
				
				uiShopSaleBelt.gameObject.SetActive(false);
				
				// The ground bait row supplies the name and icon, as in the regular tab.
				TBGroundBait outGroundBait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(outItemIdx);
				if( outGroundBait != null )
				{
					uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outGroundBait.NameCode);
					string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					uiShopItemName.text += itemCount;
					Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ground_bait.ToString(), outItemIdx);
					uiShopItemTexture.mainTexture = tex;
				}
				
				// The VIP gate compares VipLevel with limit_vip, as elsewhere.
				long vipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
				if( vipLevel < outLimitVip )
				{
					uiShopItemPrice.text = "[ffaf00ff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + outLimitVip.ToString();
				}
				else
				{
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				
				long currencyIdx = 1;
				if( outPriceType == "g" )
				{
					currencyIdx = 1;
				}
				else if( outPriceType == "c" )
				{
					currencyIdx = 2;
				}
				
				TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
				if( outCurrency != null )
				{
					uiShopPrice.spriteName = outCurrency.UnityFile;
				}
				
				EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
				shopButton.gameObject.AddComponent<UIItemShopDetailData>();
				UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
				outData.m_shopIdx = outShopIdx;
				outData.m_itemType = outItemType;
				outData.m_itemIdx = outItemIdx;
				outData.m_itemCount = outItemCount;
				outData.m_priceType = outPriceType;
				outData.m_price = outPrice;
				outData.m_checkVip = true;
				outData.m_limitVipLevel = outLimitVip;
			}
		}
	}
	
	/**
	* Set Vip Ticket.
	*/
	public void SetVipShopTicketItem()
	{
		// Ticket version, added after the regular tickets with the item prefab.
		if( m_ticketVipShopItemDic.Count > 0)
		{
			for( int i = 0; i < m_ticketVipShopItemDic.Count; i++)
			{
				IDictionary shopDic = m_ticketVipShopItemDic[i];
				long outShopIdx = (long) shopDic["idx"];
				string outItemType = (string) shopDic["item_type"];
				long outItemIdx = (long) shopDic["item_idx"];
				long outItemCount = (long) shopDic["item_count"];
				string outPriceType = (string) shopDic["price_type"];
				long outPrice = (long) shopDic["price"];
				long outLimitVip = (long) shopDic["limit_vip"];
				
				GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopItemPrefab);
				UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
				UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
				UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
				UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
				UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
				UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
				
				uiShopSaleBelt.gameObject.SetActive(false);
				
				TBTicket outTicket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket(outItemIdx);
				if( outTicket != null )
				{
					// Type 6 ticket names are formatted with Value, as in the regular ticket tab.
					if( outTicket.Type == 6 )
					{
						uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outTicket.NameCode, outTicket.Value);
					}
					else
					{
						uiShopItemName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(outTicket.NameCode);
					}
					string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					uiShopItemName.text += itemCount;
					Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ticket.ToString(), outItemIdx);
					uiShopItemTexture.mainTexture = tex;
				}
				
				// Same VIP gate as the other VIP entries.
				long vipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
				if( vipLevel < outLimitVip )
				{
					uiShopItemPrice.text = "[ffaf00ff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + outLimitVip.ToString();
				}
				else
				{
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				
				long currencyIdx = 1;
				if( outPriceType == "g" )
				{
					currencyIdx = 1;
				}
				else if( outPriceType == "c" )
				{
					currencyIdx = 2;
				}
				
				TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
				if( outCurrency != null )
				{
					uiShopPrice.spriteName = outCurrency.UnityFile;
				}
				
				EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
				shopButton.gameObject.AddComponent<UIItemShopDetailData>();
				UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
				outData.m_shopIdx = outShopIdx;
				outData.m_itemType = outItemType;
				outData.m_itemIdx = outItemIdx;
				outData.m_itemCount = outItemCount;
				outData.m_priceType = outPriceType;
				outData.m_price = outPrice;
				outData.m_checkVip = true;
				outData.m_limitVipLevel = outLimitVip;
			}
		}
	}
	
	/**
	* Set Vip Boost.
	*/
	public void SetVipShopBoostItem()
	{
		// Boost version, added after the regular boosts with the item prefab.
		if( m_boostVipShopItemDic.Count > 0)
		{
			for( int i = 0; i < m_boostVipShopItemDic.Count; i++)
			{
				IDictionary shopDic = m_boostVipShopItemDic[i];
				long outShopIdx = (long) shopDic["idx"];
				string outItemType = (string) shopDic["item_type"];
				long outItemIdx = (long) shopDic["item_idx"];
				long outItemCount = (long) shopDic["item_count"];
				string outPriceType = (string) shopDic["price_type"];
				long outPrice = (long) shopDic["price"];
				long outLimitVip = (long) shopDic["limit_vip"];

				GameObject shopButtonObject = NGUITools.AddChild(m_uiShopGrid.gameObject, m_shopItemPrefab);
				UIButton shopButton = Util.GetComponentInChildren<UIButton>(shopButtonObject, "Sprite(ShopTool)");
				UILabel uiShopItemName = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemName)");
				UILabel uiShopItemPrice = Util.GetComponentInChildren<UILabel>(shopButtonObject, "Label(ItemPrice)");
				UISprite uiShopPrice = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(IconPrice)");
				UITexture uiShopItemTexture = Util.GetComponentInChildren<UITexture>(shopButtonObject, "Texture(Icon)");
				UISprite uiShopSaleBelt = Util.GetComponentInChildren<UISprite>(shopButtonObject, "Sprite(SaleBelt)");
				
				uiShopSaleBelt.gameObject.SetActive(false);
				
				// A missing booster row leaves the name and icon as in the prefab, while the price
				// and tap data are still set.
				TBBooster outBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(outItemIdx);
				if( outBooster != null )
				{
					string tempString = string.Empty;
					tempString = SingletonMonoBehaviour<TableManager>.Instance.GetString(outBooster.NameCode, outBooster.Value);
					uiShopItemName.text = tempString;
					string itemCount = "  " + outItemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
					uiShopItemName.text += itemCount;
					Texture2D tex = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.boost.ToString(), outItemIdx);
					uiShopItemTexture.mainTexture = tex;
				}
				
				// VipLevel against limit_vip decides between the VIP caption and the plain price,
				// as in the other VIP methods.
				long vipLevel = SingletonMonoBehaviour<AppController>.Instance.VipLevel;
				if( vipLevel < outLimitVip )
				{
					uiShopItemPrice.text = "[ffaf00ff]" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + outLimitVip.ToString();
				}
				else
				{
					uiShopItemPrice.text = Util.GetComma(outPrice);
				}
				
				long currencyIdx = 1;
				if( outPriceType == "g" )
				{
					currencyIdx = 1;
				}
				else if( outPriceType == "c" )
				{
					currencyIdx = 2;
				}
				
				TBCurrency outCurrency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(currencyIdx);
				if( outCurrency != null )
				{
					uiShopPrice.spriteName = outCurrency.UnityFile;
				}
				
				EventDelegate.Add(shopButton.onClick, OnShopDetailInfoClick);
				shopButton.gameObject.AddComponent<UIItemShopDetailData>();
				UIItemShopDetailData outData = shopButton.gameObject.GetComponent<UIItemShopDetailData>();
				outData.m_shopIdx = outShopIdx;
				outData.m_itemType = outItemType;
				outData.m_itemIdx = outItemIdx;
				outData.m_itemCount = outItemCount;
				outData.m_priceType = outPriceType;
				outData.m_price = outPrice;
				// Each VIP boost button opens the same detail popup as regular entries, flagged as
				// VIP through m_checkVip.
				outData.m_checkVip = true;
				outData.m_limitVipLevel = outLimitVip;
			}
		}
	}
}
