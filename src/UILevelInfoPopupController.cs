/*
 * Fills a profile popup with the player's name, level, experience and VIP gauges, the reward for
 * reaching the next level, and community links. Start writes the labels and gauges from
 * AppController values and TableManager strings, then sets up the link buttons. CreateContents
 * first hides every reward slot and then fills and shows the slots the next-level table row
 * supplies. The click handlers close the popup, open a VIP panel, a promotion popup, or an
 * external page.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static Global;

public class UILevelInfoPopupController : ViewController
{
	public UILabel      m_uiTitle = null;
	public UILabel      m_uiName = null;
    public UILabel      m_uiLevel = null;
	//-------- Level
    public UISprite     m_uiUserExp = null;
    public UILabel      m_uiGaugePercent = null;
	//-------- VIP 
	public UILabel      m_uiVipLevel = null;
    public UISprite     m_uiVipExp = null;
    public UILabel      m_uiVipGaugePercent = null;
	//--------
	public UILabel      m_uiNext = null;
    public UILabel      m_uiClose = null;
    public List<GameObject> m_levelUpRewardList = null;

	public GameObject   m_naverCafe = null;
	public UILabel      m_uiNaverCafe = null;
	
	public GameObject   m_uiGuide = null;
	public UILabel      m_uiFishingGuide = null;
	public GameObject   m_uiMoreGameButton = null;
	public UILabel      m_uiMoreGameLabel = null;

    /// <summary>
    /// Starts true, so CreateContents builds the rewards; when it is false, one call is skipped and
    /// the flag is set back to true.
    /// </summary>
    private bool m_isCheckCreateContents = true;
    //----------
	void Start () 
    {
		m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_profile_01");
		m_uiName.text = AppController.Instance.PFName;
        m_uiLevel.text = AppController.Instance.Level.ToString();

        m_uiNext.text  = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_profile_02");
        m_uiClose.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_profile_03");
		
        // The gauge is the fraction of experience earned, and the label keeps one decimal by
        // flooring: a fill of 0.12345 becomes 123.45, then 123, then 12.3, followed by the table's
        // percent string.
        m_uiUserExp.fillAmount = (float)AppController.Instance.Exp / (float)AppController.Instance.MaxExp;
        m_uiGaugePercent.text = Mathf.Floor(m_uiUserExp.fillAmount * 1000.0f) / 10.0f + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent");

		m_uiVipLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_vip_text") + " " + AppController.Instance.VipLevel;
		m_uiVipExp.fillAmount = (float)AppController.Instance.VipExp / (float)AppController.Instance.VipMaxExp;
        m_uiVipGaugePercent.text = Mathf.Floor(m_uiVipExp.fillAmount * 1000.0f) / 10.0f + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_font_percent");
		
		ShowUrlLinkButton();
	}

    /// <summary>
    /// The order matters, because SetLevelInfo only turns slots on, so slots left from an earlier
    /// fill must be hidden first.
    /// </summary>
    public override void CreateContents()
    {
        if (m_isCheckCreateContents == false)
        {
            m_isCheckCreateContents = true;
            return;
        }

        SetRewardList();
        SetLevelInfo();
    }

    public override void DestroyContents()
    {
        // Sets a flag on the shared manager rather than on this popup; what reads it lies outside
        // this class.
        SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
    }
	
	public void OnLevelInfoPopupCloseClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }

    private void SetRewardList()
    {
        // Hides every slot; SetLevelInfo turns back on only those with a valid reward.
        for (int i = 0; i < m_levelUpRewardList.Count; ++i)
        {
            m_levelUpRewardList[i].SetActive(false);
        }
    }
	private void ShowUrlLinkButton()
	{
		m_uiMoreGameButton.SetActive(false);
		m_uiGuide.SetActive(true);
		m_uiFishingGuide.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_cafe_text_02");
		
		// The lower-cased language name must equal the enum member's name exactly, so only that
		// one language shows the cafe button.
		string language = AppSettings.Instance.Language.ToString().ToLower();
		if (language == SupportLanguage.kr.ToString())
		{
			m_naverCafe.SetActive(true);
			m_uiNaverCafe.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_cafe_text_01");
		}
		else
		{
			m_naverCafe.SetActive(false);
		}
	}

    //----------
    private void SetLevelInfo()
    {
        // The rewards shown are those of the row for the current level plus one; if the table has
        // no such row, every slot stays hidden.
        long nextLevel = AppController.Instance.Level + 1;
        TBGameLevel prevlevel = SingletonMonoBehaviour<TableManager>.Instance.GetGameLevel(nextLevel);

        if (prevlevel != null)
        {
            List<TBGameLevel.LevelUpReward> levelUpRewardList = prevlevel.LevelUpRewardList;
            // Reward i goes into slot i, so the table row must not list more rewards than there
            // are slots.
            for (int i = 0; i < levelUpRewardList.Count; ++i)
            {
                string type = levelUpRewardList[i].RewardType;
                long idx = levelUpRewardList[i].RewardIdx;
                long count = levelUpRewardList[i].RewardCount;

                UITexture icon = Util.GetComponentInChildren<UITexture>(m_levelUpRewardList[i], "Texture(Icon)");
                UILabel value = Util.GetComponentInChildren<UILabel>(m_levelUpRewardList[i], "Label(Value)");

                string str = string.Empty;
                // A currency reward reads as the count and then the currency name, with the name
                // left off when the currency is not found; any other type reads as the item name,
                // the count and a shared suffix string.
                if (type == ItemType.currency.ToString())
                {
                    str = Util.GetComma(count);

                    TBCurrency currency = SingletonMonoBehaviour<TableManager>.Instance.GetCurrency(idx);
					if (currency != null)
					{
						str = str + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString(currency.NameCode);
					}
                }
                else
                {
                    str = Util.GetItemName(type, idx) + " " + count.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_ui_common_01");
                }

                icon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(type, idx);
                value.text = str;

                // The icon and text are written either way, but the slot is shown only when the
                // type is non-empty and both the index and the count are above zero.
                if ((string.IsNullOrEmpty(type) == false) && (idx > 0) && (count > 0))
                {
                    m_levelUpRewardList[i].SetActive(true);
                }
            }
        }
    }
	public void OnMoreGameClick()
	{
		SingletonMonoBehaviour<IgaWorksManager>.Instance.ShowPromotionPopup("more_games");
	}
	
	public void OnFishingGuideClick()
	{	
		// Uses the same language test as ShowUrlLinkButton to pick which of two pages to open.
		string language = AppSettings.Instance.Language.ToString().ToLower();
		if (language == SupportLanguage.kr.ToString())
		{
			Application.OpenURL("http://community.example/gamecafe/567");
		}
		else
		{
			Application.OpenURL("https://social.example/gamepage");
		}
	}
		
	public void OnNaverCafeClick()
	{
		Application.OpenURL("http://community.example/gamecafe");
	}
    //현재 레벨에서 vip레벨을 보여주는 기능
    public void OnShowVipInfoClick()
    {
        // Opens the VIP panel by name as a separate view, without closing this popup.
        ViewControllerManager.Instance.CreateViewController("Panel(UIVipInfo)", null, null);
    }
}
