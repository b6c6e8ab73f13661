/*
 * Shows the repair cost of one rod or reel and performs the repair. CreateContents takes a
 * UIMyBagDetailData from the intent, and SetRepairPopup fills icon, name, durability and price;
 * m_count is treated as the current durability, and the price is the enchant row's RepairPrice
 * times the missing durability. OnItemReRepairClick recomputes that price, stops with a gold-store
 * prompt when gold is short, and otherwise sends ToolRepair. ToolRepairCallBack writes the
 * server's item_count back into the detail data and closes the popup. DestroyContents hands that
 * same detail data back with check_return set to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 수리 팝업 켄트롤러.
/// </summary>
public class UIMyBagRepairPopupController : ViewController
{
	/// <summary>
	/// The m_b detail data.
	/// </summary>
	[SerializeField]
	private UIMyBagDetailData m_bagDetailData;

	/// <summary>
	/// The m_ui title.
	/// </summary>
	public UILabel m_uiTitle;

	/// <summary>
	/// The m_ui item icon.
	/// </summary>
	public UITexture m_uiItemIcon;

	/// <summary>
	/// The m_ui count.
	/// </summary>
	public UILabel m_uiCount;

	/// <summary>
	/// The m_ui name.
	/// </summary>
	public UILabel m_uiName;

	/// <summary>
	/// The m_ui value.
	/// </summary>
	public UILabel m_uiValue;

	/// <summary>
	/// The m_ui close.
	/// </summary>
	public UILabel m_uiClose;

	/// <summary>
	/// The m_ui repair.
	/// </summary>
	public UILabel m_uiRepair;

	/// <summary>
	/// The m_is check intent return.
	/// </summary>
	private bool m_isCheckIntentReturn = false;

	/// <summary>
	/// 부족 했을때 팝업뜸.
	/// </summary>
	public bool m_isCheckCreateContents = true;

	void Start()
	{
		m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");
		m_uiClose.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_profile_03");
		m_uiRepair.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_01");
	}

	/// <summary>
	/// Creates the contents.
	/// </summary>
	public override void CreateContents() 
	{
		if (Intent != null && Intent.ContainsKey("detail_data")) {
			m_bagDetailData = (UIMyBagDetailData)Intent["detail_data"];
			// Cleared after reading so later CreateContents calls reuse the stored
			// m_bagDetailData.
			Intent = null;
		}

		SetRepairPopup();
	}

	/// <summary>
	/// Destroies the contents.
	/// </summary>
	public override void DestroyContents() 
	{
		// Always true on teardown, whether or not a repair happened; repair_data is the same
		// object ToolRepairCallBack may have updated, so the opener can read the new m_count.
		m_isCheckIntentReturn = true;
		Dictionary <string, object> dic = new Dictionary<string, object>();
		dic.Add("check_return", m_isCheckIntentReturn);
		dic.Add("repair_data", m_bagDetailData);
		IntentReturn = dic;
	}

	/// <summary>
	/// Raises the repair close click event.
	/// </summary>
	public void OnRepairCloseClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}

	/// <summary>
	/// Raises the item re repair click event.
	/// </summary>
	public void OnItemReRepairClick()
	{
		// Without detail data there is nothing to price or send, so the click is ignored.
		if (m_bagDetailData == null) {
			return;
		}

		// userItemIdx identifies the owned item in the request; targetIdx selects the enchant
		// table row used for pricing.
		long userItemIdx = m_bagDetailData.m_userItemIdx;
		long targetIdx = m_bagDetailData.m_idx;
		long bagCount = m_bagDetailData.m_count;
		string itemType = m_bagDetailData.m_type;
		Global.MessageBoxType messageType = Global.MessageBoxType.message_gold;
		long durability = 0;
		string content = string.Empty;
		long value = 0;
		
		// Types other than rod and reel leave value at 0, so the gold check below cannot stop the
		// request.
		if (itemType == Global.ItemType.rod.ToString()) {
			TBRodEnchant tBRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(targetIdx);
			
			if (tBRodEnchant != null) {
				durability = tBRodEnchant.Durability;
				// Same formula as SetRepairPopup: RepairPrice 10, Durability 100 and count 70 give
				// 10 × 30 = 300 gold.
				value = tBRodEnchant.RepairPrice * (durability - bagCount);
			}
		} else if (itemType == Global.ItemType.reel.ToString()) {
			TBReelEnchant tBReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(targetIdx);
			
			if (tBReelEnchant != null) {
				durability = tBReelEnchant.Durability;
				value = tBReelEnchant.RepairPrice * (durability - bagCount);
			}
		}
		
		// Checked locally before any network call: when gold is short, a message box offers the
		// gold store (OK opens Panel(UIGoldStore), cancel does nothing) and the method returns
		// without sending a request.
		if (SingletonMonoBehaviour<AppController>.Instance.Gold < value) {
			string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
			string nameCode = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
			content = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", nameCode) + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");
			
			UIMessageBoxController.DelegateOk okAction = delegate() {
				SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIGoldStore)", null, null);
				SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
			};
			UIMessageBoxController.DelegateCancel cancelAction = delegate() { 
			};
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, content, okAction, cancelAction, Global.MessageBoxType.message_ads_gold, 0);	
			return;
		}
		
		Brateto.Network.Packet.ToolRepair(
			SingletonMonoBehaviour<AppController>.Instance.UIdx,
			SingletonMonoBehaviour<AppController>.Instance.AdmitCode,
			userItemIdx,
			itemType,
			ToolRepairCallBack);
	}

	/// <summary>
	/// Tools the repair call back.
	/// </summary>
	private void ToolRepairCallBack(IDictionary json)
	{
		// 1000 is success; any other code goes to the default error handler and the popup stays
		// open.
		long code = (long)json["code"];
		if (code == 1000) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_buy_or_repair_ok");
			SingletonMonoBehaviour<AppController>.Instance.RecvToolRepair(json);
			SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
			// The server's item_count replaces m_count so the data returned by DestroyContents
			// carries the repaired durability.
			m_bagDetailData.m_count = (long)json["item_count"];

			string msg = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_item_repair_01");
			SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(msg, Global.ToastType.toast_default, 1f, 0.0f, null);
			// The popup closes itself only on success, after the toast is shown.
			OnRepairCloseClick();
		} else {
			SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
		}
	}

	/// <summary>
	/// Sets the repair popup.
	/// </summary>
	private void SetRepairPopup()
	{
		// With no detail data the labels keep whatever text the prefab had.
		if (m_bagDetailData == null) {
			return;
		}

		long userItemIdx = m_bagDetailData.m_userItemIdx;
		long targetIdx = m_bagDetailData.m_idx;
		long bagCount = m_bagDetailData.m_count;
		string itemType = m_bagDetailData.m_type;
		string itemCount = string.Empty;
		string inItemName = string.Empty;
		string itemValue = string.Empty;
		
		if (itemType == Global.ItemType.rod.ToString()) {
			TBRodEnchant tBRodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(targetIdx);
			
			if (tBRodEnchant != null) {
				// The icon is loaded with targetIdx, the enchant index, while the name comes from
				// the base rod row found through RodIdx; if that row is missing, name and icon
				// stay unset but count and price still show.
				TBRod tBRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(tBRodEnchant.RodIdx);
				
				if (tBRod != null) {
					// Level and name are joined without a space: level 3 gives "+3" followed
					// directly by the localized name.
					inItemName = "+" + tBRodEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tBRod.NameCode);
					Texture2D IconTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.rod.ToString(), targetIdx);
					m_uiItemIcon.mainTexture = IconTexture;
				}
				
				// Shown as current over maximum, for example 70 / 100.
				itemCount = bagCount.ToString() + " / " + tBRodEnchant.Durability.ToString();
				long repairValue = tBRodEnchant.RepairPrice * (tBRodEnchant.Durability - bagCount);
				// GetComma formats the price for display only; the number itself is not kept.
				itemValue = Util.GetComma(repairValue);
			}
		} else if (itemType == Global.ItemType.reel.ToString()) {
			// The reel branch mirrors the rod branch using the reel tables and ReelIdx.
			TBReelEnchant tBReelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(targetIdx);
			
			if (tBReelEnchant != null) {
				TBReel tBReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(tBReelEnchant.ReelIdx);
				
				if (tBReel != null) {
					inItemName = "+" + tBReelEnchant.Level.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString(tBReel.NameCode);
					Texture2D IconTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.reel.ToString(), targetIdx);
					m_uiItemIcon.mainTexture = IconTexture;
				}
				
				itemCount = bagCount.ToString() + " / " + tBReelEnchant.Durability.ToString();
				long repairValue = tBReelEnchant.RepairPrice * (tBReelEnchant.Durability - bagCount);
				itemValue = Util.GetComma(repairValue);
			}
		}
		
		// Assigned unconditionally, so an unknown item type or a missing enchant row blanks the
		// name, count and price labels.
		m_uiName.text = inItemName;
		m_uiCount.text = itemCount;
		m_uiValue.text = itemValue;
	}
}
