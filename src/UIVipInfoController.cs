/*
 * Shows the player's VIP level and experience gauge, plus a pageable description of the benefits
 * of each VIP level. Start fills the header from AppController and reads the page count from the
 * table. CreateContents then draws level 0, and the prev and next handlers step m_showPageCount
 * and redraw through SetVipInfo. Each page is one string of numbered entries separated by blank
 * lines, built from the level's vip row and, above level 0, its sale row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIVipInfoController : ViewController 
{
	public UILabel m_uiTitle;				//초기 VIP 단계(현재 단계)
	public UIButton m_uiLeftButton;			//왼쪽 버튼
	public UIButton m_uiRightButton;		//오른쪽 버튼
	public UILabel m_uiVipInfo;
	public UILabel m_uiVipLevel;
	public UISprite m_uiVipGauage;			//VIP경험치 게이지
	public UILabel m_uiVipGauagePercent;	//VIP경험치 퍼센트
	public UILabel m_uiClose;				//닫기 버튼
	public GameObject m_koreaModel;

	/// <summary>
	/// Highest page the next button can reach, taken from GetVipCnt. Each page number is passed to
	/// SetVipInfo as the VIP level.
	/// </summary>
	int m_maxPage;
	/// <summary>
	/// Level currently displayed. SetVipInfo overwrites it with its argument, and the click
	/// handlers clamp it before redrawing.
	/// </summary>
	int m_showPageCount;
	/// <summary>
	/// Nothing in this class sets it true, so DestroyContents always returns false under
	/// "check_return".
	/// </summary>
	bool m_isCheckIntentReturn = false;
	bool m_isCheckCreateContents = true;
	
	void Start()
	{
		m_uiClose.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");
		m_uiVipLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + SingletonMonoBehaviour<AppController>.Instance.VipLevel.ToString();
		// Ratio of current to maximum experience. For example, 250 of 1000 gives 0.25, shown as
		// "25.0" plus the percent string because of the "f1" format.
		m_uiVipGauage.fillAmount = (float)SingletonMonoBehaviour<AppController>.Instance.VipExp / (float)SingletonMonoBehaviour<AppController>.Instance.VipMaxExp;
		m_uiVipGauagePercent.text = ((m_uiVipGauage.fillAmount * 100f).ToString("f1")) + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent");
		m_maxPage = SingletonMonoBehaviour<TableManager>.Instance.GetVipCnt();
		SetModel();
	}

	void SetModel()
	{
		// Lower-cased so it can equal the enum name of SupportLanguage.kr. Only that language
		// shows m_koreaModel.
		string language = AppSettings.Instance.Language.ToString().ToLower();

		if (language == SupportLanguage.kr.ToString())
		{
			m_koreaModel.SetActive(true);
		}
		else
		{
			m_koreaModel.SetActive(false);
		}
	}
	
	public override void CreateContents()
	{
		if(m_isCheckCreateContents == false)
		{
			m_isCheckCreateContents = true;
			return;
		}
		
		// Opens on level 0 regardless of the player's own level, which Start shows separately in
		// m_uiVipLevel.
		SetVipInfo();
	}
	
	public override void DestroyContents()
	{
		Dictionary<string,object> intent = new Dictionary<string, object>();
		intent.Add("check_return" , m_isCheckIntentReturn);
		IntentReturn = intent;
	}
	
	void SetVipInfo(long vipLevel = 0)
	{
		m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + vipLevel.ToString();

		// Keeps the page counter in step with the level being drawn, so the arrows continue from
		// here.
		m_showPageCount = (int)vipLevel;
		
		// The left arrow is hidden on level 0 and the right arrow on level 10; every other level
		// shows both.
		if(m_showPageCount == 0)
		{
			m_uiLeftButton.gameObject.SetActive(false);
			m_uiRightButton.gameObject.SetActive(true);
		}
		else if(m_showPageCount == 10)
		{
			m_uiLeftButton.gameObject.SetActive(true);
			m_uiRightButton.gameObject.SetActive(false);
		}
		else
		{
			m_uiLeftButton.gameObject.SetActive(true);
			m_uiRightButton.gameObject.SetActive(true);
		}

		m_uiVipInfo.text = string.Empty;
		string vipDescription = string.Empty;
		// Running entry number passed to the "lobby_vip_text_01" prefix. Each appended entry
		// increments it, so numbering stays continuous across all the sections below.
		long vipSeqNum = 1;

		TBVip vip = SingletonMonoBehaviour<TableManager>.Instance.GetVip(vipLevel);

		if(vip != null)
		{
			// When the vip row exists, entry 1 is the auto count line. Without a row, the page can
			// hold only sale entries.
			vipDescription += SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_01", vipSeqNum) + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_02") + " " + vip.AutoCount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_03");
			vipSeqNum++;
			string languageType = "";
			string itemType = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01") + " ";
			string onceItemCountString = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_05");
			string repeatItemCountString = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_06");
			
			languageType = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_04") + " ";
			
			// Repeat rewards come before once rewards. For example, with two repeat rewards and
			// one once reward, the entries are numbered 1 (auto count), 2 and 3 (repeat), then 4
			// (once).
			if(vip.RepeatRewardList.Count > 0)
			{
				for(int i = 0; i < vip.RepeatRewardList.Count; ++i)
				{
					string itemName = Util.GetItemName(vip.RepeatRewardList[i].RepeatRewardType, vip.RepeatRewardList[i].RepeatRewardIdx);
					
					vipDescription += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_01", vipSeqNum) + " " + languageType + itemName + " " + Util.GetComma(vip.RepeatRewardList[i].RepeatRewardCount) + itemType + repeatItemCountString;
					vipSeqNum++;
				}
			}
			
			if(vip.OnceRewardList.Count > 0)
			{
				for(int i = 0; i < vip.OnceRewardList.Count; ++i)
				{
					string itemName = Util.GetItemName(vip.OnceRewardList[i].OnceRewardType, vip.OnceRewardList[i].OnceRewardIdx);
					vipDescription += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_01", vipSeqNum) + itemName + " " + Util.GetComma(vip.OnceRewardList[i].OnceRewardCount) + itemType + onceItemCountString;
					vipSeqNum++;
				}
			}
		}
		
		// Level 0 never lists sale discounts. Higher levels with a sale row append one entry per
		// sale item after the rewards.
		if(vipLevel > 0)
		{
			TBSale sale = SingletonMonoBehaviour<TableManager>.Instance.GetSale(vipLevel);
			
			if(sale != null)
			{
				string discountCodeDescript = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_sale_text_01");

				if(sale.SaleItemList.Count > 0)
				{
					for(int i = 0; i < sale.SaleItemList.Count; ++i)
					{
						string itemType = string.Empty;

						// Maps the sale item's type string to its bag category name. A type
						// matching none of these leaves the label empty, so the entry shows only
						// the discount.
						if(sale.SaleItemList[i].ItemType == Global.ItemType.rod.ToString())
						{
							itemType = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_02") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_item_text_01") + " ";
						}
						else if (sale.SaleItemList[i].ItemType == Global.ItemType.reel.ToString())
						{
							itemType = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_03") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_item_text_01") + " ";
						}				
						else if (sale.SaleItemList[i].ItemType == Global.ItemType.fish_line.ToString())
						{
							itemType = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_06") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_item_text_01") + " "; 
						}
						else if (sale.SaleItemList[i].ItemType == Global.ItemType.fish_bait.ToString())
						{
							itemType = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_04") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_item_text_01") + " ";
						}
						else if (sale.SaleItemList[i].ItemType == Global.ItemType.ground_bait.ToString())
						{	
							itemType = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_05") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_item_text_01") + " ";
						}
						else if (sale.SaleItemList[i].ItemType == Global.ItemType.ticket.ToString())
						{
							itemType = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_08") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_item_text_01") + " ";
						}
						else if (sale.SaleItemList[i].ItemType == Global.ItemType.boost.ToString())
						{
							itemType = SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_07") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_item_text_01") + " ";
						}
						
						vipDescription += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_01", vipSeqNum) + " " + itemType + sale.SaleItemList[i].ItemDiscount.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent") + " " + discountCodeDescript;
						vipSeqNum++;
					}
				}
			}
		}
		
		// The level's vip row is checked for null here, as in the blocks above.
		if(vip != null && vip.AutoCharge == 1)
		{
			vipDescription += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_01", vipSeqNum) + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("vip_auto_setting_01");
			vipSeqNum++;
		}
		
		if(vip != null && vip.AutoPut == 1)
		{
			vipDescription += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text_01", vipSeqNum) + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("vip_auto_setting_02");
			vipSeqNum++;
		}

		m_uiVipInfo.text = vipDescription;
	}

	public void OnVipInfoPrevClick()
	{
		// Clamped at 0, so repeated presses on the first page just redraw level 0.
		m_showPageCount--;

		if(m_showPageCount < 0)
		{
			m_showPageCount = 0;
		}
		
		SetVipInfo(m_showPageCount);
	}
	
	public void OnVipInfoNextClick()
	{
		// Clamped at m_maxPage, so pressing past the last level redraws that level.
		m_showPageCount++;

		if(m_showPageCount > m_maxPage)
		{
			m_showPageCount = m_maxPage;
		}
		
		SetVipInfo(m_showPageCount);
	}

	public void OnVipInfoCloseClick()
	{
		SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
	}
}
