/*
 * Runs the gold store screen the same way as the cash store, using sale type "g" and the
 * ScheduleManager gold event hooks, and adds a rewarded-ad button. CreateContents requests the
 * gold goods. Their callback also stores the ad count and reward range, then requests sales, and
 * the sale callback fills the shop buttons. The ad button checks the ad count against a table
 * limit, registers AdsGoldReward with both the Unity Ads and AdColony managers, and plays an ad
 * from one network, falling back to the other. A finished ad asks the server for the reward, and
 * 1.5 seconds after the reply the store is reloaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UICurrencyGoldController : ViewController {

	public UILabel m_title;
	public UILabel m_close;

	/// <summary>
	/// StoreShopData found on the most recently pressed buy button.
	/// </summary>
	StoreShopData m_storeShopData = null;

	public UISprite m_eventBelt01;
	public UILabel m_timerLabel;
	public UILabel m_eventPercentLabel;
	public UILabel m_eventTitleLabel;
	public UISprite m_eventBelt02;
	public UILabel m_eventInfoLabel;

	/// <summary>
	/// Full-screen blocker shown during a purchase or an ad flow; CreateContents hides it again.
	/// </summary>
	public UISprite m_allBlock;

	/// <summary>
	/// True only while a gold sale with time left is active; it selects the Event layout on buttons
	/// and gates the timer redraw in Update.
	/// </summary>
	private bool m_isCheckGoldSale = false;
	/// <summary>
	/// Gold sale percentage, zero when there is no sale; used for the extra amount shown per item.
	/// </summary>
	private long m_saleGoldPoint = 0;

	/// <summary>
	/// Store indexes from the goods reply, sorted largest first; entry i backs button i.
	/// </summary>
	private List<long> m_goldShopItemList = new List<long>();
	public List<UIButton> m_uiGoldShopButtonList = new List<UIButton>();

	public UILabel m_adsShowLabel;
	public UILabel m_adsPriceLabel;
	public UILabel m_adsGoldRewardLabel;

	/// <summary>
	/// Ad count from the goods reply's ads_count, compared with the advertising_bonus_g_limit table
	/// value. Start seeds it with that limit, so the ad button refuses until a goods reply has set
	/// the count.
	/// </summary>
	private long m_adsGoldCount = 0;
	/// <summary>
	/// Lower and upper ends of the ad reward range shown in m_adsGoldRewardLabel.
	/// </summary>
	private long m_adsGoldRewardMin = 0;
	private long m_adsGoldRewardMax = 0;

	/// <summary>
	/// This pair records which network played the last ad: Unity Ads leaves true/false and AdColony
	/// leaves false/true. The next click prefers the other network, so with these starting values
	/// the first try is AdColony. AdsGoldRewardCallBack also reads the pair to name the network for
	/// analytics.
	/// </summary>
	private bool m_isUnityAdsShowCheck = true;
	private bool m_isAdColonyShowCheck = false;

	/// <summary>
	/// When false, the next CreateContents skips its server requests once and resets the flag to
	/// true.
	/// </summary>
	public bool m_isCheckCreateContents = true;

	/// <summary>
	/// Popup result handler; a null dictionary or a missing check_return key leaves the flag
	/// unchanged.
	/// </summary>
	void CheckPopupCallBack(Dictionary<string,object> dic) {
		if (dic != null) {
			if (dic.ContainsKey("check_return")) {
				m_isCheckCreateContents = (bool)dic["check_return"];
			}
		}
	}

	void Start() {
		m_title.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_stroe");
		m_close.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_profile_03");

		m_adsShowLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("advertising_bonus_02");
		m_adsPriceLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("store_item_common_07");
		// Same limit value that CheckAdsGoldCount compares against.
		m_adsGoldCount = SingletonMonoBehaviour<TableManager> .Instance.GetGlobal("advertising_bonus_g_limit");
	}

	/// <summary>
	/// Sale state and the ScheduleManager gold hooks are reset first, so the old countdown is
	/// unregistered even when the requests are skipped below.
	/// </summary>
	public override void CreateContents() {
		m_allBlock.gameObject.SetActive(false);
		m_isCheckGoldSale = false;
		SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckGoldEvent = false;
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateGoldEventCallBack = null;

		if (Intent != null) {
			if (Intent.ContainsKey("detail_data")) {
				Intent = null;
			}
		}
		if (m_isCheckCreateContents == false) {
			m_isCheckCreateContents = true;
			return;
		}

		long uidx = SingletonMonoBehaviour<AppController> .Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController> .Instance.AdmitCode;
		// Starts the chain StoreGold then StoreSale; the buttons are filled only after both
		// replies succeed.
		Brateto.Network.Packet.StoreGold (uidx, admitCode, StoreGoldCallBack);
	}

	void StoreGoldCallBack(IDictionary json) {
		// Code 1000 counts as success; any other code goes to the default error handler and no
		// sale request follows.
		long resultCode = (long)json["code"];
		if (resultCode == 1000) {
			SetStoreGoldData(json);
			long uidx = SingletonMonoBehaviour<AppController> .Instance.UIdx;
			string admitCode = SingletonMonoBehaviour<AppController> .Instance.AdmitCode;
			Brateto.Network.Packet.StoreSale (uidx, admitCode, StoreSaleCallBack);
		} else {
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	void StoreSaleCallBack(IDictionary json) {
		long resultCode = (long)json["code"];
		if (resultCode == 1000) {
			SetStoreSaleData(json);
			SetStoreGold();
		} else {
			// A failed sale reply clears the sale but leaves the buttons with their previous text.
			m_isCheckGoldSale = false;
			m_saleGoldPoint = 0;
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	void SetStoreGoldData(IDictionary dic) {
		IList gooditemList = (IList)dic["goods"];
		// Cleared even when the reply carries no goods, in which case the list stays empty.
		m_goldShopItemList.Clear ();
		if (gooditemList.Count > 0) {
			for (int i = 0; i < gooditemList.Count; i++) {
				long goodItem = (long)gooditemList [i];
				m_goldShopItemList.Add (goodItem);
			}
			// Descending order, e.g. 101, 103, 102 becomes 103, 102, 101.
			m_goldShopItemList.Sort(sortCallBack);
		}

		// The goods reply must also carry ads_count, min_ads_gold and max_ads_gold; e.g. 100 and
		// 500 produce a label of the form "100 ~ 500" followed by the gold currency name.
		m_adsGoldCount = (long)dic ["ads_count"];
		m_adsGoldRewardMin = (long)dic ["min_ads_gold"];
		m_adsGoldRewardMax = (long)dic ["max_ads_gold"];
		m_adsGoldRewardLabel.text = Util.GetComma(m_adsGoldRewardMin) + " ~ " + Util.GetComma(m_adsGoldRewardMax) + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("store_currency_name_01");
	}

	void SetStoreSaleData(IDictionary dic){
		IList saleItemList = (IList)dic["sale"];
		if (saleItemList.Count > 0) {
			for (int i = 0; i < saleItemList.Count; i++) {
				IDictionary saleItemDic = (IDictionary)saleItemList [i];
				string saleType = (string)saleItemDic ["sale_type"];
				long salePoint = (long)saleItemDic ["sale_point"];
				// Only the first entry of type "g" is used; the break skips the rest. If none
				// matches, m_isCheckGoldSale stays false from CreateContents.
				if (saleType == "g") {
					m_isCheckGoldSale = true;
					m_saleGoldPoint = salePoint;
					m_eventPercentLabel.text = Util.GetComma(salePoint) + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent");
					m_eventTitleLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_02");
					m_eventInfoLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_01", 1);

					long diffTime = (long)saleItemDic ["diff_time"];
					// Twenty is subtracted from diff_time; e.g. 3620 leaves 3600, shown as 1 hour.
					// Only a positive result registers the countdown, otherwise the sale is
					// cleared.
					long saleTime = diffTime - 20;
					if (saleTime > 0) {					
						m_isCheckGoldSale = true;
						m_timerLabel.text = SetGoldEventTime (saleTime);

						SingletonMonoBehaviour<ScheduleManager>.Instance.GoldEventTimer = saleTime;
						SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckGoldEvent = true;
						// ScheduleManager calls ResetGoldStore through this delegate, which reruns
						// CreateContents.
						SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateGoldEventCallBack = new ScheduleManager.UpdateGoldEvent (ResetGoldStore);
					} else {
						SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckGoldEvent = false;
						SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateGoldEventCallBack = null;
						m_isCheckGoldSale = false;
						m_saleGoldPoint = 0;
					}
					break;
				}
			}
		} else {					
			SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckGoldEvent = false;
			SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateGoldEventCallBack = null;
			m_isCheckGoldSale = false;
			m_saleGoldPoint = 0;
		}

		if (m_isCheckGoldSale) {
			m_eventBelt01.gameObject.SetActive (true);
			m_eventBelt02.gameObject.SetActive (true);
		} else {
			m_eventBelt01.gameObject.SetActive (false);
			m_eventBelt02.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// List.Sort comparison that returns -1 when the first value is larger, giving descending
	/// order.
	/// </summary>
	int sortCallBack (long compare1, long compare2){
		if (compare1 > compare2) {
			return -1;
		} else if (compare1 < compare2) {
			return 1;
		} else {
			return 0;
		}
	}

	void SetStoreGold() {
		for (int i = 0; i < m_uiGoldShopButtonList.Count; i++) {
			// Button i reads entry i of the sorted goods, so the list needs at least as many
			// entries as there are buttons.
			long shopIndex = m_goldShopItemList [i];

			GameObject motherButton = m_uiGoldShopButtonList [i].gameObject;
			GameObject obj01 = Util.GetGameObjectInChildren (motherButton, "Normal");
			GameObject obj02 = Util.GetGameObjectInChildren (motherButton, "Event");
			UILabel itemCount = Util.GetComponentInChildren<UILabel> (motherButton, "Label(GetBuy)");
			UILabel normalBonus = Util.GetComponentInChildren<UILabel> (motherButton, "Label(GetPlus)");
			UILabel eventBonus = Util.GetComponentInChildren<UILabel> (motherButton, "Label(PlusEvent)");
			UILabel eventNormalBonus = Util.GetComponentInChildren<UILabel> (motherButton, "Label(PlusNormal)");
			UILabel priceLabel = Util.GetComponentInChildren<UILabel> (motherButton, "Label(Price)");

			itemCount.text = SingletonMonoBehaviour<PurchaseManager>.Instance.GetTitle (shopIndex);
			priceLabel.text = SingletonMonoBehaviour<PurchaseManager>.Instance.GetPrice (shopIndex);
			string normalBonusString = string.Empty;
			string saleBonusString = string.Empty;
			// Both bonus texts come from the store table row; without a row they stay empty.
			TBStore store = SingletonMonoBehaviour<TableManager>.Instance.GetStore (shopIndex);
			if (store != null) {
				if (store.Bonus > 0) {
					normalBonusString = "+ " + Util.GetComma(store.Bonus) + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("store_currency_name_01");
				}
				if (m_saleGoldPoint > 0) {
					// Floor of item count times sale percent over 100, e.g. 300 items at 10
					// percent shows "+ 30" with the gold name.
					saleBonusString = "+ " + Util.GetComma((long)Mathf.Floor (store.ItemCount * m_saleGoldPoint / 100)) + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("store_currency_name_01");
				}
			}
			if (m_isCheckGoldSale) {
				obj01.SetActive (false);
				obj02.SetActive (true);
			} else {
				obj01.SetActive (true);
				obj02.SetActive (false);
			}
			normalBonus.text = normalBonusString;
			eventBonus.text = saleBonusString;
			// The normal bonus goes into both layouts, so it shows whichever of Normal or Event is
			// active.
			eventNormalBonus.text = normalBonusString;

			// Stores the index on the button for OnBuyGoldClick to read back through
			// UIButton.current.
			m_uiGoldShopButtonList [i].gameObject.AddComponent<StoreShopData> ();
			StoreShopData componentData = m_uiGoldShopButtonList [i].gameObject.GetComponent<StoreShopData> ();
			componentData.m_storeIdx = shopIndex;
		}
	}

	/// <summary>
	/// Besides the gold event, both ad reward hooks are cleared, so a finished ad no longer reaches
	/// AdsGoldReward in this view.
	/// </summary>
	public override void DestroyContents() {
		// 골드상점 이벤트 관련
		SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckGoldEvent = false;
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateGoldEventCallBack = null;

		// 유니티 광고 관련
		SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = null;

		// 에드 콜로니 광고 관련
		SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = null;

		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
	}
	/// <summary>
	/// Unhooks the gold event before the view is removed.
	/// </summary>
	public void OnCloseGoldStoreClick() {
		SingletonMonoBehaviour<ScheduleManager> .Instance.isCheckGoldEvent = false;
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateGoldEventCallBack = null;
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController (this);
	}

	public void OnBuyGoldClick() {
		// Looks on the pressed button and its parents; if no StoreShopData is found, nothing
		// happens.
		StoreShopData componentData = UIButton.current.GetComponentInParent<StoreShopData> ();
		m_storeShopData = componentData;
		if (m_storeShopData != null) {
			m_allBlock.gameObject.SetActive (true);
			// The gold event hook is cleared before the purchase starts. GoldBuyProductCallBack
			// then reloads through CreateContents, which registers the countdown again if the sale
			// is still running.
			SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckGoldEvent = false;
			SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateGoldEventCallBack = null;
			SingletonMonoBehaviour<PurchaseManager>.Instance.BuyProduct(m_storeShopData.m_storeIdx, GoldBuyProductCallBack);
		}
	}

	/// <summary>
	/// Hides the blocker and reloads whether or not the purchase succeeded; only success shows a
	/// toast and refreshes currency.
	/// </summary>
	void GoldBuyProductCallBack(bool success) {
		m_allBlock.gameObject.SetActive (false);
		if (success) {
			string buyString = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_ui_buy_01");
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast (buyString, Global.ToastType.toast_default, 1, 0, null);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash ();
		}
		CreateContents ();
	}

	/// <summary>
	/// Dividing by 3600 and then by 24 treats the value as seconds. Above 24 hours the label shows
	/// whole days plus ingame_ui_message_06, e.g. 180000 gives 50 hours and "2". Otherwise it shows
	/// hours through event_text_03, and under one hour, zero or negative input shows "1".
	/// </summary>
	string SetGoldEventTime(long diffTime){
		long hour = 0;
		string hourString = string.Empty;
		string titleString = string.Empty;
		string dayHourString = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_06");
		if (diffTime > 0) {
			hour = diffTime / 3600;
		}

		if (hour > 24) {
			hourString = (hour / 24).ToString();
			dayHourString = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_06");
			titleString = hourString + dayHourString;
		} else {
			if (hour > 0) {
				hourString = hour.ToString ();
			} else {
				hourString = "1";
			}
			dayHourString = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_03", hourString);
			titleString = dayHourString;
		}
		return titleString;
	}

	/// <summary>
	/// Reload target for the ScheduleManager gold event and for the delay after an ad reward.
	/// </summary>
	void ResetGoldStore(){
		CreateContents();
	}

	/// <summary>
	/// Redraws each frame only while both this view and ScheduleManager mark the gold sale active.
	/// </summary>
	void Update(){
		if (m_isCheckGoldSale && SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckGoldEvent) {
			m_timerLabel.text = SetGoldEventTime (SingletonMonoBehaviour<ScheduleManager>.Instance.GoldEventTimer);
		}
	}

	/// <summary>
	/// The blocker stays up until no ad can be shown, the ad ends unfinished, or the store reloads
	/// after the reward reply.
	/// </summary>
	public void OnShowAdsGoldClick() {
		m_allBlock.gameObject.SetActive(true);
		bool isAdsCount = CheckAdsGoldCount ();
		if (isAdsCount) {
			// Both managers point at AdsGoldReward, so whichever network plays the ad reports to
			// the same handler.
			SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = new UnityAdsManager.UpdateRewardUnityAds(AdsGoldReward);
			SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = new AdColonyAdsManager.UpdateRewardAdColonyAds(AdsGoldReward);

			// Prefers the network not used last time. The final branch is reached only when both
			// flags are true, which the show methods never set.
			if(!m_isUnityAdsShowCheck) {
				ShowCheckUnityAds();
			} else if(!m_isAdColonyShowCheck) {
				ShowCheckAdColony();
			} else{
				ShowCheckUnityAds();
			}
		} else {
			ShowAdsLimitMessage();
			m_allBlock.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Tries Unity Ads, then AdColony, and sets the flags to the one that plays. If neither is
	/// ready, it shows a message, hides the blocker and drops both reward hooks.
	/// </summary>
	void ShowCheckUnityAds() {
		bool isUnityReady = SingletonMonoBehaviour<UnityAdsManager>.Instance.UnityAdsIsReady();
		if (isUnityReady) {
			m_isUnityAdsShowCheck = true;
			m_isAdColonyShowCheck = false;
			SingletonMonoBehaviour<UnityAdsManager>.Instance.ShowUnityAds();
		} else {
			bool isAdColonyReady = SingletonMonoBehaviour<AdColonyAdsManager>.Instance.AdColonyIsV4VCAvailable();
			if (isAdColonyReady) {
				m_isUnityAdsShowCheck = false;
				m_isAdColonyShowCheck = true;
				SingletonMonoBehaviour<AdColonyAdsManager>.Instance.ShowAdColonyAds();
			} else {
				ShowAdsInventoryMessage();
				m_allBlock.gameObject.SetActive(false);
				SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = null;
				SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = null;
			}
		}
	}

	/// <summary>
	/// Mirror of ShowCheckUnityAds that tries AdColony first, then Unity Ads, with the same
	/// handling when neither is ready.
	/// </summary>
	void ShowCheckAdColony() {
		bool isAdColonyReady = SingletonMonoBehaviour<AdColonyAdsManager>.Instance.AdColonyIsV4VCAvailable();
		if (isAdColonyReady) {
			m_isUnityAdsShowCheck = false;
			m_isAdColonyShowCheck = true;
			SingletonMonoBehaviour<AdColonyAdsManager>.Instance.ShowAdColonyAds();
		} else {
			bool isUnityReady = SingletonMonoBehaviour<UnityAdsManager>.Instance.UnityAdsIsReady();
			if (isUnityReady) {
				m_isUnityAdsShowCheck = true;
				m_isAdColonyShowCheck = false;
				SingletonMonoBehaviour<UnityAdsManager>.Instance.ShowUnityAds();
			} else {
				ShowAdsInventoryMessage();
				m_allBlock.gameObject.SetActive(false);
				SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = null;
				SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = null;
			}
		}
	}

	/// <summary>
	/// Allows an ad while the count is below the table limit, e.g. count 4 with limit 5 allows one,
	/// 5 with 5 does not.
	/// </summary>
	bool CheckAdsGoldCount() {
		long count =  SingletonMonoBehaviour<TableManager> .Instance.GetGlobal("advertising_bonus_g_limit");
		bool isReturn = false;
		if (m_adsGoldCount < count) {
			isReturn = true;
		} else {
			isReturn = false;
		}
		return isReturn;
	}

	/// <summary>
	/// Message box with an empty OK handler, shown when no ad network has an ad ready.
	/// </summary>
	void ShowAdsInventoryMessage() {
		string title = SingletonMonoBehaviour<TableManager> .Instance.GetString ("advertising_bonus_02");
		string content = SingletonMonoBehaviour<TableManager> .Instance.GetString ("advertising_bonus_03");
		UIMessageBoxController.DelegateOk yesOk = delegate {
		};
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, content, yesOk, null, Global.MessageBoxType.message_default);
	}

	/// <summary>
	/// Message box with an empty OK handler, shown when the ad count has reached the limit.
	/// </summary>
	void ShowAdsLimitMessage() {
		string title = SingletonMonoBehaviour<TableManager> .Instance.GetString ("advertising_bonus_02");
		string content = SingletonMonoBehaviour<TableManager> .Instance.GetString ("advertising_bonus_05");
		UIMessageBoxController.DelegateOk yesOk = delegate {
		};
		SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, content, yesOk, null, Global.MessageBoxType.message_default);
	}

	/// <summary>
	/// Called by either ad manager. A finished ad requests the gold reward from the server.
	/// Otherwise only the blocker is hidden and both hooks stay registered.
	/// </summary>
	void AdsGoldReward(bool isFinished) {
		if (isFinished) {
			long uidx = SingletonMonoBehaviour<AppController> .Instance.UIdx;
			string admitCode = SingletonMonoBehaviour<AppController> .Instance.AdmitCode;
			Brateto.Network.Packet.AdsGoldReward (uidx, admitCode, AdsGoldRewardCallBack);
		} else {
			m_allBlock.gameObject.SetActive (false);
		}
	}

	void AdsGoldRewardCallBack(IDictionary json) {
		// Hooks are cleared first, so AdsGoldReward stays unregistered until the next ad click
		// sets it again.
		SingletonMonoBehaviour<UnityAdsManager>.Instance.UpdateRewardUnityAdsCallBack = null;
		SingletonMonoBehaviour<AdColonyAdsManager>.Instance.UpdateRewardAdColonyAdsCallBack = null;

		long resultCode = (long)json["code"];
		if (resultCode == 1000) {
			// RecvCommonCurrency takes the new currency values from the reply before the currency
			// display is refreshed.
			SingletonMonoBehaviour<AppController>.Instance.RecvCommonCurrency (json);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash ();
			long rewordCount = (long)json ["reward_count"];

			string goldName = SingletonMonoBehaviour<TableManager> .Instance.GetString ("name_item_currency_gold");
			// The toast text is built from bomulbox_ui_text_05 with the gold name and the
			// comma-formatted reward_count.
			string successString = SingletonMonoBehaviour<TableManager>.Instance.GetString("bomulbox_ui_text_05", goldName, Util.GetComma(rewordCount));
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast (successString, Global.ToastType.toast_default, 1, 0, null);

			// Any exception from analytics is caught and ignored, so the reload below still runs;
			// the network name comes from the show flags.
			try {
				if(m_isUnityAdsShowCheck) {
					SingletonMonoBehaviour<AnalyticsManager>.Instance.ShowAds("unity", "gold", rewordCount);
				} else if(m_isAdColonyShowCheck){
					SingletonMonoBehaviour<AnalyticsManager>.Instance.ShowAds("adcolony", "gold", rewordCount);
				}
			} catch (Exception) {

			}
		} else {
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
		// Runs after both success and failure; the reload also hides the blocker through
		// CreateContents.
		StartCoroutine(coWaitResetAds());
	}

	/// <summary>
	/// Waits waitTime seconds (1.5 by default), then reloads through ResetGoldStore.
	/// </summary>
	IEnumerator coWaitResetAds(float waitTime = 1.5f) {
		yield return new WaitForSeconds (waitTime);
		ResetGoldStore ();
	}
}
