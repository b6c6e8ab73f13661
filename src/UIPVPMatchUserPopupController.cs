/*
 * Shows a PvP opponent's name, level and the icon and name of their rod, reel and fishing line in
 * a popup. Start fills the title and close labels from the string table. CreateContents takes the
 * opponent data from the Intent dictionary under "match_user_data", clears Intent, blanks the
 * equipment slots and then fills the player info and equipment. Closing asks the
 * ViewControllerManager to remove this controller, and DestroyContents sets that manager's
 * IsCheckDontCreateContents flag.
 */
using UnityEngine;

public class UIPVPMatchUserPopupController : ViewController
{
    private UIPVPWorldData m_userInfoPvpWorldData;
    public UILabel m_uiTitle;
    public UILabel m_uiClose;
    public UILabel m_uiName;
    public UILabel m_uiLevel;
    public UITexture m_uiMatchUserRodTexture;
    public UILabel m_uiMatchUserRodName;
    public UITexture m_uiMatchUserReelTexture;
    public UILabel m_uiMatchUserReelName;
    public UITexture m_uiMatchUserFishLineTexture;
    public UILabel m_uiMatchUserFishLineName;

    /// <summary>
    /// When false, the next CreateContents skips filling the UI and sets this back to true, so a
    /// skip lasts for one call only.
    /// </summary>
    private bool m_isCheckCreateContents = true;

    private void Start()
    {
        m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_12");
        m_uiClose.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("lobby_profile_03");
    }

    public override void CreateContents()
    {
        if (null != Intent && Intent.ContainsKey("match_user_data"))
        {
            // The direct cast throws if the stored value is not a UIPVPWorldData; clearing Intent
            // means later calls reuse this stored data until a new Intent arrives.
            m_userInfoPvpWorldData = (UIPVPWorldData)(Intent["match_user_data"]);

            Intent = null;
        }

        // The data is read before this check, so even a skipped call keeps the newest opponent
        // data.
        if (!m_isCheckCreateContents)
        {
            m_isCheckCreateContents = true;
            return;
        }

        // Both following calls dereference the stored data, so reaching here without it ever being
        // set throws a NullReferenceException.
        SetDefaultEquip();
        SetMatchUserInfo();
        SetMatchUserEquipList();


    }

    public override void DestroyContents()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
    }

    public void OnMatchUserPopupCloseClick()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(this);
    }

    private void SetDefaultEquip()
    {
        m_uiMatchUserRodTexture.mainTexture = null;
        m_uiMatchUserRodName.text = string.Empty;
        m_uiMatchUserReelTexture.mainTexture = null;
        m_uiMatchUserReelName.text = string.Empty;
        m_uiMatchUserFishLineTexture.mainTexture = null;
        m_uiMatchUserFishLineName.text = string.Empty;
    }

    private void SetMatchUserInfo()
    {
        m_uiName.text = m_userInfoPvpWorldData.m_matchUserName;
        m_uiLevel.text = m_userInfoPvpWorldData.m_matchUserLevel.ToString();
    }

    private void SetMatchUserEquipList()
    {
        long rod_enchant_idx = m_userInfoPvpWorldData.m_pvpMatchUserRodEnchantIdx;
        long reel_enchant_idx = m_userInfoPvpWorldData.m_pvpMatchUserReelEnchantIdx;
        long line_enchant_idx = m_userInfoPvpWorldData.m_pvpMatchUserFishlineIdx;

        // Indexes below 1 are raised to 1, so a value of 0 or -3 looks up the item with index 1.
        if (rod_enchant_idx < 1)
        {
            rod_enchant_idx = 1;
        }
        if (reel_enchant_idx < 1)
        {
            reel_enchant_idx = 1;
        }
        if (line_enchant_idx < 1)
        {
            line_enchant_idx = 1;
        }

        // The item type enum's name plus the index selects both the icon and the display name.
        m_uiMatchUserRodTexture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.rod.ToString(), rod_enchant_idx);
        m_uiMatchUserRodName.text = Util.GetItemName(Global.ItemType.rod.ToString(), rod_enchant_idx);
        m_uiMatchUserReelTexture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.reel.ToString(), reel_enchant_idx);
        m_uiMatchUserReelName.text = Util.GetItemName(Global.ItemType.reel.ToString(), reel_enchant_idx);
        m_uiMatchUserFishLineTexture.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(Global.ItemType.fish_line.ToString(), line_enchant_idx);
        m_uiMatchUserFishLineName.text = Util.GetItemName(Global.ItemType.fish_line.ToString(), line_enchant_idx);
    }
}
