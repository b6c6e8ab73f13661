/*
 * Drives the hook store panel. Each time CreateContents runs, it asks the server for the shop
 * list, sorts the entries by item count with the largest first, and fills a fixed set of buttons.
 * It attaches a UIItemShopDetailData to each button so the purchase click can read back what was
 * tapped. A purchase checks gold or cash against the price, asks for confirmation and then sends a
 * buy request. A separate rewarded-ad path alternates between Unity Ads and AdColony using two
 * flags, claims the reward from the server and reruns CreateContents after a short wait.
 * m_isCheckCreateContents is shared state: cancels and successful buys set it false, so the next
 * CreateContents call skips one refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICurrencyHookController : ViewController
{
	public UILabel m_title;
	public UILabel m_close;
	
	/// <summary>
	/// Shop entries from the last ShopHook reply, sorted by item_count with the largest first;
	/// SetHookShop reads them by the same index as the button list.
	/// </summary>
	private List<System.Collections.IDictionary> m_hookShopItemDic = new List<System.Collections.IDictionary>();
	/// <summary>
	/// Detail data of the most recently clicked purchase button, found through that button's parent
	/// chain.
	/// </summary>
	private UIItemShopDetailData m_uiItemShopDetailData;
	
	public List<UIButton> m_uiHookShopButtonList = new List<UIButton>();
	/// <summary>
	/// Full-screen blocker; it is raised while an ad is requested or shown and lowered when that
	/// flow ends, fails or the panel refreshes.
	/// </summary>
	public UISprite m_allBlock;
	
	public UILabel m_adsShowLabel;
	public UILabel m_adsPriceLabel;
	public UILabel m_adsHookRewardLabel;
	private long m_adsHookCount = 0;
	private long m_adsHookRewardMin = 0;
	private long m_adsHookRewardMax = 0;
	
	/// <summary>
	/// Bonus count for each button position, filled in Start from largest to smallest to line up
	/// with the largest-first sort.
	/// </summary>
	private List<long> m_bonusHookList = new List<long>();
	
	/// <summary>
	/// Provider used for the last ad; the starting pair (false, true) makes the first attempt go to
	/// Unity Ads.
	/// </summary>
	private bool m_isUnityAdsShowCheck = false;
	private bool m_isAdColonyShowCheck = true;
	
	/// <summary>
	/// When false, the next CreateContents call sets it back to true and returns without requesting
	/// the shop.
	/// </summary>
	public bool m_isCheckCreateContents = true;
	/// <summary>
	/// Copies a popup's boolean check_return into the skip flag; a null dictionary or a missing key
	/// leaves the flag unchanged.
	/// </summary>
	void CheckPopupCallBack(Dictionary<string, object> dic)
	{
		if(dic == null)
			return;

		if(dic.ContainsKey("check_return") == false)
			return;

		m_isCheckCreateContents = (bool)dic["check_return"];
	}

	/// <summary>
	/// Start runs once per component, so the seven-entry bonus list is filled a single time and is
	/// not rebuilt on later refreshes.
	/// </summary>
	void Start()
	{
		m_title.text = TableManager.Instance.GetString("name_item_currency_hook") + " " + TableManager.Instance.GetString ("lobby_menu_main_stroe");
		m_close.text = TableManager.Instance.GetString ("lobby_profile_03");

		m_bonusHookList.Add(200);
		m_bonusHookList.Add(100);		
		m_bonusHookList.Add(30);		
		m_bonusHookList.Add(10);		
		m_bonusHookList.Add(3);		
		m_bonusHookList.Add(1);		
		m_bonusHookList.Add(0);		
		
		m_adsShowLabel.text = TableManager.Instance.GetString("advertising_bonus_02");
		m_adsPriceLabel.text = TableManager.Instance.GetString("store_item_common_07");
		// Seeding the count with the limit itself makes CheckAdsHookCount refuse ads until the
		// first shop reply replaces it with the server's count.
		m_adsHookCount = TableManager.Instance.GetGlobal("advertising_bonus_h_limit");
	}
	
	// CreateContents
	public override void CreateContents()
	{
		// The blocker is lowered on every call, including the skipped ones below, which is how the
		// post-ad refresh lifts it.
		m_allBlock.gameObject.SetActive(false);
		if (Intent != null && Intent.ContainsKey("detail_data")) {
			Intent = null;
		}
		// One-shot skip: a cancel, a finished purchase or a popup result sets the flag false, and
		// this call only re-arms it.
		if( m_isCheckCreateContents == false)
		{
			m_isCheckCreateContents = true;
			return;
		}
		
		long uidx = AppController.Instance.UIdx;
		string admitCode = AppController.Instance.AdmitCode;
		// The reply is handled by ShopHookCallBack, which rebuilds the buttons and the ad reward
		// range.
		Brateto.Network.Packet.ShopHook( uidx, admitCode, ShopHookCallBack );
	}
	
	/// <summary>
	/// Code 1000 is the success case; any other code goes to the error handler and leaves the
	/// buttons, ad count and reward label as they were.
	/// </summary>
	void ShopHookCallBack(System.Collections.IDictionary json)
	{
		long result = (long)json["code"];
		if (result == 1000)
		{
			SetHookShopData(json);
			SetHookShop();
			// Replaces the seeded count with the server's tally of ads already watched, which
			// CheckAdsHookCount compares with the limit.
			m_adsHookCount = (long)json["ads_count"];

			m_adsHookRewardMin = (long)json["min_ads_hook"];
			m_adsHookRewardMax = (long)json["max_ads_hook"];
			// Example: a min of 10 and a max of 50 display as "10 ~ 50" followed by the localized
			// unit string.
			m_adsHookRewardLabel.text = Util.GetComma(m_adsHookRewardMin) + " ~ " + Util.GetComma(m_adsHookRewardMax) + " " + TableManager.Instance.GetString("name_item_ui_common_01");
		}
		else
		{
			AppController.Instance.DefaultErrorHandler(json);
		}
	}
	
	
	/// <summary>
	/// Rebuilds the entry list from the reply's hooks array and sorts it; an empty array leaves the
	/// list empty and skips the sort.
	/// </summary>
	void SetHookShopData(System.Collections.IDictionary dic)
	{
		System.Collections.IList hooks = (System.Collections.IList)dic["hooks"];
		m_hookShopItemDic.Clear();
		
		if(hooks.Count > 0)
		{
			for(int i=0;i<hooks.Count;++i)
			{
				System.Collections.IDictionary now = (System.Collections.IDictionary)hooks[i];
				m_hookShopItemDic.Add(now);
			}
			
			m_hookShopItemDic.Sort(sortCallBack);
		}
	}
	
	/// <summary>
	/// Comparer that sorts by item_count from largest to smallest: counts 500 and 100 return -1, so
	/// 500 comes first. Equal counts return 0, and because List.Sort is unstable, the order of
	/// equal entries is not kept.
	/// </summary>
	int sortCallBack(System.Collections.IDictionary compare1, System.Collections.IDictionary compare2)
	{
		long item_count1 = (long)compare1["item_count"];
		long item_count2 = (long)compare2["item_count"];
		
		if(item_count1 > item_count2)
			return -1;
		else if (item_count1 < item_count2)
			return 1;
		else
			return 0;
	}
	
	public override void DestroyContents()
	{
		SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = null;
		SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = null;
		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
	}
	
	// 닫기 버튼을 눌렀을 때.
	public void OnCloseHookStoreClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);

	}
	
	//구매 UI 정보 셋팅.
	void SetHookShop()
	{
		// The loop runs once per button and uses the same index for entries and bonuses. It
		// therefore needs at least as many entries as buttons, and no more than seven buttons.
		for(int i=0; i<m_uiHookShopButtonList.Count; ++i)
		{
			System.Collections.IDictionary item = m_hookShopItemDic[i];
			long shop_idx = (long)item["idx"];
			string item_type = (string)item["item_type"];
			long item_idx = (long)item["item_idx"];
			long item_count = (long)item["item_count"];
			string price_type = (string)item["price_type"];
			long price = (long)item["price"];
			
			GameObject now = m_uiHookShopButtonList[i].gameObject;
			
			// Example: an entry with item_count 1200 in the first slot gets a bonus of 200 and
			// shows 1,000 bought plus 200 bonus.
			long bonusCount = m_bonusHookList[i];	//보너스로 받는 개수.
			
			UILabel uiPurchaseNum = Util.GetComponentInChildren<UILabel>(now, "Label(GetBuy)");
			UILabel uiBonusNum = Util.GetComponentInChildren<UILabel>(now, "Label(GetPlus)");
			UILabel uiPriceLabel = Util.GetComponentInChildren<UILabel>(now, "Label(Price)");
			UISprite uiGoldIcon = Util.GetComponentInChildren<UISprite>(now, "Sprite(GoldIcon)");
			UISprite uiCashIcon = Util.GetComponentInChildren<UISprite>(now, "Sprite(CashIcon)");
			
			
			//케쉬 인지 골드인지 구문해서 설정해준다.
			uiPurchaseNum.text = Util.GetComma(item_count-bonusCount) + " " + TableManager.Instance.GetString("name_item_ui_common_01");
			uiBonusNum.text = "+ " + Util.GetComma(bonusCount) + " " + TableManager.Instance.GetString("name_item_ui_common_01");
			
			uiPriceLabel.text = Util.GetComma(price);
			// A zero bonus, the value for the seventh slot, blanks the bonus label.
			if(bonusCount == 0)
			{
				uiBonusNum.text = string.Empty;
			}
			
			// A price type other than g or c leaves both currency icons in whatever state they
			// already had.
			if(price_type == "g") 
			{
				uiGoldIcon.gameObject.SetActive(true);
				uiCashIcon.gameObject.SetActive(false);
				
			}
			else if (price_type == "c") 
			{
				uiGoldIcon.gameObject.SetActive(false);
				uiCashIcon.gameObject.SetActive(true);
			}
			
			now.gameObject.AddComponent<UIItemShopDetailData>();
			UIItemShopDetailData attachedData = now.gameObject.GetComponent<UIItemShopDetailData>();
			
			// These values are what OnHookShopPurchaseClick reads back from the clicked button.
			attachedData.m_shopIdx = shop_idx;
			attachedData.m_itemType = item_type;
			attachedData.m_itemIdx = item_idx;
			attachedData.m_itemCount = item_count;
			attachedData.m_priceType = price_type;
			attachedData.m_price = price;
		
		}
	}
	
	//훅 구매버튼
	public void OnHookShopPurchaseClick()
	{
		// UIButton.current is the button whose click called this handler; GetComponentInParent
		// checks that object first and then its parents.
		UIItemShopDetailData sender = UIButton.current.GetComponentInParent<UIItemShopDetailData>();
		m_uiItemShopDetailData = sender;

		if(m_uiItemShopDetailData != null)
		{
			long shopIdx = m_uiItemShopDetailData.m_shopIdx;
			string item_type = m_uiItemShopDetailData.m_itemType;
			long item_idx = m_uiItemShopDetailData.m_itemIdx;
			long item_count = m_uiItemShopDetailData.m_itemCount;
			string price_type = m_uiItemShopDetailData.m_priceType;
			long price = m_uiItemShopDetailData.m_price;
			
			string bonus_item_str = string.Empty;
			string message = string.Empty;
			
			// Only currency items add a name-and-count line to the confirmation text; for other
			// types that line stays empty.
			if(item_type == Global.ItemType.currency.ToString())
			{
				TBCurrency currency = TableManager.Instance.GetCurrency(item_idx);
				if(currency != null)
				{
					bonus_item_str = TableManager.Instance.GetString(currency.NameCode);
					string count_str = "  " + item_count.ToString() + TableManager.Instance.GetString ("name_item_ui_common_01");
					bonus_item_str = bonus_item_str + count_str;
				}
			}
			
			// If funds are short, CheckHookPurchase has already shown its own message box, and
			// this method shows nothing more.
			bool isCheck = CheckHookPurchase(price_type, price, item_type);
			
			if( isCheck )
			{
				message = bonus_item_str + "\n\n" +TableManager.Instance.GetString("store_button_01_popup_01");
				
				UIMessageBoxController.DelegateOk okDele = 
					() =>
						{
							// The buy request is sent only after the player confirms; its reply
							// goes to HookShopPurchaseCallBack.
							Brateto.Network.Packet.ShopBuy(AppController.Instance.UIdx, AppController.Instance.AdmitCode, shopIdx, HookShopPurchaseCallBack);
					};
				
				UIMessageBoxController.DelegateCancel cancelDele =
					() =>
						{
							
							// Cancelling arms the one-shot skip, so the next CreateContents call
							// does not request the shop again.
							m_isCheckCreateContents = false;
					};

				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(TableManager.Instance.GetString("store_button_01"),
			                                  message, 
			                                  okDele,
			                                  cancelDele, 
			                                  Global.MessageBoxType.message_default);
			}

		}
	}
	
	
	//구매 콜백
	void HookShopPurchaseCallBack(System.Collections.IDictionary json)
	{
		// 아이템 구매가 정상적으로 처리 되었다면.
		long result = (long)json["code"];
		// On success the skip flag is armed, the reply's currencies are applied and the cash
		// display is updated before the toast appears.
		if (result == 1000)
		{
			m_isCheckCreateContents = false;
			AppController.Instance.RecvCommonCurrency(json);

			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
			string message = TableManager.Instance.GetString("common_ui_buy_01");
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(message, Global.ToastType.toast_default, 1f);
		}
		else
		{
			AppController.Instance.DefaultErrorHandler(json);
		}
	}
	
	/// <summary>
	/// Compares gold (price type g) or cash (c) with the price and returns true only when the
	/// balance is enough. Example: 300 gold against a price of 500 fails, while 500 against 500
	/// passes, because the test is strictly less-than. On a shortfall it offers the matching store
	/// in a message box. With any other price type the resource stays 0, so a positive price fails
	/// without showing a box.
	/// </summary>
	bool CheckHookPurchase(string priceType, long price, string itemType)
	{
		long resource = 0;
		string title = TableManager.Instance.GetString("ingame_ui_ready_05");
		string message = string.Empty;
		string resourceType = string.Empty;
		
		if(priceType == "g")
		{
			resource = AppController.Instance.Gold;
			resourceType = TableManager.Instance.GetString("name_item_currency_gold");
		}
		else if(priceType == "c")
		{
			resource = AppController.Instance.Cash;
			resourceType = TableManager.Instance.GetString("name_item_currency_cash");;
		}
		
		//내 리소스가 충분하지 않은 경우.
		if(resource < price)
		{
			message = TableManager.Instance.GetString("system_message_emety", resourceType) + "\n\n" + TableManager.Instance.GetString("system_message_qucikgoing");
			
			UIMessageBoxController.DelegateOk okDele = 
				() =>
					{
						if(priceType == "g")
						{
							SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIGoldStore)");
						}
						else if(priceType == "c")
						{
							SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UICashStore)");
						}
						
						SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
						
				};

			UIMessageBoxController.DelegateCancel cancelDele = 
				() => {
							// Like the purchase cancel, this arms the one-shot skip of the next
							// CreateContents call.
							m_isCheckCreateContents = false;
				};

			// A gold shortfall uses the message_ads_gold box type; a cash shortfall uses the
			// default type.
			if(priceType == "g")
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title,message, okDele, cancelDele, Global.MessageBoxType.message_ads_gold);
			else if(priceType == "c")
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title,message, okDele, cancelDele, Global.MessageBoxType.message_default);
				
			return false;
			
		}
		else
		{
			return true;
		} 
	}
	

	/// <summary>
	/// Raises the blocker, checks the watch limit and registers AdsHookReward with both providers
	/// before choosing one. After a Unity ad the flags are (true, false), so the next click tries
	/// AdColony first; after an AdColony ad they are (false, true), so Unity Ads comes first again.
	/// The last else runs only when both flags are true, and neither show method sets that pair.
	/// </summary>
	public void OnShowAdsHookClick()
	{
		m_allBlock.gameObject.SetActive(true);
		
		bool isCheck = CheckAdsHookCount();
		if( isCheck )
		{
			SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = new UnityAdsManager.UpdateRewardUnityAds(AdsHookReward);
			SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = new AdColonyAdsManager.UpdateRewardAdColonyAds(AdsHookReward);
			
			if( !m_isUnityAdsShowCheck )
			{
				ShowCheckUnityAds();
			}
			else if( !m_isAdColonyShowCheck )
			{
				ShowCheckAdColony();
			}
			else
			{
				ShowCheckUnityAds();
			}
		
		}
		else
		{
			ShowAdsLimitMessage();
			m_allBlock.gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Shows a Unity ad if one is ready, otherwise falls back to AdColony, and records which
	/// provider was used in the two flags. If neither can show, it explains this, lowers the
	/// blocker and clears both callbacks set by OnShowAdsHookClick.
	/// </summary>
	void ShowCheckUnityAds()
	{
		bool isCheck = SingletonMonoBehaviour<UnityAdsManager>.Instance.UnityAdsIsReady();
		
		if( isCheck == true )
		{
			m_isUnityAdsShowCheck = true;
			m_isAdColonyShowCheck = false;
			
			SingletonMonoBehaviour<UnityAdsManager>.Instance.ShowUnityAds();
		}
		else
		{
			bool isCheckAdColony = SingletonMonoBehaviour<AdColonyAdsManager>.Instance.AdColonyIsV4VCAvailable();			
			if( isCheckAdColony == true )
			{
				m_isUnityAdsShowCheck = false;
				m_isAdColonyShowCheck = true;
				SingletonMonoBehaviour<AdColonyAdsManager>.Instance.ShowAdColonyAds();
			}
			else
			{
				ShowAdsInventoryMessage();
				m_allBlock.gameObject.SetActive(false);
				
				SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = null;
				SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = null;
			}
		}
	}
	
	
	/// <summary>
	/// Same as ShowCheckUnityAds, except AdColony is tried first and Unity Ads is the fallback.
	/// </summary>
	void ShowCheckAdColony()
	{
		bool isCheck = SingletonMonoBehaviour<AdColonyAdsManager>.Instance.AdColonyIsV4VCAvailable();
		
		if( isCheck == true )
		{
			m_isUnityAdsShowCheck = false;
			m_isAdColonyShowCheck = true;
			
			SingletonMonoBehaviour<AdColonyAdsManager>.Instance.ShowAdColonyAds();
		}
		else
		{
			bool isCheckUnityAds = SingletonMonoBehaviour<UnityAdsManager>.Instance.UnityAdsIsReady();			
			if( isCheckUnityAds == true )
			{
				m_isUnityAdsShowCheck = true;
				m_isAdColonyShowCheck = false;
				
				SingletonMonoBehaviour<UnityAdsManager>.Instance.ShowUnityAds();
			}
			else
			{
				ShowAdsInventoryMessage();
				m_allBlock.gameObject.SetActive(false);
				
				SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = null;
				SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = null;
			}
		}
	}
	
	
	/// <summary>
	/// Reads the limit from the global table on each call. Example: with a limit of 5, counts 0 to
	/// 4 allow an ad and 5 or more do not.
	/// </summary>
	bool CheckAdsHookCount()
	{
		long max_adsHookCount = TableManager.Instance.GetGlobal("advertising_bonus_h_limit");
		bool isCheck = false;
		
		if( m_adsHookCount < max_adsHookCount )
		{
			isCheck = true;
		}
		else
		{
			isCheck = false;
		}
		
		return isCheck;
	}
	
	
	/// <summary>
	/// Shown when neither provider has an ad available; the OK delegate does nothing and there is
	/// no cancel delegate.
	/// </summary>
	void ShowAdsInventoryMessage()
	{
		string title = TableManager.Instance.GetString("advertising_bonus_02");		
		string message = TableManager.Instance.GetString("advertising_bonus_03");		
		
		UIMessageBoxController.DelegateOk buyDele = 
			() =>
				{
					return;
			};
		
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title,
		                                  message, 
		                                  buyDele,
		                                  null, 
		                                  Global.MessageBoxType.message_default);
	}
	
	
	/// <summary>
	/// Shown when the watched count has reached the limit; like the message above, it has only a
	/// no-op OK delegate.
	/// </summary>
	void ShowAdsLimitMessage()
	{
		string title = TableManager.Instance.GetString("advertising_bonus_02");		
		string message = TableManager.Instance.GetString("advertising_bonus_04");		
		
		UIMessageBoxController.DelegateOk buyDele = 
			() =>
				{
					return;
			};
		
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox( title,
		                                  message, 
		                                  buyDele,
		                                  null, 
		                                  Global.MessageBoxType.message_default);
	}
	
	
	/// <summary>
	/// Reward callback shared by both providers. A finished ad asks the server for the reward and
	/// leaves the blocker up until the refresh; any other result only lowers the blocker.
	/// </summary>
	void AdsHookReward(bool isFinished)
	{
		if( isFinished == true )
		{
			long uidx = AppController.Instance.UIdx;
			string admitCode = AppController.Instance.AdmitCode;
			Brateto.Network.Packet.AdsHookReward( uidx, admitCode, AdsHookRewardCallBack );
		}
		else
		{
			m_allBlock.gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Detaches both providers' reward callbacks before reading the reply. On code 1000 it applies
	/// the currencies, shows the reward toast and logs the provider; any exception from the
	/// analytics call is swallowed, so the refresh below still runs. For every code, the coroutine
	/// reruns CreateContents after the wait.
	/// </summary>
	void AdsHookRewardCallBack(System.Collections.IDictionary json)
	{
		SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = null;
		SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = null;
		
		long result = (long)json["code"];
		if (result == 1000)
		{
			AppController.Instance.RecvCommonCurrency(json);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
			
			long reward_count = (long)json["reward_count"];	
			
			string hook = TableManager.Instance.GetString("name_item_currency_hook");
			string message = TableManager.Instance.GetString("bomulbox_ui_text_05", hook, Util.GetComma(reward_count));
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(message, Global.ToastType.toast_default, 1f);
			
			try
			{
				if(m_isUnityAdsShowCheck)			
					SingletonMonoBehaviour<AnalyticsManager>.Instance.ShowAds("unity","hook",reward_count);
				else if(m_isAdColonyShowCheck)			
					SingletonMonoBehaviour<AnalyticsManager>.Instance.ShowAds("adcolony","hook",reward_count);
				
			}
			catch(System.Exception)
			{}
		}
		else
		{
			AppController.Instance.DefaultErrorHandler(json);
		}
		
		StartCoroutine( coWaitResetAds() );
	}
	
	/// <summary>
	/// The wait defaults to 1.5 seconds of scaled game time.
	/// </summary>
	IEnumerator coWaitResetAds(float waitTime = 1.5f)
	{
		yield return new WaitForSeconds( waitTime );
		
		ResetHookStore();
	}
	
	/// <summary>
	/// The refresh goes through CreateContents, so if the skip flag is armed it only lowers the
	/// blocker and re-arms the flag.
	/// </summary>
	void ResetHookStore()
	{
		CreateContents();
	}
}
