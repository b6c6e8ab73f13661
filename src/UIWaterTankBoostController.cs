/*
 * Runs the boost panel for a water tank entry: it lists boost tickets, shows which ones the player
 * holds, and lets them use one on a fish or buy more. CreateContents takes the entry data from the
 * Intent and, unless told to skip, asks the server for the player's boost items. The callback
 * copies those items, and SetMyBoostList fills one button per ticket row, attaching a
 * UIWaterTankBoostData that carries the item, price and fish ids. The use and buy handlers read
 * that component back from the clicked button, confirm through a message box, and send the
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIWaterTankBoostController : ViewController
{
	/// <summary>
	/// Set from the Intent in CreateContents. Its m_userFishIdx is copied onto every button, and
	/// the server request is sent only while it is non-null.
	/// </summary>
	[SerializeField] UIWatertankEnterData m_waterTankEnterData = null;

	public UILabel m_title;
	/// <summary>
	/// Button i shows ticket row i, so the list needs at least as many entries as GetTicketType
	/// returns.
	/// </summary>
	public List<GameObject> m_boostButtonList = new List<GameObject>();
	public GameObject m_myBoost;

	/// <summary>
	/// Server item entries from the last growup response, searched by item_idx for each ticket row.
	/// </summary>
	List<System.Collections.IDictionary> m_itemGrowupDic = new List<System.Collections.IDictionary>();

	/// <summary>
	/// Data of the button last clicked for use or buy, found through the clicked button's parent
	/// chain.
	/// </summary>
	UIWaterTankBoostData m_uiWaterTankBoostData;

	/// <summary>
	/// Set true only after a successful use, and handed back through IntentReturn by
	/// DestroyContents.
	/// </summary>
	bool m_isCheckIntentReturn;
	/// <summary>
	/// When false, the next CreateContents call resets it and returns without refetching. The use,
	/// cancel and shortage delegates set it false.
	/// </summary>
	public bool m_isCheckCreateContents = true;
	
	void Start ()
	{
		m_title.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_09");
		m_myBoost.SetActive(false);
	}
	
	public override void CreateContents()
	{
		if (Intent != null && Intent.ContainsKey("watertank_enter_data"))	
		{	
			m_waterTankEnterData = (UIWatertankEnterData)Intent["watertank_enter_data"];	
			// Consumed so that a later CreateContents keeps the stored entry data instead of
			// reading the Intent again.
			Intent = null;
		}
		
		if(m_isCheckCreateContents == false)
		{
			m_isCheckCreateContents = true;
			return;
		}
		
		if(m_waterTankEnterData != null)
		{
			Brateto.Network.Packet.WaterTankItemGrowup(SingletonMonoBehaviour<AppController>.Instance.UIdx, 
			                                          SingletonMonoBehaviour<AppController>.Instance.AdmitCode,
			                                          WaterTankItemGrowupCallback);
		}
	}
	
	public override void DestroyContents()
	{
		Dictionary<string,object> intent = new Dictionary<string, object>();
		intent.Add("check_return" , m_isCheckIntentReturn);
		IntentReturn = intent;
	}

	void WaterTankItemGrowupCallback(System.Collections.IDictionary json)
	{
		long recvCode = (long) json["code"];
		
		// Only code 1000 counts as success. Any other code goes to the shared error handler and
		// leaves the buttons unchanged.
		if (recvCode == 1000L)
		{
			SetWaterTankBoostData(json);
			SetMyBoostList();
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	void SetWaterTankBoostData(System.Collections.IDictionary dic)
	{
		System.Collections.IList items = (System.Collections.IList) dic["items"];
		
		// Replaced on every response, so entries from an earlier fetch are never matched.
		m_itemGrowupDic.Clear();
		
		if(items.Count > 0)
		{
			for(int i = 0; i < items.Count; ++i)
			{
				System.Collections.IDictionary item = (System.Collections.IDictionary) items[i];
				m_itemGrowupDic.Add(item);
			}
		}
	}

	//부스트 아이템 표시
	void SetMyBoostList()
	{
		// The ticket rows decide how many buttons are filled and in what order, independent of
		// what the server returned.
		List<TBTicket> ticket = SingletonMonoBehaviour<TableManager>.Instance.GetTicketType(6L);
		
		if(ticket.Count > 0)
		{
			for(int i = 0; i < ticket.Count; ++i)
			{
				//기존 보유 값
				long userItemIdx = 0L;
				string itemType = string.Empty;
				long itemIdx = 0L;
				long itemCount = 0L;
				long sellCount = 0L;
				string priceType = string.Empty;
				long price = 0L;
				bool isCheckPossessionBoost = false;

				// Linear search in which the first server entry whose item_idx equals the ticket's
				// Idx wins. A ticket with no match keeps every value zero or empty.
				if(m_itemGrowupDic.Count > 0)
				{
					for(int j = 0; j < m_itemGrowupDic.Count; ++j)
					{
						System.Collections.IDictionary item = m_itemGrowupDic[j];
						
						long scanItemIdx = (long) item["item_idx"];
						
						//부스트 아이템 값이 일치할 경우
						if(scanItemIdx == ticket[i].Idx)
						{
							userItemIdx = (long) item["user_item_idx"];
							itemType = (string) item["item_type"];
							itemIdx = (long) item["item_idx"];
							sellCount = (long) item["sell_count"];
							itemCount = (long) item["item_count"];
							priceType = (string) item["price_type"];
							price = (long) item["price"];
							
							// A matched entry with a count of 0 or less still counts as not held
							// and falls through to the purchase view.
							if(itemCount <= 0)
							{
								isCheckPossessionBoost = false;
							}
							else
							{
								isCheckPossessionBoost = true;
							}
							
							break;
						}
					}
				}
				
				UISprite uiUseButton = Util.GetComponentInChildren<UISprite>(m_boostButtonList[i], "Sprite(Use)");
				UISprite uiPurchaseButton = Util.GetComponentInChildren<UISprite>(m_boostButtonList[i], "Sprite(Purchase)");
				
				// Held tickets show the use button with the ticket value and held count. Otherwise
				// the purchase button shows the sell count and price.
				if(isCheckPossessionBoost == true)
				{
					//부스트 아이템의 이름과 보유 수치 표시
					UILabel uiBoostName = Util.GetComponentInChildren<UILabel>(m_boostButtonList[i], "Label(Name)");
					UILabel uiBoostCount = Util.GetComponentInChildren<UILabel>(m_boostButtonList[i], "Label(Count)");
					uiBoostName.text = ticket[i].Value.ToString() + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_10");
					uiBoostCount.text = itemCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_11");
					uiUseButton.gameObject.SetActive(true);
					uiPurchaseButton.gameObject.SetActive(false);
				}
				else
				{
					UILabel uiPurchaseName = Util.GetComponentInChildren<UILabel>(m_boostButtonList[i], "Label(Purchase)");
					UILabel uiBoostValue = Util.GetComponentInChildren<UILabel>(m_boostButtonList[i], "Label(Value)");
					UILabel uiBoostPrice = Util.GetComponentInChildren<UILabel>(m_boostButtonList[i], "Label(Price)");
					UISprite uiCurrencyGold = Util.GetComponentInChildren<UISprite>(m_boostButtonList[i], "Sprite(Gold)");
					UISprite uiCurrencyCash = Util.GetComponentInChildren<UISprite>(m_boostButtonList[i], "Sprite(Cash)");
					uiPurchaseName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_12");
					uiBoostValue.text = "x " + sellCount.ToString();
					uiBoostPrice.text = Util.GetComma(price);
					
					// Only "g" and "c" switch the currency sprites. Any other price type,
					// including the empty one of an unmatched ticket, leaves both sprites as they
					// were.
					if(priceType == "g")
					{
						uiCurrencyGold.gameObject.SetActive(true);
						uiCurrencyCash.gameObject.SetActive(false);
					}
					else if(priceType == "c")
					{
						uiCurrencyGold.gameObject.SetActive(false);
						uiCurrencyCash.gameObject.SetActive(true);
					}

					uiUseButton.gameObject.SetActive(false);
					uiPurchaseButton.gameObject.SetActive(true);
				}

				//아이콘 표시
				UITexture uiBoostIcon = Util.GetComponentInChildren<UITexture>(m_boostButtonList[i], "Texture(Icon)");
				uiBoostIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.ticket.ToString(), ticket[i].Idx);

				// The values stored here are all that OnUseBoostClick and OnBuyBoostClick get
				// about the ticket, since the handlers take no argument.
				m_boostButtonList[i].AddComponent<UIWaterTankBoostData>();
				UIWaterTankBoostData tankBoostData = m_boostButtonList[i].gameObject.GetComponent<UIWaterTankBoostData>();
				
				tankBoostData.m_userItemIdx = userItemIdx;
				tankBoostData.m_itemType = itemType;
				tankBoostData.m_itemIdx = itemIdx;
				tankBoostData.m_itemCount = itemCount;
				tankBoostData.m_sellCount = sellCount;
				tankBoostData.m_priceType = priceType;
				tankBoostData.m_price = price;

				//어랑이 고유번호
				tankBoostData.m_userFishIdx = m_waterTankEnterData.m_userFishIdx;
				
				// Shown as soon as at least one ticket row exists. With no rows, the panel hidden
				// in Start stays hidden.
				m_myBoost.SetActive(true);
			}
		}
	}

	public void OnUseBoostClick()
	{
		// UIButton.current is the button being clicked, so this finds the data attached to the
		// enclosing boost button.
		UIWaterTankBoostData tankBoostData = UIButton.current.GetComponentInParent<UIWaterTankBoostData>();
		m_uiWaterTankBoostData = tankBoostData;

		if(m_uiWaterTankBoostData != null)
		{
			long userItemIdx = m_uiWaterTankBoostData.m_userItemIdx;
			long userFishIdx = m_uiWaterTankBoostData.m_userFishIdx;
			long itemIdx = m_uiWaterTankBoostData.m_itemIdx;
			
			string messageTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_14");
			string messageContents = string.Empty;
			
			TBTicket ticket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket (itemIdx);
			
			if (ticket != null)
			{
				messageContents = SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode, ticket.Value);
			}
			
			messageContents = messageContents + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_13");
			
			UIMessageBoxController.DelegateOk delegateOk = () =>
			{
				// Both OK and cancel set the skip flag, so the next CreateContents call skips the
				// refetch once.
				m_isCheckCreateContents = false;
				long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
				string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
				
				Brateto.Network.Packet.WaterTankItemUseGrowup(uid, admitCode, userItemIdx, userFishIdx,
				                                             WaterTankItemUseGrowupCallBack);
			};
			
			UIMessageBoxController.DelegateCancel delegateCancel = () =>
			{
				m_isCheckCreateContents = false;
			};
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(	messageTitle, 
			                                                                      	messageContents, 
			                                                                      	delegateOk, 
			                                                                      	delegateCancel, 
			                                                                      	Global.MessageBoxType.message_default);
		}
	}

	void WaterTankItemUseGrowupCallBack(System.Collections.IDictionary json)
	{
		long recvCode = (long) json["code"];
		
		if (recvCode == 1000L)
		{
			string toastMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("aqua_ui_text_15");
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(toastMessage);

			// Set before the panel is removed so the flag is in place for DestroyContents, which
			// copies it into IntentReturn as "check_return".
			m_isCheckIntentReturn = true;
			
			SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	public void OnBuyBoostClick()
	{
		UIWaterTankBoostData tankBoostData = UIButton.current.GetComponentInParent<UIWaterTankBoostData>();
		m_uiWaterTankBoostData = tankBoostData;

		if(m_uiWaterTankBoostData != null)
		{
			long itemIdx = m_uiWaterTankBoostData.m_itemIdx;
			string itemType = m_uiWaterTankBoostData.m_itemType;
			long sellCount = m_uiWaterTankBoostData.m_sellCount;
			string priceType = m_uiWaterTankBoostData.m_priceType;

			long price = m_uiWaterTankBoostData.m_price;
			string messageTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_button_01");
			string messageContents = string.Empty;
			
			TBTicket ticket = SingletonMonoBehaviour<TableManager>.Instance.GetTicket (itemIdx);
			
			if (ticket != null)
			{
				messageContents = SingletonMonoBehaviour<TableManager>.Instance.GetString(ticket.NameCode, ticket.Value);
			}
			
			messageContents = messageContents + "\n\n" + sellCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString ("name_item_ui_common_01");
			messageContents = messageContents + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("store_button_01_popup_01");

			if(priceType == "g")
			{
				messageContents = messageContents + "\n\n" + price.ToString() + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
			}
			else if(priceType == "c")
			{
				messageContents = messageContents + "\n\n" + price.ToString () + " " +SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_cash");
			}

			// The purchase confirmation is shown only when the player can afford the price;
			// otherwise CheckBoostPurchase handles the shortfall.
			bool isCheckPurchase = CheckBoostPurchase(priceType, price);
			
			if(isCheckPurchase)
			{
				UIMessageBoxController.DelegateOk delegateOk = () =>
				{
					long uid = SingletonMonoBehaviour<AppController>.Instance.UIdx;
					string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
					Brateto.Network.Packet.ItemBuy(uid, admitCode, itemIdx, itemType,
					                              ItemBuyCallBack);
				};
				
				// Cancelling the purchase leaves m_isCheckCreateContents as it is.
				UIMessageBoxController.DelegateCancel delegateCancel = () =>
				{
				};
				
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(	messageTitle, 
				                                                                      	messageContents, 
				                                                                      	delegateOk, 
				                                                                      	delegateCancel,
				                                                                      	Global.MessageBoxType.message_default);
			}
		}
	}

	void ItemBuyCallBack(System.Collections.IDictionary json)
	{
		long recvCode = (long) json["code"];

		if(recvCode == 1000L)
		{
			// On success the server's currency values are applied and the cash display is
			// refreshed before the toast.
			SingletonMonoBehaviour<AppController>.Instance.RecvCommonCurrency(json);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
			string toastMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_ui_buy_01");
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(toastMessage);
		}
		else
		{
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	bool CheckBoostPurchase(string priceType, long price)
	{
		// Stays 0 for a price type other than "g" or "c". Any positive price then returns false
		// without showing a message box, while a price of 0 passes.
		long possessionCurrency = 0L;
		string messageTitle = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
		string messageContents = string.Empty;
		string priceName = string.Empty;
		
		if(priceType == "g")
		{
			possessionCurrency = SingletonMonoBehaviour<AppController>.Instance.Gold;
			priceName = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
		}
		else if(priceType == "c")
		{
			possessionCurrency = SingletonMonoBehaviour<AppController>.Instance.Cash;
			priceName = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_cash");
		}
		
		// For example, 500 gold held against a price of 800 fails here, shows the shortage box and
		// returns false; holding 800 passes, since the test is strictly less than.
		if(possessionCurrency < price)
		{
			messageContents = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", priceName) + 
				"\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");
			
			UIMessageBoxController.DelegateOk delegateOk = () =>
			{
				if(priceType == "g")
				{
					// The store panel opened here matches the currency that fell short.
					SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIGoldStore)");
				}
				else if(priceType == "c")
				{
					SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UICashStore)");
				}
				
				// Accepting sets the manager's IsCheckDontCreateContents flag after opening the
				// store; declining sets this panel's own skip flag instead.
				SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
			};
			
			UIMessageBoxController.DelegateCancel delegateCancel = () =>
			{
				m_isCheckCreateContents = false;
			};
			
			// Gold shortages use the message_ads_gold box type, and cash shortages the default
			// one.
			if(priceType == "g")
			{
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(	messageTitle, 
				                                                                      	messageContents, 
				                                                                      	delegateOk, 
				                                                                      	delegateCancel,
				                                                                      	Global.MessageBoxType.message_ads_gold);
			}
			else if(priceType == "c")
			{
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(	messageTitle, 
				                                                                      	messageContents, 
				                                                                      	delegateOk, 
				                                                                      	delegateCancel, 
				                                                                      	Global.MessageBoxType.message_default);
			}

			return false;
		}

		return true;
	}

	public void OnWaterTankBoostCloseClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}
}
