/*
 * Configures a reusable dialog. SetMessageBox picks button captions from the box type, then
 * chooses a one- or two-button layout from which callbacks are non-null, and finally shows the
 * body panel for the type. Click handlers invoke their callback, mark it delivered and ask
 * ViewControllerManager to remove the view. DestroyContents fires a fallback callback when no
 * click delivered one, so a box closed another way still notifies its caller.
 */
using UnityEngine;

public class UIMessageBoxController : ViewController
{
	public delegate void DelegateOk();
	public delegate void DelegateCancel();

	/// <summary>
	/// Either may be null; which ones are set decides both the layout and the fallback in
	/// DestroyContents.
	/// </summary>
	private DelegateOk		m_delegateOk;
	private DelegateCancel	m_delegateCancel;

	[SerializeField] private Global.MessageBoxType	m_messageBoxType;
	
	public UILabel			m_uiTitle;

	// YES Button
	public GameObject		m_uiYES;
	public UIButton			m_uiOkButton;
	public UIButton			m_uiCancelButton;	
	public UILabel			m_uiOkCenter;
	public UILabel			m_uiCancelCenter;

	// YESNO Button
	public GameObject		m_uiYESNO;
	public UIButton			m_uiOkBlueButton;
	public UIButton			m_uiOkGreenButton;
	public UILabel			m_uiOkBlue;
	public UILabel			m_uiOkGreen;
	public UILabel			m_uiCancel;

	/// <summary>
	/// Exactly one of these two is active, chosen by SetModel from the app language.
	/// </summary>
	public GameObject		m_koreaModel;
	public GameObject		m_globalModel;

	// ----------------------------------
	// Message
	// ----------------------------------
	// Default
	[SerializeField] private GameObject		m_messageDefault;
	public UILabel			m_uimessageDefault;

	// Gold
	[SerializeField] private GameObject		m_messageGold;
	public UILabel			m_uimessageGold;
	public UILabel			m_uiGoldCount;

	// Cash
	[SerializeField] private GameObject		m_messageCash;
	public UILabel			m_uimessageCash;
	public UILabel			m_uiCashCount;

	// AdsHook
	[SerializeField] private GameObject		m_messageAdsHook;
	public UILabel			m_uimessageAdsHook;
	public UILabel			m_uiHookShowAds;

	// AdsGold
	[SerializeField] private GameObject		m_messageAdsGold;
	public UILabel			m_uimessageAdsGold;
	public UILabel			m_uiGoldShowAds;

	/// <summary>
	/// Set by each click handler that invokes a callback. If DestroyContents runs afterwards, it
	/// sees true and does not call a second time.
	/// </summary>
	private bool			m_sendDelegate = false;

	/// <summary>
	/// Fallback rule: with both callbacks, cancel is sent; with only ok, ok is sent; with only
	/// cancel, or none, nothing is invoked.
	/// </summary>
	public override void DestroyContents()
	{
		if (m_sendDelegate == false)
		{
			if (m_delegateOk != null && m_delegateCancel != null)
			{
				m_delegateCancel();
				m_sendDelegate = true;
			}
			else if (m_delegateOk != null)
			{
				m_delegateOk();
				m_sendDelegate = true;
			}
		}
	}

	// text					: 내용	
	// delOk				: 확인
	// delCancel			: 취소
	// messageBoxType		: MessageBox type
	// value				: Message Text value
	public void SetMessageBox(string title, string text, DelegateOk delOk, DelegateCancel delCancel, Global.MessageBoxType messageBoxType, long value)
	{
		// Hides every body panel first, so a reused box shows only the panel chosen at the end.
		SetDefault();

		m_messageBoxType = messageBoxType;

		m_uiTitle.text = title;
		m_delegateOk = delOk;
		m_delegateCancel = delCancel;

		string strOk = string.Empty;
		string strCancel = string.Empty;

		// message_error
		if (m_messageBoxType == Global.MessageBoxType.message_error)
		{
			// The error box keeps the ok caption but takes its cancel caption from a different
			// table key.
			strOk = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
			strCancel = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_text_01");
		}
		else if (m_messageBoxType == Global.MessageBoxType.message_fail_enchant)
		{
			// Both failure types swap the blue ok button for the green one.
			m_uiOkBlueButton.gameObject.SetActive(false);
			m_uiOkGreenButton.gameObject.SetActive(true);

			strOk = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_strength_common_button_01");
			strCancel = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_04");
		}

		// message_fail_evolution
		else if (m_messageBoxType == Global.MessageBoxType.message_fail_evolution)
		{
			m_uiOkBlueButton.gameObject.SetActive(false);
			m_uiOkGreenButton.gameObject.SetActive(true);

			strOk = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_item_common_button_03");
			strCancel = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_04");
		}
		else
		{
			strOk = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
			strCancel = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_04");
		}

		// Two buttons appear only when both callbacks exist. Both ok labels get the caption, so
		// whichever ok button is active has text.
		if (m_delegateOk != null && m_delegateCancel != null)
		{
			m_uiOkBlue.text = strOk;
			m_uiOkGreen.text = strOk;
			m_uiCancel.text = strCancel;

			m_uiYES.SetActive(false);
			m_uiYESNO.SetActive(true);
		}
		else
		{
			m_uiYES.SetActive(true);
			m_uiYESNO.SetActive(false);

			// Without an ok callback, the single visible button is the cancel button, yet it
			// carries the ok caption. strCancel is unused in the one-button layout.
			if (m_delegateOk == null)
			{
				m_uiCancelCenter.text = strOk;
				m_uiOkButton.gameObject.SetActive(false);
				m_uiCancelButton.gameObject.SetActive(true);
			}
			else
			{
				m_uiOkCenter.text = strOk;
				m_uiOkButton.gameObject.SetActive(true);
				m_uiCancelButton.gameObject.SetActive(false);
			}
		}

		// Body setup runs last because it relies on m_messageBoxType, stored above.
		SetTypeMessageBox(text, value);
	}

	// Ok
	public void OnOkClick()
	{
		// With a null ok callback the click only closes the box and leaves m_sendDelegate false.
		if (m_delegateOk != null)
		{
			m_delegateOk();
			m_sendDelegate = true;
		}

		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}

	// Cancel
	public void OnCancelClick()
	{
		if (m_delegateCancel != null)
		{
			m_delegateCancel();
			m_sendDelegate = true;
		}

		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}

	// Show ads
	public void OnShowAdsClick()
	{
		// Ad boxes reuse the ok callback, so watching an ad is reported as an ok.
		if (m_delegateOk != null)
		{
			m_delegateOk();
			m_sendDelegate = true;
		}

		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}

	private void SetDefault()
	{
		// message
		m_messageDefault.SetActive(false);
		m_messageGold.SetActive(false);
		m_messageCash.SetActive(false);
		m_messageAdsHook.SetActive(false);
		m_messageAdsGold.SetActive(false);

		SetModel();
	}

	private void SetModel()
	{
		// The language enum name is lowercased and compared with the name of SupportLanguage.kr.
		// Any other language shows the global model.
		string langauge = AppSettings.Instance.Language.ToString().ToLower();

		if (langauge == SupportLanguage.kr.ToString())
		{
			m_koreaModel.SetActive(true);
			m_globalModel.SetActive(false);
		}
		else
		{
			m_koreaModel.SetActive(false);
			m_globalModel.SetActive(true);
		}
	}

	// Message Box
	private void SetTypeMessageBox(string message, long value)
	{
		// message_default
		if (m_messageBoxType == Global.MessageBoxType.message_default ||
			m_messageBoxType == Global.MessageBoxType.message_error ||
			m_messageBoxType == Global.MessageBoxType.message_fail_enchant ||
			m_messageBoxType == Global.MessageBoxType.message_fail_evolution)
		{
			// The plain, error and both failure types share the text-only panel and ignore value.
			m_messageDefault.SetActive(true);
			m_uimessageDefault.text = message;
		}

		// message_gold
		else if (m_messageBoxType == Global.MessageBoxType.message_gold)
		{
			m_messageGold.SetActive(true);
			m_uimessageGold.text = message;
			// Only the gold and cash panels display value, formatted by Util.GetComma. Types not
			// listed here leave every body panel hidden.
			m_uiGoldCount.text = Util.GetComma(value);
		}

		// message_cash
		else if (m_messageBoxType == Global.MessageBoxType.message_cash)
		{
			m_messageCash.SetActive(true);
			m_uimessageCash.text = message;
			m_uiCashCount.text = Util.GetComma(value);
		}

		// message_ads_hook
		else if (m_messageBoxType == Global.MessageBoxType.message_ads_hook)
		{
			m_messageAdsHook.SetActive(true);
			m_uimessageAdsHook.text = message;
			// Ad panels show a fixed table string instead of value.
			m_uiHookShowAds.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("advertising_bonus_02");
		}

		// message_ads_gold
		else if (m_messageBoxType == Global.MessageBoxType.message_ads_gold)
		{
			m_messageAdsGold.SetActive(true);
			m_uimessageAdsGold.text = message;
			m_uiGoldShowAds.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("advertising_bonus_02");
		}
	}
}
