/*
 * Fills a PvP panel with icons for the player's equipped tools and items, the opponent's name,
 * both players' best records, and a right-hand frame that slides in and out. CreateContents
 * refreshes the equipment icons from AppController each time the segment is created. SetPrevRecord
 * and EnableToggle are public and called separately. UpdateToggle moves the frame with its
 * TweenPosition and, only when toggling is enabled, shows the button for the current state.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpReadyEquipController : ViewSegmentController
{
    /// <summary>
    /// Slot i of each list is matched to AppController's GetEquipTool(i) or GetEquipItem(i). Each
    /// root needs a child named "Texture(Icon)" with a UITexture.
    /// </summary>
    public List<GameObject> m_uiRootEquipTools = new List<GameObject>();
    public List<GameObject> m_uiRootEquipItems = new List<GameObject>();
    public List<UIButton> m_uiEquipButtonList = new List<UIButton>();

    public UILabel                          m_uiTitle                   =   null;
    public UILabel                          m_uiMatchUserName           =   null;
    public UILabel                          m_uiMatchUserPrevRecord     =   null;
    public UILabel                          m_uiMatchUserRecordTime     =   null;
    public UILabel                          m_uiPrevRecord              =   null;
    public UILabel                          m_uiRecordTime              =   null;

    public GameObject                       m_uiRootToggleOn            =   null;
    public GameObject                       m_uiRootToggleOff           =   null;
    public GameObject                       m_uiRightFrame              =   null;

    float m_offRightPos = -160f;

    /// <summary>
    /// When false, both toggle buttons stay hidden, and UpdateToggle only moves the frame.
    /// </summary>
    bool m_enableToggle = false;

    private GameRootViewController m_gameRootViewController = null;

    bool m_isTweenPosition = false;

    void Start()
    {
        this.m_uiTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_13");
    }

    public override void CreateContents(Dictionary<string, object> intent, OnIntentCallBack intentCallBack)
    {
        base.CreateContents(intent, intentCallBack);
        SetUserEquip();
    }

    /// <summary>
    /// A slot with no equip entry is skipped and keeps its previous icon; an entry not in use has
    /// its icon cleared. Tools pass ItemType as is, while items convert theirs to a string first.
    /// </summary>
    void SetUserEquip()
    {
        for (int i = 0; i < m_uiRootEquipTools.Count; ++i)
        {
            GameObject uiRootEquipTool = m_uiRootEquipTools[i];

            UITexture uiIcon = Util.GetComponentInChildren<UITexture>(uiRootEquipTool, "Texture(Icon)");

            EquipTool equipTool = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(i);
            if (equipTool == null)
                continue;

            if (equipTool.IsUse == false)
            {
                uiIcon.mainTexture = null;
            }
            else
            {
                uiIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(equipTool.ItemType, equipTool.ItemIdx);
            }
        }

        for (int i = 0; i < m_uiRootEquipItems.Count; ++i)
        {
            GameObject uiRootEquipItem = m_uiRootEquipItems[i];

            UITexture uiIcon = Util.GetComponentInChildren<UITexture>(uiRootEquipItem, "Texture(Icon)");

            EquipItem equipItem = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(i);
            if (equipItem == null)
                continue;

            if (equipItem.IsUse == false)
            {
                uiIcon.mainTexture = null;
            }
            else
            {
                uiIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadItemIcon(equipItem.ItemType.ToString(), equipItem.ItemIdx);
            }
        }
    }

    /// <summary>
    /// A best record of 0 or less shows the placeholder text instead of a number. A positive one is
    /// followed by the unit string, so 12 shows "12" plus that suffix.
    /// </summary>
    public void SetPrevRecord(PvpThrowData pvpThrowData)
    {
        string empty = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_08");

        this.m_uiMatchUserName.text = pvpThrowData.m_pvpMatchUserName;
        this.m_uiMatchUserPrevRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_14");
        if (0 < pvpThrowData.m_pvpMatchedUserBestRecord)
        {
            this.m_uiMatchUserRecordTime.text = pvpThrowData.m_pvpMatchedUserBestRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
        }
        else
        {
            this.m_uiMatchUserRecordTime.text = empty;
        }
        
        this.m_uiPrevRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_17");
        if (0 < pvpThrowData.m_pvpUserBestRecord)
        {
            this.m_uiRecordTime.text = pvpThrowData.m_pvpUserBestRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
        }
        else
        {
            this.m_uiRecordTime.text = empty;
        }
    }
    
    /// <summary>
    /// Pressing the button shown in the on state switches the frame off, and the off button
    /// switches it on.
    /// </summary>
    public void OnToggleOnClick()
    {
        UpdateToggle(false);
    }

    public void OnToggleOffClick()
    {
        UpdateToggle(true);
    }
    
    /// <summary>
    /// on plays the frame's tween forward and off plays it in reverse, so the right frame must
    /// carry a TweenPosition.
    /// </summary>
    public void UpdateToggle(bool on)
    {
        if (this.m_enableToggle == true)
        {
            if (on == true)
            {
                this.m_uiRootToggleOn.SetActive(true);
                this.m_uiRootToggleOff.SetActive(false);

                TweenPosition tweenPosition = this.m_uiRightFrame.GetComponent<TweenPosition>();
                tweenPosition.PlayForward();
            }
            else
            {
                this.m_uiRootToggleOn.SetActive(false);
                this.m_uiRootToggleOff.SetActive(true);

                TweenPosition tweenPosition = this.m_uiRightFrame.GetComponent<TweenPosition>();
                tweenPosition.PlayReverse();
            }
        }
        else
        {
            this.m_uiRootToggleOn.SetActive(false);
            this.m_uiRootToggleOff.SetActive(false);

            if (on == true)
            {
                TweenPosition tweenPosition = this.m_uiRightFrame.GetComponent<TweenPosition>();
                tweenPosition.PlayForward();
            }
            else
            {
                TweenPosition tweenPosition = this.m_uiRightFrame.GetComponent<TweenPosition>();
                tweenPosition.PlayReverse();
            }
        }
    }

    public void EnableToggle(bool enable)
    {
        this.m_enableToggle = enable;
    }
}
