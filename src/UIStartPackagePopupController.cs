/*
 * Shows the starting package offer. Start sets the localized labels and the store price, then
 * CreateContents builds one row for each package entry listed for store index 101. SetStartPackage
 * rebuilds the grid from the store's package list and tags the purchase button with a
 * StoreShopData carrying the store index, which OnBuyStartPackageClick reads back to start
 * PurchaseManager.BuyProduct. m_allBlock covers the panel while that purchase is pending.
 * CashBuyProductCallBack removes the block, and on success it toasts and closes the popup.
 * DestroyContents calls Util.CheckToday with the today_check_start_package key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIStartPackagePopupController : ViewController 
{
	public UILabel m_title = null;							// 스타트팩

	public UILabel m_uiBuyItem = null;						// 구매하기 
	public UILabel m_uiClose = null;						// 닫기
	public UILabel m_uiSalePrice = null;					// 판매 가격
	public UILabel m_uiSale = null;							// 판매 기간
	public UILabel m_uiPackageInfo = null;					// 패키지 정보
	
	public GameObject m_startPackagePrefab = null;
	public UIScrollView m_uiStartPackagePanel = null;
	public UIGrid m_uiStartPackageGrid = null;

	/// <summary>
	/// Blocking sprite shown while a purchase is pending.
	/// </summary>
	public UISprite m_allBlock = null;
	public UIButton m_uiPurchaseButton = null;					// 구매 버튼

	/// <summary>
	/// StoreShopData found at or above the clicked button; null when there is none, and then no
	/// purchase starts.
	/// </summary>
	private StoreShopData m_storeShopData = null;
	private long m_packageStoreIdx = 101; // 스타트 패키지는 고정
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public bool m_isCheckCreateContents = true;
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	void Start() 
	{
		m_title.text = TableManager.Instance.GetString("startpackage_item_04");

		m_uiBuyItem.text = TableManager.Instance.GetString("store_button_01");
		m_uiClose.text = TableManager.Instance.GetString("lobby_profile_03");
		m_uiSale.text = TableManager.Instance.GetString("startpackage_item_02");
		m_uiPackageInfo.text = TableManager.Instance.GetString("startpackage_item_03");

		// The price text comes from PurchaseManager for the store index, not from the table.
		m_uiSalePrice.text = PurchaseManager.Instance.GetPrice(m_packageStoreIdx);

	}
	
	//////////////////////////////////////////////////////////////////////////////////////////////////////////	
	
	public override void CreateContents()
	{
		// The block is hidden on every CreateContents, including the early-return case, so the
		// panel is unblocked whenever contents are created.
		m_allBlock.gameObject.SetActive(false);

		// A detail_data intent is discarded without being read.
		if(Intent != null && Intent.ContainsKey("detail_data") == true)
		{
			Intent = null;
		}
		
		if(m_isCheckCreateContents == false)
		{
			m_isCheckCreateContents = true;
			return;
		}

		SetStartPackage();

	}
	
	void SetStartPackage()
	{
		// Existing rows are destroyed first, so repeated calls do not stack duplicates.
		Util.DestroyChildAll(m_uiStartPackageGrid.transform);
		
		List<TBPackage> packageList = new List<TBPackage>();

		TBStore store = TableManager.Instance.GetStore(m_packageStoreIdx);
		if(store != null)
		{
			// When the store is missing the list stays empty, so no rows are made and the purchase
			// button gets no StoreShopData.
			packageList = TableManager.Instance.GetPackageList(store.PackageIdx);
		}
		
		if(packageList.Count > 0)
		{
			for(int i = 0 ; i < packageList.Count ; ++i)
			{
				string itemType = packageList[i].ItemType;
				long itemIdx = packageList[i].ItemIdx;
				long itemCount = packageList[i].ItemCount;
				
				// Each row is a prefab instance whose child objects are looked up by these names.
				GameObject board = NGUITools.AddChild(m_uiStartPackageGrid.gameObject, m_startPackagePrefab);
				UILabel uiValue = Util.GetComponentInChildren<UILabel>(board, "Label(ItemValue)");
				UITexture uiIcon = Util.GetComponentInChildren<UITexture>(board, "Texture(ItemIcon)");
				
				GameObject tool = Util.GetGameObjectInChildren(board, "Tool");
				UILabel uiToolRare = Util.GetComponentInChildren<UILabel>(board, "Label(ToolRare)");
				UILabel uiToolName = Util.GetComponentInChildren<UILabel>(board, "Label(ToolName)");
				
				GameObject item = Util.GetGameObjectInChildren(board, "Item");
				
				UILabel uiItemName = Util.GetComponentInChildren<UILabel>(board, "Label(ItemName)");
				
				// Both groups start hidden. Rods, reels and fish line turn on the tool group with
				// a rarity, while fish bait, ticket, boost and currency turn on the item group.
				// ground_bait sets a name but turns on neither group.
				tool.SetActive(false);
				item.SetActive(false);
					
				string toolName = string.Empty;
				string itemName = string.Empty;
				string uiRare = string.Empty;				

				uiValue.text = Util.GetComma(itemCount);
				uiIcon.mainTexture = ResourceManager.Instance.LoadItemIcon(itemType, itemIdx);

				if(itemType == Global.ItemType.rod.ToString())
				{
					tool.SetActive(true);
					TBRodEnchant rodEnchant = TableManager.Instance.GetRodEnchant(itemIdx);
					if(rodEnchant != null)
					{
						TBRod rod = TableManager.Instance.GetRod(rodEnchant.RodIdx);
						if(rod != null)
						{
							toolName = "+" + rodEnchant.Level.ToString() + TableManager.Instance.GetString(rod.NameCode);
							uiRare = Util.GetRare((int)rod.Rare);
						}
					}
				}
				else if(itemType == Global.ItemType.reel.ToString())
				{
					tool.SetActive(true);
					TBReelEnchant reelEnchant = TableManager.Instance.GetReelEnchant(itemIdx);
					if(reelEnchant != null)
					{
						TBReel reel = TableManager.Instance.GetReel(reelEnchant.ReelIdx);
						if(reel != null)
						{
							toolName = "+" + reelEnchant.Level.ToString() + TableManager.Instance.GetString(reel.NameCode);
							uiRare = Util.GetRare((int)reel.Rare);
						}
					}
				}
				else if(itemType == Global.ItemType.fish_line.ToString())
				{
					tool.SetActive(true);
					TBFishLine fishLine = TableManager.Instance.GetFishLine(itemIdx);
					if(fishLine != null)
					{
						toolName = TableManager.Instance.GetString(fishLine.NameCode);
						uiRare = Util.GetRare(fishLine.Rare);
					}
				}
				else if(itemType == Global.ItemType.fish_bait.ToString())
				{
					item.SetActive(true);
					TBFishBait fishBait = TableManager.Instance.GetFishBait(itemIdx);
					if(fishBait != null)
					{
						itemName = TableManager.Instance.GetString(fishBait.NameCode);
					}
				}
				else if(itemType == Global.ItemType.ground_bait.ToString())
				{
					TBGroundBait groundBait = TableManager.Instance.GetGroundBait(itemIdx);
					if(groundBait != null)
					{
						itemName = TableManager.Instance.GetString(groundBait.NameCode);
					}
				}
				else if(itemType == Global.ItemType.ticket.ToString())
				{
					item.SetActive(true);
					TBTicket ticket = TableManager.Instance.GetTicket(itemIdx);
					if(ticket != null)
					{
						// Type 6 tickets pass ticket.Value into the name string's format; other
						// tickets use the plain name.
						if(ticket.Type == 6)
						{
							itemName = TableManager.Instance.GetString(ticket.NameCode, ticket.Value);
						}
						else
						{
							itemName = TableManager.Instance.GetString(ticket.NameCode);
						}
					}
				}
				else if(itemType == Global.ItemType.boost.ToString())
				{
					item.SetActive(true);
					TBBooster booster = TableManager.Instance.GetBooster(itemIdx);
					if(booster != null)
					{
						itemName = TableManager.Instance.GetString(booster.NameCode, booster.Value);
					}
				}
				else if(itemType == Global.ItemType.currency.ToString())
				{
					item.SetActive(true);
					TBCurrency currency = TableManager.Instance.GetCurrency(itemIdx);
					if(currency != null)
					{
						itemName = TableManager.Instance.GetString(currency.NameCode);
					}
				}
				
				uiToolRare.text = uiRare;
				uiToolName.text = toolName;
				uiItemName.text = itemName;
			}

			// Gives the purchase button the store index that OnBuyStartPackageClick reads.
			m_uiPurchaseButton.gameObject.AddComponent<StoreShopData>();
			StoreShopData storeShop = m_uiPurchaseButton.gameObject.GetComponent<StoreShopData>();
			storeShop.m_storeIdx = m_packageStoreIdx;
			
			// The grid is repositioned and the scroll view reset only after all rows exist.
			m_uiStartPackageGrid.Reposition();
			m_uiStartPackagePanel.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	public override void DestroyContents()
	{
		Util.CheckToday("today_check_start_package", true);
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////////	
		
	public void OnCloseStartPackageClick() 
	{
		ViewControllerManager.Instance.RemoveViewController(this);
	}

	public void OnBuyStartPackageClick()
	{
		// UIButton.current is the button raising this click; GetComponentInParent checks that
		// button itself before its parents.
		StoreShopData temp = UIButton.current.GetComponentInParent<StoreShopData>();
		m_storeShopData = temp;
		if(m_storeShopData != null)
		{
			m_allBlock.gameObject.SetActive(true);
			PurchaseManager.Instance.BuyProduct(m_storeShopData.m_storeIdx, new Action<bool>(CashBuyProductCallBack));
			
		}
	}

	private void CashBuyProductCallBack(bool success)
	{
		// The block is removed on both outcomes; on failure the popup stays open for another try.
		m_allBlock.gameObject.SetActive(false);
		if(success)
		{
			string completeStart = TableManager.Instance.GetString("common_ui_buy_01");
			ViewControllerManager.Instance.ShowToast(completeStart, Global.ToastType.toast_default, 1.0f, 0f, null);
			ViewControllerManager.Instance.UpdateCash();

			// 상점창을 닫는다.
			OnCloseStartPackageClick();
		}
	}
}
