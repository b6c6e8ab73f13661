/*
 * Runs the cash store screen. CreateContents asks the server for the cash goods. Its callback
 * stores and sorts them, then asks for the current sales. The sale callback fills each shop button
 * with title, price and bonus text. A cash sale (an entry of type "c") turns on the event belts,
 * keeps its percentage and registers a countdown with ScheduleManager, whose
 * UpdateCashEventCallBack reloads the store through ResetCashStore. Update redraws the timer from
 * ScheduleManager's CashEventTimer every frame. Purchases go through PurchaseManager behind a
 * full-screen blocker, and the purchase callback always reloads the store.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UICurrencyCashController : ViewController {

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
	/// Full-screen blocker shown while a purchase runs; CreateContents and the purchase callback
	/// hide it.
	/// </summary>
	public UISprite m_allBlock;

	/// <summary>
	/// True only while a cash sale with time left is active; it picks the Event layout of each
	/// button and gates the timer redraw in Update.
	/// </summary>
	private bool m_isCheckCashSale = false;
	/// <summary>
	/// Sale percentage from the server, zero when there is no sale; used to compute the extra
	/// amount shown per item.
	/// </summary>
	private long m_saleCashPoint = 0;

	/// <summary>
	/// Store indexes from the goods reply, sorted largest first; entry i backs button i.
	/// </summary>
	private List<long> m_cashShopItemList = new List<long>();
	public List<UIButton> m_uiCashShopButtonList = new List<UIButton>();

	/// <summary>
	/// When false, the next CreateContents skips the server requests once and sets the flag back to
	/// true.
	/// </summary>
	public bool m_isCheckCreateContents = true;

	void Start() {
		m_title.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_cash") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_menu_main_stroe");
		m_close.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_profile_03");
	}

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

	/// <summary>
	/// Sale state and the ScheduleManager cash hooks are reset first, so the previous countdown is
	/// unregistered while new data loads, even when the requests are skipped below.
	/// </summary>
	public override void CreateContents() {
		m_allBlock.gameObject.SetActive(false);
		m_isCheckCashSale = false;
		SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckCashEvent = false;
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateCashEventCallBack = null;

		if (Intent != null) {
			if (Intent.ContainsKey("detail_data")) {
				Intent = null;
			}
		}
		if (m_isCheckCreateContents == false) {
			m_isCheckCreateContents = true;
			return;
		}

		long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
		string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
		// Starts the request chain StoreCash then StoreSale; the buttons are filled only after
		// both replies succeed.
		Brateto.Network.Packet.StoreCash(uidx, admitCode, StoreCashCallBack);
	}

	void StoreCashCallBack(IDictionary json) {
		// Code 1000 counts as success; any other code goes to the default error handler and the
		// sale request is never sent.
		long resultCode = (long)json["code"];
		if (resultCode == 1000) {
			SetStoreCashData (json);
			long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
			string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
			Brateto.Network.Packet.StoreSale (uidx, admitCode, StoreSaleCallBack);
		} else {
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	void StoreSaleCallBack(IDictionary json) {
		long resultCode = (long)json["code"];
		if (resultCode == 1000) {
			SetStoreSaleData (json);
			SetStoreCash();
		} else {
			// A failed sale reply clears the sale but does not fill the buttons, so they keep
			// their previous text.
			m_isCheckCashSale = false;
			m_saleCashPoint =0;
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	void SetStoreCashData(IDictionary dic) {
		IList gooditemList = (IList)dic["goods"];
		// Cleared even when the reply has no goods, in which case the list stays empty.
		m_cashShopItemList.Clear ();
		if (gooditemList.Count > 0) {
			for (int i = 0; i < gooditemList.Count; i++) {
				long goodItem = (long)gooditemList [i];
				m_cashShopItemList.Add (goodItem);
			}
			// Descending order, e.g. 101, 103, 102 becomes 103, 102, 101.
			m_cashShopItemList.Sort(sortCallBack);
		}
	}

	void SetStoreSaleData(IDictionary dic){
		IList saleItemList = (IList)dic["sale"];
		if (saleItemList.Count > 0) {
			for (int i = 0; i < saleItemList.Count; i++) {
				IDictionary saleItemDic = (IDictionary)saleItemList [i];
				string saleType = (string)saleItemDic ["sale_type"];
				long salePoint = (long)saleItemDic ["sale_point"];
				// Only the first entry of type "c" is used; the break skips later entries. If none
				// matches, m_isCheckCashSale stays false as CreateContents left it.
				if (saleType == "c") {
					m_isCheckCashSale = true;
					m_saleCashPoint = salePoint;
					m_eventPercentLabel.text = Util.GetComma(salePoint) + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent");
					m_eventTitleLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_02");
					m_eventInfoLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_01", 1);

					long diffTime = (long)saleItemDic ["diff_time"];
					// Twenty is subtracted from diff_time; e.g. 7220 leaves 7200, shown as 2
					// hours. Only a positive result starts the countdown, otherwise the sale is
					// cleared.
					long saleTime = diffTime - 20;
					if (saleTime > 0) {					
						m_isCheckCashSale = true;
						m_timerLabel.text = SetCashEventTime (saleTime);

						SingletonMonoBehaviour<ScheduleManager>.Instance.CashEventTimer = saleTime;
						SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckCashEvent = true;
						// ScheduleManager calls ResetCashStore through this delegate, which reruns
						// CreateContents.
						SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateCashEventCallBack = new ScheduleManager.UpdateCashEvent (ResetCashStore);
					} else {
						SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckCashEvent = false;
						SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateCashEventCallBack = null;
						m_isCheckCashSale = false;
						m_saleCashPoint = 0;
					}
					break;
				}
			}
		} else {
			SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckCashEvent = false;
			SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateCashEventCallBack = null;
			m_isCheckCashSale = false;
			m_saleCashPoint = 0;
		}

		if (m_isCheckCashSale) {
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

	void SetStoreCash() {
		for (int i = 0; i < m_uiCashShopButtonList.Count; i++) {
			// Button i reads entry i of the sorted goods, so the list needs at least as many
			// entries as there are buttons.
			long shopIndex = m_cashShopItemList [i];

			GameObject motherButton = m_uiCashShopButtonList [i].gameObject;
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
					normalBonusString = "+ " + Util.GetComma(store.Bonus) + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("store_currency_name_02");
				}
				if (m_saleCashPoint > 0) {
					// Floor of item count times sale percent over 100, e.g. 500 items at 20
					// percent shows "+ 100" with the currency name.
					saleBonusString = "+ " + Util.GetComma((long)Mathf.Floor (store.ItemCount * m_saleCashPoint / 100)) + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString ("store_currency_name_02");
				}
			}
			if (m_isCheckCashSale) {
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

			// The store index rides on the button so OnBuyCashClick can read it back from
			// UIButton.current.
			m_uiCashShopButtonList [i].gameObject.AddComponent<StoreShopData> ();
			StoreShopData componentData = m_uiCashShopButtonList [i].gameObject.GetComponent<StoreShopData> ();
			componentData.m_storeIdx = shopIndex;
		}
	}

	public override void DestroyContents() {
		// 캐쉬상점 이벤트 관련
		SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckCashEvent = false;
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateCashEventCallBack = null;

		SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
	}
	/// <summary>
	/// Unhooks the cash event before the view is removed.
	/// </summary>
	public void OnCloseCashStoreClick() {
		SingletonMonoBehaviour<ScheduleManager> .Instance.isCheckCashEvent = false;
		SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateCashEventCallBack = null;
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController (this);
	}

	public void OnBuyCashClick() {
		// Looks on the pressed button and its parents; if no StoreShopData is found, nothing
		// happens.
		StoreShopData componentData = UIButton.current.GetComponentInParent<StoreShopData> ();
		m_storeShopData = componentData;
		if (m_storeShopData != null) {
			m_allBlock.gameObject.SetActive (true);
			SingletonMonoBehaviour<PurchaseManager>.Instance.BuyProduct(m_storeShopData.m_storeIdx, CashBuyProductCallBack);
		}
	}

	/// <summary>
	/// Hides the blocker and reloads the store whether or not the purchase succeeded; only success
	/// shows a toast and refreshes the currency display.
	/// </summary>
	void CashBuyProductCallBack(bool success) {
		m_allBlock.gameObject.SetActive (false);
		if (success) {
			string buyString = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_ui_buy_01");
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast (buyString, Global.ToastType.toast_default, 1, 0, null);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash ();
		}
		CreateContents ();
	}

	/// <summary>
	/// Dividing by 3600 and then by 24 treats the value as seconds. Above 24 hours the label is
	/// whole days plus ingame_ui_message_06, e.g. 90000 gives 25 hours and shows "1". Otherwise it
	/// shows hours through event_text_03, and zero or negative input shows "1".
	/// </summary>
	string SetCashEventTime(long diffTime){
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
			if(hour > 0) {
				hourString = hour.ToString ();
			} else {
				hourString = "1";
			}
			dayHourString = SingletonMonoBehaviour<TableManager>.Instance.GetString("event_text_03", hourString);
			titleString = dayHourString;
		}
		return titleString;
	}

	void ResetCashStore(){
		CreateContents();
	}

	/// <summary>
	/// Redraws each frame only while both this view and ScheduleManager mark the cash sale active.
	/// </summary>
	void Update(){
		if (m_isCheckCashSale && SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckCashEvent) {
			m_timerLabel.text = SetCashEventTime (SingletonMonoBehaviour<ScheduleManager>.Instance.CashEventTimer);
		}
	}
}
