/*
 * Drives a PVP lobby screen: it builds a horizontally scrolled set of world pages whose Low,
 * Middle and High buttons each carry a PVP table index, lists the player's stored battle records,
 * and starts a PVP match when a clicked button passes the entry checks. CreateContents calls
 * SetPVPWorldContents, which sets the page count, picks the starting page, builds the pages and
 * then the record list. The page fields m_maxPage, m_showPageCount and m_dragPageCount are shared
 * by those builders, the prev and next handlers and their scroll coroutines. Battle records come
 * from a JSON string in PlayerPrefs, which is pruned by version code before it is read. Entering a
 * match writes the chosen channel and current page into AppController before the PvpGame scene
 * loads, and that page is read back the next time the pages are built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPVPWorldController : ViewController
{
    /// <summary>
    /// Data component of the last clicked entry button, read in OnPVPBattleEnterClick; it carries
    /// the m_pvpIdx that SetPVPWorld wrote onto that button.
    /// </summary>
    private UIPVPWorldData m_pvpWorldData;
    /// <summary>
    /// Data component of the last record row whose user info button was clicked; it is handed to
    /// the match user popup.
    /// </summary>
    private UIPVPWorldData m_userInfoPvpWorldData;

    public GameObject m_pvpWorldPrefab;
    public UIPanel m_uiPVPWorldPanel;
    public UIGrid m_uiPVPWorldGrid;
    public GameObject m_pvpBattleRecordPrefab;
    public UIPanel m_uiMyRecordPanel;
    public UIGrid m_uiMyRecordGrid;
    /// <summary>
    /// Set true after the record list has been filled with at least one record; from then on
    /// SetPVPWorldMyRecord returns at once, so the rows built the first time stay as they are on
    /// later rebuilds.
    /// </summary>
    private bool m_isCheckRecordRePosition=false;

    public UILabel m_uiPVPWorldTitle;
    public UIButton m_uiPrevButton;
    public UIButton m_uiNextButton;
    public UILabel m_uiPrev;
    public UILabel m_uiNext;

    public UILabel m_uiPVPInfo01;
    public UILabel m_uiMyRecordNon;

    /// <summary>
    /// Fixed y of the world panel; every move keeps this y and changes only x.
    /// </summary>
    private float m_pvpWorldPanelPosY=190f;
    private int m_pvpWorldCompareCount=3;
    /// <summary>
    /// Index of the last page, so m_maxPage+1 pages are built; SetMaxPage sets it to 0, giving one
    /// page.
    /// </summary>
    private int m_maxPage=0;
    /// <summary>
    /// Page the panel rests on; it must stay within 0..m_maxPage because it indexes
    /// m_pvpWorldPageList.
    /// </summary>
    private int m_showPageCount=0;
    /// <summary>
    /// Page a move is heading to; OnFinishedCallback copies it into m_showPageCount when the move
    /// ends.
    /// </summary>
    private int m_dragPageCount=0;

    private GameObject[] m_pvpWorldPageList;
    private List<long> m_pvpChannelList=new List<long>();

    public UIBottomController m_uiPVPWorldBottomController;

    private static UIMessageBoxController.DelegateOk onOKSet;
    private static UIMessageBoxController.DelegateCancel onCancelSet;
    private static UIMessageBoxController.DelegateOk onOKBagLock;
    private static UIMessageBoxController.DelegateOk onOkShopFish;

    /// <summary>
    /// When false, the next CreateContents skips its rebuild once and sets this back to true;
    /// OpenPopupCallBack can set it from a returning popup.
    /// </summary>
    private bool m_isCheckCreateContents=true;

    /// <summary>
    /// Fills the fixed labels from the string table once; these texts do not depend on any page or
    /// record.
    /// </summary>
    void Start()
    {
        m_uiPrev.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("worldmap_text_01");
        m_uiNext.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("worldmap_text_02");
        m_uiMyRecordNon.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_08");
        m_uiPVPInfo01.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_07");
    }

    /// <summary>
    /// This method is called when this instance is pop to.
    /// </summary>
    /// <param name="dic">Dic.</param>
    private void OpenPopupCallBack(Dictionary<string,object> dic)
    {
        // A popup can return a dictionary whose check_return value decides whether the next
        // CreateContents rebuilds the screen; a null dictionary or a missing key leaves the flag
        // unchanged, and the cast throws if the value is not a bool.
        if(dic!=null)
        {
            if(dic.ContainsKey("check_return")==true)
            {
                m_isCheckCreateContents=(bool)dic["check_return"];
            }
        }
    }

    /// <summary>
    /// This method is called when this instance is push to.
    /// </summary>
    public override void CreateContents()
    {
        //--Center Callback
        m_uiPVPWorldGrid.GetComponent<UICenterOnChild>().onCenter=null;

        // The onCenter callback is cleared on every call, even when the rebuild is skipped. A
        // false flag is consumed here: after a popup returns check_return false, this call only
        // resets the flag, and the existing pages and records stay on screen.
        if(m_isCheckCreateContents==false)
        {
            m_isCheckCreateContents=true;
            return;
        }

        SetPVPWorldContents();
    }

    /// <summary>
    /// Sets the PVP world contents.
    /// </summary>
    private void SetPVPWorldContents()
    {
        //--Max Page
        SetMaxPage();

        //--Set New Icon
        m_uiPVPWorldBottomController.SetNewIcon();

        //--Set Map Page
        SetMapPage();
        //--Set PVP World
        SetPVPWorld();

        //--Set PVP World My Record
        SetPVPWorldMyRecord();
    }

    /// <summary>
    /// Sets the max page.
    /// </summary>
    private void SetMaxPage()
    {
        long level=SingletonMonoBehaviour<AppController>.Instance.Level;
        // The page count is fixed here rather than computed, so SetPVPWorld builds exactly one
        // page and the prev and next handlers clamp to it.
        m_maxPage=0;
    }

    /// <summary>
    /// Sets the map page.
    /// </summary>
    private void SetMapPage()
    {
        //--Check Contents
        if(m_isCheckCreateContents==false ||
            m_uiPVPWorldBottomController.m_isCheckCreateContents==false)
        {
            // If either side asked to skip, both flags are reset so the following call proceeds
            // normally. m_showPageCount keeps its previous value instead of being reread, and
            // SetPVPWorld still runs afterwards with that kept page.
            m_isCheckCreateContents=true;
            m_uiPVPWorldBottomController.m_isCheckCreateContents=true;
            return;
        }

        //--Show Page Check
        if(0<= SingletonMonoBehaviour<AppController>.Instance.PvpShowChannel)
        {
            // A non-negative PvpShowChannel is the page that OnPVPBattleEnterClick saved before
            // the PvpGame scene loaded. It is used once and reset to -1 so later rebuilds start at
            // page 0; leaving from page 0 stores 0, and the next build opens at page 0 and clears
            // the value.
            m_showPageCount=(int)SingletonMonoBehaviour<AppController>.Instance.PvpShowChannel;
            SingletonMonoBehaviour<AppController>.Instance.PvpShowChannel=-1;
        }
        else
        {
            m_showPageCount=0;
        }

        // Both counters start equal so that OnFinishedCallback does not jump to another page.
        m_dragPageCount=m_showPageCount;
    }

    private void SetPVPWorldName()
    {
        // The title is the same string on every page; the prev and next handlers set it again
        // after each click.
        m_uiPVPWorldTitle.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_13");
    }

    private void SetDragPVPWorldName(long dragPageCount)
    {
        if(dragPageCount<=0)
        {
            TBPvp pvpTable=SingletonMonoBehaviour<TableManager>.Instance.GetPvpChannel(0);
            if(pvpTable!=null)
            {
                string levelString="("+SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text")+pvpTable.MinLv.ToString()+" ~ "+pvpTable.MaxLv.ToString()+")";
                m_uiPVPWorldTitle.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_31")+levelString;
            }
        }
        else
        {
            long channelIdx=m_pvpChannelList[(int)dragPageCount];
            TBWorld worldTable=SingletonMonoBehaviour<TableManager>.Instance.GetWorld(channelIdx);
            if(worldTable!=null)
            {
                m_uiPVPWorldTitle.text=SingletonMonoBehaviour<TableManager>.Instance.GetString(worldTable.NameCode);
                TBPvp pvpTable=SingletonMonoBehaviour<TableManager>.Instance.GetPvpChannel(channelIdx);
                if(pvpTable!=null)
                {
                    string levelString="("+SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text")+pvpTable.MinLv.ToString()+" ~ "+pvpTable.MaxLv.ToString()+")";
                    m_uiPVPWorldTitle.text+=levelString;
                }
            }
        }
    }


    /// <summary>
    /// Sets the PVP world.
    /// </summary>
    private void SetPVPWorld()
    {
        //--Set PVP World Name
        SetPVPWorldName();

        // Old pages are removed before new ones are added so repeated rebuilds do not stack pages
        // in the grid.
        Util.DestroyChildAll(m_uiPVPWorldGrid.transform);

        // One slot per page, index 0..m_maxPage, kept so the page x positions can be read for
        // scrolling.
        m_pvpWorldPageList=new GameObject[m_maxPage+1];
        for(int i=0;i<=m_maxPage;i++)
        {
            GameObject pvpWorldPage=NGUITools.AddChild(m_uiPVPWorldGrid.gameObject,m_pvpWorldPrefab);
            // Each page is named PVPWorldPage followed by its index, e.g. PVPWorldPage0.
            pvpWorldPage.name="PVPWorldPage"+i.ToString();
            m_pvpWorldPageList[i]=pvpWorldPage;

            //--PVP Channel List
            List<TBPvp> pvpTableList=SingletonMonoBehaviour<TableManager>.Instance.GetPvpChannelList(7);
            //--Button Object List
            List<GameObject> pvpButtonObjectList=new List<GameObject>();
            //--Button
            UISprite lowButton=Util.GetComponentInChildren<UISprite>(pvpWorldPage,"Sprite(Low)");
            UISprite middleButton=Util.GetComponentInChildren<UISprite>(pvpWorldPage,"Sprite(Middle)");
            UISprite highButton=Util.GetComponentInChildren<UISprite>(pvpWorldPage,"Sprite(High)");

            // The table entry at position n fills the nth button of this list, which holds Low,
            // Middle and High in that order; null entries leave their button as it is in the
            // prefab.
            pvpButtonObjectList.Add(lowButton.gameObject);
            pvpButtonObjectList.Add(middleButton.gameObject);
            pvpButtonObjectList.Add(highButton.gameObject);
            for(int pvpTableCount=0;pvpTableCount<pvpTableList.Count;pvpTableCount++)
            {
                TBPvp pvpTable=pvpTableList[pvpTableCount];
                if(null!=pvpTable)
                {
                    UIButton pvpBattleEnter=pvpButtonObjectList[pvpTableCount].GetComponent<UIButton>();
                    UILabel pvpBattleText=Util.GetComponentInChildren<UILabel>(pvpButtonObjectList[pvpTableCount],"Label(Text)");
                    UILabel pvpFee=Util.GetComponentInChildren<UILabel>(pvpButtonObjectList[pvpTableCount],"Label(Fee)");
                    UILabel pvpLimit=Util.GetComponentInChildren<UILabel>(pvpButtonObjectList[pvpTableCount],"Label(Limit)");
                    UILabel pvpRedLimit=Util.GetComponentInChildren<UILabel>(pvpButtonObjectList[pvpTableCount],"Label(RedLimit)");
                    // The limit text is built once and put on both the normal and the red label;
                    // only one of the two is shown, chosen below.
                    string pvpLimitText=SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_06")+" "+SingletonMonoBehaviour<TableManager>.Instance.GetString("store_item_line_des_01")+" : "+Util.GetComma(pvpTable.LimitLength)+"m";

                    pvpBattleText.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_06");
                    pvpFee.text=Util.GetComma(pvpTable.Admission);
                    pvpLimit.text=pvpLimitText;
                    pvpRedLimit.text=pvpLimitText;
                    // Same comparison as the line length check in CheckPvpReady, so the red label
                    // shows exactly when entering this channel would be refused for line length.
                    // If the equipped line has no fish line table row, length stays 0 and the red
                    // label shows whenever LimitLength is positive.
                    long minLength=pvpTable.LimitLength;
                    long length=0;
                    EquipItem equipItem=SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());
                    TBFishLine fishLineTable=SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(equipItem.ItemIdx);
                    if(null!=fishLineTable)
                    {
                        length=fishLineTable.Length;
                    }
                    if(length<minLength)
                    {
                        pvpLimit.gameObject.SetActive(false);
                        pvpRedLimit.gameObject.SetActive(true);
                    }
                    else
                    {
                        pvpLimit.gameObject.SetActive(true);
                        pvpRedLimit.gameObject.SetActive(false);
                    }
                    //--Button Callback Regist
                    EventDelegate.Add(pvpBattleEnter.onClick,OnPVPBattleEnterClick);
                    //--Regist UIPVPWorldData
                    UIPVPWorldData uiPVPWorldData=pvpButtonObjectList[pvpTableCount].GetComponent<UIPVPWorldData>();
                    // All buttons share one click handler, so the index stored on the button's
                    // UIPVPWorldData is how OnPVPBattleEnterClick learns which PVP row to enter.
                    uiPVPWorldData.m_pvpIdx=pvpTable.Idx;
                }
            }
        }

        // The grid is laid out and the scroll view reset before any page x position is read, so
        // the values below are the laid-out ones.
        m_uiPVPWorldGrid.Reposition();
        m_uiPVPWorldPanel.GetComponent<UIScrollView>().ResetPosition();

        // The panel is moved left by the page's x and the clip offset right by the same amount,
        // which keeps that page in the visible clip area; for a page at x 0 both stay 0, and for a
        // page at x 640 the panel goes to -640 and the offset to 640.
        float showPagePosition=m_pvpWorldPageList[m_showPageCount].transform.localPosition.x;
        m_uiPVPWorldPanel.transform.localPosition=new Vector3(-showPagePosition,m_pvpWorldPanelPosY,0f);
        m_uiPVPWorldPanel.clipOffset=new Vector2(showPagePosition,0);
    }

    /// <summary>
    /// Sets the PVP world my record.
    /// </summary>
    private void SetPVPWorldMyRecord()
    {
        //--Reposition
        if(m_isCheckRecordRePosition==true)
        {
            // This controller never clears the flag, so after one filled build, records saved
            // later do not appear in this list.
            return;
        }

        //--Destroy Child
        Util.DestroyChildAll(m_uiMyRecordGrid.transform);

        //--Battle DataCheck
        CheckBattleDataVersionCode();

        // The stored string is read again only after CheckBattleDataVersionCode has pruned and
        // rewritten it, so records without version code 1 never reach the rows below.
        string pvpBattleData=PlayerPrefs.GetString("pvp_battle_data_record");
        if(AppSettings.Instance.IsDebug==true)
        {
            Debug.Log("use pvpBattleData = " + pvpBattleData);
        }

        if(!string.IsNullOrEmpty(pvpBattleData))
        {
            // The JSON root must be an object with a pvp_battle_record array; each record's
            // numeric fields are cast to long, which matches how MiniJSON returns whole numbers.
            IDictionary pvpBattleDataList=(IDictionary)MiniJSON.Json.Deserialize(pvpBattleData);
            IList pvpBattleRecordList=(IList)pvpBattleDataList["pvp_battle_record"];
            if(0<pvpBattleRecordList.Count)
            {
                m_uiMyRecordNon.gameObject.SetActive(false);

                for(int i=0;i<pvpBattleRecordList.Count;i++)
                {
                    IDictionary pvpBattleRecordData=(IDictionary)pvpBattleRecordList[i];
                    long pvpIdx=(long)pvpBattleRecordData["pvp_idx"];
                    long fishGradeIdx=(long)pvpBattleRecordData["fish_grade_idx"];
                    string matchUserName=(string)pvpBattleRecordData["match_user_name"];
                    long matchUserLevel=(long)pvpBattleRecordData["match_user_level"];
                    long matchUserRodIdx=(long)pvpBattleRecordData["match_user_rod"];
                    long matchUserReelIdx=(long)pvpBattleRecordData["match_user_reel"];
                    long matchUserLineIdx=(long)pvpBattleRecordData["match_user_fishline"];
                    string pvpState=(string)pvpBattleRecordData["pvp_state"];
                    long landingTime=(long)pvpBattleRecordData["pvp_landing_time"];

                    // One row per record, built from the record prefab; the win, lose and draw
                    // sprites start hidden and at most one is shown below.
                    GameObject pvpBattleRecord=NGUITools.AddChild(m_uiMyRecordGrid.gameObject,m_pvpBattleRecordPrefab);
                    //--Set Battle Icon
                    UISprite pvpSpriteWin=Util.GetComponentInChildren<UISprite>(pvpBattleRecord,"Sprite(Win)");
                    UISprite pvpSpriteLose=Util.GetComponentInChildren<UISprite>(pvpBattleRecord,"Sprite(Lose)");
                    UISprite pvpSpriteDraw=Util.GetComponentInChildren<UISprite>(pvpBattleRecord,"Sprite(Draw)");
                    pvpSpriteWin.gameObject.SetActive(false);
                    pvpSpriteLose.gameObject.SetActive(false);
                    pvpSpriteDraw.gameObject.SetActive(false);

                    GameObject pvpSprite=null;
                    string state=string.Empty;
                    // Both win and youwin use the win sprite and text. A state matching none of
                    // the three leaves pvpSprite null, which ends the loop: that row stays in the
                    // grid with no sprite shown, and later records are not added.
                    if(pvpState==Global.PvpStateType.win.ToString() || pvpState==Global.PvpStateType.youwin.ToString())
                    {
                        pvpSprite=pvpSpriteWin.gameObject;
                        state=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_02");
                    }
                    else if(pvpState==Global.PvpStateType.lose.ToString())
                    {
                        pvpSprite=pvpSpriteLose.gameObject;
                        state=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_04");
                    }
                    else if(pvpState==Global.PvpStateType.draw.ToString())
                    {
                        pvpSprite=pvpSpriteDraw.gameObject;
                        state=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_08");
                    }
                    if(null==pvpSprite)
                    {
                        break;
                    }
                    pvpSprite.SetActive(true);
                    //--Set Battle Data
                    UITexture pvpFish=Util.GetComponentInChildren<UITexture>(pvpSprite,"Texture(Fish)");
                    UILabel pvpVictory=Util.GetComponentInChildren<UILabel>(pvpSprite,"Label(Victory)");
                    UILabel pvpMatchUserName=Util.GetComponentInChildren<UILabel>(pvpSprite,"Label(MatchUserName)");
                    UILabel pvpMatchUserLevel=Util.GetComponentInChildren<UILabel>(pvpSprite,"Label(MatchUserLevel)");
                    UILabel pvpPrizeText=Util.GetComponentInChildren<UILabel>(pvpSprite,"Label(Prize)");
                    UILabel pvpRecordText=Util.GetComponentInChildren<UILabel>(pvpSprite,"Label(RecordText)");
                    UILabel pvpRecord=Util.GetComponentInChildren<UILabel>(pvpSprite,"Label(Record)");
                    UILabel pvpPrizeReward=Util.GetComponentInChildren<UILabel>(pvpSprite,"Label(PrizeReward)");

                    UIButton pvpMatchUserInfo=Util.GetComponentInChildren<UIButton>(pvpSprite,"Sprite(MatchUserInfo)");
                    UILabel pvpMatchUserInfoText=Util.GetComponentInChildren<UILabel>(pvpSprite,"Label(MatchUserInfo)");
                    pvpMatchUserInfoText.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_12");

                    pvpVictory.text=state;
                    pvpMatchUserName.text=matchUserName;
                    pvpMatchUserLevel.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("common_level_text")+matchUserLevel.ToString();
                    pvpPrizeText.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_09");
                    pvpRecordText.text=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_11")+" :";

                    // A landing time of 0 or less shows ---; a positive time is the number
                    // followed by the pvpsystem_16 string, e.g. 42 followed by that text.
                    string landingTimeText="---";
                    if(0<landingTime)
                    {
                        landingTimeText=landingTime.ToString()+SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
                    }
                    pvpRecord.text=landingTimeText;

                    string prizeRewardText=string.Empty;
                    TBPvp pvpTable=SingletonMonoBehaviour<TableManager>.Instance.GetPvp(pvpIdx);
                    if(pvpTable!=null)
                    {
                        // The prize is twice the admission, minus that amount divided by the
                        // commission value in integer division. For example, an admission of 500
                        // gives 1000, and with a commission value of 20 the cut is 50, so 950 is
                        // shown. A missing PVP row leaves the prize label empty.
                        long pvpReward=pvpTable.Admission*2;
                        long pvpCommission=SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("pvp_commission");
                        pvpReward-=(pvpReward/pvpCommission);
                        prizeRewardText=Util.GetComma(pvpReward);
                        
                    }
                    pvpPrizeReward.text=prizeRewardText;
                    //--Set Fish Icon
                    TBFishGrade fishGradeTable=SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIdx);
                    if(fishGradeTable!=null)
                    {
                        TBFish fishTable=SingletonMonoBehaviour<TableManager>.Instance.GetFish(fishGradeTable.FishIdx);
                        if(fishTable!=null)
                        {
                            pvpFish.mainTexture=SingletonMonoBehaviour<ResourceManager>.Instance.LoadFishUIIcon(fishTable.Idx);
                        }
                    }
                    //--User Info Callback Regist
                    EventDelegate.Add(pvpMatchUserInfo.onClick,OnMatchUserInfoClick);
                    //--Regist UIPVPWorldData
                    pvpBattleRecord.AddComponent<UIPVPWorldData>();
                    // The row gets its own UIPVPWorldData holding the opponent's name, level and
                    // equipment indexes; OnMatchUserInfoClick finds it from the clicked button
                    // through GetComponentInParent.
                    UIPVPWorldData uiPVPWorldData=pvpBattleRecord.GetComponent<UIPVPWorldData>();
                    uiPVPWorldData.m_matchUserName=matchUserName;
                    uiPVPWorldData.m_matchUserLevel=matchUserLevel;
                    uiPVPWorldData.m_pvpMatchUserRodEnchantIdx=matchUserRodIdx;
                    uiPVPWorldData.m_pvpMatchUserReelEnchantIdx=matchUserReelIdx;
                    uiPVPWorldData.m_pvpMatchUserFishlineIdx=matchUserLineIdx;
                }

                // Layout and scroll reset run once after all rows are added, so the positions
                // reflect the final row count.
                m_uiMyRecordGrid.Reposition();
                m_uiMyRecordPanel.GetComponent<UIScrollView>().ResetPosition();

                if(m_isCheckRecordRePosition==false)
                {
                    m_isCheckRecordRePosition=true;
                }
            }
            else
            {
                // An empty record array and an empty stored string both show the no-record label
                // instead of rows.
                m_uiMyRecordNon.gameObject.SetActive(true);
            }
        }
        else
        {
            m_uiMyRecordNon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the PVP world top button.
    /// </summary>
    private void SetPVPWorldTopButton()
    {
        // The page 0 test comes first, so with a single page (m_maxPage 0) prev is disabled and
        // next stays enabled.
        if(m_showPageCount==0)
        {
            m_uiPrevButton.isEnabled=false;
            m_uiNextButton.isEnabled=true;
        }
        else if(m_showPageCount==m_maxPage)
        {
            m_uiPrevButton.isEnabled=true;
            m_uiNextButton.isEnabled=false;
        }
        else
        {
            m_uiPrevButton.isEnabled=true;
            m_uiNextButton.isEnabled=true;
        }
    }

    /// <summary>
    /// Raises the PVP world prev click event.
    /// </summary>
    public void OnPVPWorldPrevClick()
    {
        // The count is clamped at 0; with one page, prev leaves it at 0 and the panel eases back
        // to the same position.
        m_showPageCount--;
        if(m_showPageCount<0)
        {
            m_showPageCount=0;
        }

        // Both counters are set to the target so OnFinishedCallback keeps this page when the move
        // ends.
        m_dragPageCount=m_showPageCount;

        // The buttons are set here and then disabled again by the coroutine until the move
        // finishes.
        SetPVPWorldTopButton();

        SetPVPWorldName();

        float showPagePosition=m_pvpWorldPageList[m_showPageCount].transform.localPosition.x;

        // The target x is read now and passed in, so the coroutine moves toward a fixed position.
        StartCoroutine(coPrevPageMove(showPagePosition));
    }

    private IEnumerator coPrevPageMove(float showPagePosition)
    {
        //Set Draging Button
        SetDragingButton();

        while(true)
        {
            // Each frame closes 10% of the remaining gap, so a gap of 640 becomes 576 and then
            // 518.4; the eased value only approaches the target, and the rounded-up tests below
            // end the loop once it is close enough.
            m_uiPVPWorldPanel.transform.localPosition=Vector3.Lerp(m_uiPVPWorldPanel.transform.localPosition,new Vector3(-showPagePosition,m_pvpWorldPanelPosY,0f),0.1f);
            m_uiPVPWorldPanel.clipOffset=Vector2.Lerp(m_uiPVPWorldPanel.clipOffset,new Vector2(showPagePosition,0),0.1f);

            float prevPagePanelPosX=m_uiPVPWorldPanel.transform.localPosition.x;
            float prevPageOffsetPosX=m_uiPVPWorldPanel.clipOffset.x;

            // Moving back, the panel x rises toward -showPagePosition and the offset falls toward
            // showPagePosition. The loop ends as soon as either test holds, and then both values
            // are snapped exactly to the target so no fraction remains.
            if(-showPagePosition<=Mathf.Ceil(prevPagePanelPosX) || showPagePosition>=Mathf.Ceil(prevPageOffsetPosX))
            {
                //--Move End
                m_uiPVPWorldPanel.transform.localPosition=new Vector3(-showPagePosition,m_pvpWorldPanelPosY,0f);
                m_uiPVPWorldPanel.clipOffset=new Vector2(showPagePosition,0);
                break;
            }

            // Yielding null continues the loop on the next frame.
            yield return null;
        }

        //Finished
        OnFinishedCallback();

        // OnFinishedCallback has already run by this last yield, so the buttons are restored in
        // the same frame as the snap.
        yield return null;
    }

    /// <summary>
    /// Raises the PVP world next click event.
    /// </summary>
    public void OnPVPWorldNextClick()
    {
        // The count is clamped at m_maxPage, so it never indexes past the last page in
        // m_pvpWorldPageList.
        m_showPageCount++;
        if(m_showPageCount>m_maxPage)
        {
            m_showPageCount=m_maxPage;
        }

        m_dragPageCount=m_showPageCount;

        SetPVPWorldTopButton();

        SetPVPWorldName();

        float showPagePosition=m_pvpWorldPageList[m_showPageCount].transform.localPosition.x;

        StartCoroutine(coNextPageMove(showPagePosition));
    }

    private IEnumerator coNextPageMove(float showPagePosition)
    {
        //Set Draging Button
        SetDragingButton();

        while(true)
        {
            // Same 10% per frame easing as coPrevPageMove.
            m_uiPVPWorldPanel.transform.localPosition=Vector3.Lerp(m_uiPVPWorldPanel.transform.localPosition,new Vector3(-showPagePosition,m_pvpWorldPanelPosY,0f),0.1f);
            m_uiPVPWorldPanel.clipOffset=Vector2.Lerp(m_uiPVPWorldPanel.clipOffset,new Vector2(showPagePosition,0),0.1f);

            float nextPagePanelPosX=m_uiPVPWorldPanel.transform.localPosition.x;
            float nextPageOffsetPosX=m_uiPVPWorldPanel.clipOffset.x;

            // These tests mirror coPrevPageMove: moving forward, the panel x falls and the offset
            // rises, so the comparisons are reversed before the same snap to the exact target.
            if(-showPagePosition>=Mathf.Ceil(nextPagePanelPosX) || showPagePosition<=Mathf.Ceil(nextPageOffsetPosX))
            {
                //--Move End
                m_uiPVPWorldPanel.transform.localPosition=new Vector3(-showPagePosition,m_pvpWorldPanelPosY,0f);
                m_uiPVPWorldPanel.clipOffset=new Vector2(showPagePosition,0);
                break;
            }

            yield return null;
        }

        //Finished
        OnFinishedCallback();

        yield return null;
    }

    /// <summary>
    /// Raises the PVP guide click event.
    /// </summary>
    public void OnPVPGuideClick()
    {
        Application.OpenURL("https://game-guide.example/");
    }

    /// <summary>
    /// Raises the PVP battle enter click event.
    /// </summary>
    public void OnPVPBattleEnterClick()
    {
        // UIButton.current is the button whose click is being handled; the entry buttons are told
        // apart by the UIPVPWorldData set in SetPVPWorld.
        Transform currentButton=UIButton.current.transform;
        UIPVPWorldData uiPVPWorldData=currentButton.GetComponent<UIPVPWorldData>();
        m_pvpWorldData=uiPVPWorldData;
        if(null!=m_pvpWorldData)
        {
            //--Check Ready Pvp
            bool isReady=CheckPvpReady(m_pvpWorldData);

            if(isReady==true)
            {
                // Game mode, PVP row and play flag are set before the scene load so the PvpGame
                // scene can read them, and the current page is stored so the next SetMapPage
                // reopens it.
                SingletonMonoBehaviour<AppController>.Instance.GameMode=GameMode.Pvp;
                SingletonMonoBehaviour<AppController>.Instance.PvpIdx=m_pvpWorldData.m_pvpIdx;
                SingletonMonoBehaviour<AppController>.Instance.IsPvpGamePlay=true;
                //--Set PVP Reset Page
                SingletonMonoBehaviour<AppController>.Instance.PvpShowChannel=m_showPageCount;

                //--Load Scene
                SingletonMonoBehaviour<AppController>.Instance.LoadLevel("PvpGame");
            }
        }
    }

    private bool CheckPvpReady(UIPVPWorldData uiPVPWorldData)
    {
        bool isReady=false;

        // The checks run in a fixed order: gold, then equipment in use, then line length. The
        // first failure shows its message box and returns false, and a PVP index with no table row
        // returns false with no message.
        TBPvp pvpTable=SingletonMonoBehaviour<TableManager>.Instance.GetPvp(uiPVPWorldData.m_pvpIdx);
        if(null!=pvpTable)
        {
            string mbTitle=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_13");
            string mbMessage=string.Empty;

            //--Check Gold
            if(SingletonMonoBehaviour<AppController>.Instance.Gold<pvpTable.Admission)
            {
                //--Gold Item
                string goldString=SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_gold");
                // The gold message adds two line breaks before the quick going text. OK opens the
                // gold store, and both OK and Cancel set IsCheckDontCreateContents on the view
                // manager.
                mbMessage=SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety",new object[]{goldString})+"\n\n";

                //--Quick Going
                mbMessage+=SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");

                UIMessageBoxController.DelegateOk okDelegate=()=>
                {
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIGoldStore)",null,null);
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents=true;
                };

                UIMessageBoxController.DelegateCancel cancelDelegate=()=>
                {
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents=true;
                };

                SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(mbTitle,mbMessage,okDelegate,cancelDelegate,Global.MessageBoxType.message_ads_gold,0);

                return false;
            }

            //--Check Rod, Reel, FishLine
            EquipTool rodItem=SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
            EquipTool reelItem=SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
            EquipItem fishLineItem=SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());

            //--Check Item
            bool isItemCheck=true;
            string itemName=string.Empty;

            // Only the first unused item among rod, reel and line is named, in that order.
            if(rodItem.IsUse==false)
            {
                isItemCheck=false;
                itemName=SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_02");
            }
            else if(reelItem.IsUse==false)
            {
                isItemCheck=false;
                itemName=SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_03");
            }
            else if(fishLineItem.IsUse==false)
            {
                isItemCheck=false;
                itemName=SingletonMonoBehaviour<TableManager>.Instance.GetString("mybag_button_06");
            }

            if(isItemCheck==false)
            {
                mbMessage=itemName+"\n"+SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_06");

                UIMessageBoxController.DelegateOk okDelegate=()=>
                {
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents=true;
                };

                SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(mbTitle,mbMessage,okDelegate,null,Global.MessageBoxType.message_default,0);

                return false;
            }

            // With no fish line table row for the equipped line, the length test is skipped and
            // the entry counts as ready.
            TBFishLine fishLineTable=SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(fishLineItem.ItemIdx);
            if(fishLineTable!=null)
            {

                long myFishLineLength=fishLineTable.Length;
                long minPvpLength=pvpTable.LimitLength;

                // A 200 m line against a LimitLength of 300 is refused here, the same case that
                // SetPVPWorld marks with the red limit label.
                if(myFishLineLength<minPvpLength)
                {
                    mbMessage=SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_30");

                    UIMessageBoxController.DelegateOk okDelegate=()=>
                    {
                        SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents=true;
                    };

                    SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(mbTitle,mbMessage,okDelegate,null,Global.MessageBoxType.message_default,0);

                    return false;   
                }
            }

            isReady=true;
        }
        return isReady;
    }

    public void OnMatchUserInfoClick()
    {
        // The UIPVPWorldData was added to the record row in SetPVPWorldMyRecord, and searching
        // upward from the button finds it; it is passed to the popup under match_user_data.
        UIPVPWorldData uiPVPWorldData=UIButton.current.GetComponentInParent<UIPVPWorldData>();
        m_userInfoPvpWorldData=uiPVPWorldData;
        if(null!=m_userInfoPvpWorldData)
        {
            Dictionary<string, object> dic=new Dictionary<string, object>();
            dic.Add("match_user_data", m_userInfoPvpWorldData);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIPVPMatchUserPopup)",dic,null);
        }
    }

    /// <summary>
    /// Raises the center callback event.
    /// </summary>
    private void OnCenterCallback(GameObject gameObject)
    {
        if(null==gameObject)
        {
            return;
        }

        string centerObjectName=gameObject.name;
        // The page index is read from the digits after the prefix of the "PVPWorldPage"+i name set
        // in SetPVPWorld.
        m_dragPageCount=System.Convert.ToInt32(centerObjectName.Substring("PVPWorldPage".Length));
        SetDragPVPWorldName(m_dragPageCount);

        SetDragingButton();
    }

    //============ Common Function ============//
    private void SetDragingButton()
    {
        //Draging
        m_uiPrevButton.isEnabled=false;
        // Both buttons are disabled while the panel moves, so no second move starts mid-scroll;
        // OnFinishedCallback re-enables them.
        m_uiNextButton.isEnabled=false;
    }

    private void OnFinishedCallback()
    {
        // The page reached by the move becomes the resting page, and then the buttons are enabled
        // to match that page.
        m_showPageCount=m_dragPageCount;

        SetPVPWorldTopButton();
    }


    private void CheckBattleDataVersionCode()
    {
        // Records are kept only if they carry a pvp_battle_version_code equal to 1; a missing key
        // counts as 0, so those records are removed.
        string pvpBattleData=PlayerPrefs.GetString("pvp_battle_data_record");
        if(AppSettings.Instance.IsDebug==true)
        {
            Debug.Log("CheckBattleDataVersionCode start = " + pvpBattleData);
        }

        if(!string.IsNullOrEmpty(pvpBattleData))
        {
            IDictionary pvpBattleDataList=(IDictionary)MiniJSON.Json.Deserialize(pvpBattleData);
            IList pvpBattleRecordList=(IList)pvpBattleDataList["pvp_battle_record"];
            if(0<pvpBattleRecordList.Count)
            {
                //--Remove Old BattleData
                for(int i=pvpBattleRecordList.Count-1;0<=i;i--)
                {
                    // The list is walked from the end so that RemoveAt does not shift records
                    // still to be checked. For example, with records 0..2 where 0 and 2 are old,
                    // index 2 is removed first and index 0 keeps its place.
                    IDictionary pvpBattleRecordData=(IDictionary)pvpBattleRecordList[i];
                    long pvpVersionCodeData=1;
                    long pvpVersionCode=0;
                    if(pvpBattleRecordData.Contains("pvp_battle_version_code")==true)
                    {
                        pvpVersionCode=(long)pvpBattleRecordData["pvp_battle_version_code"];
                    }
                    if(pvpVersionCode==0 || pvpVersionCode!=pvpVersionCodeData)
                    {
                        pvpBattleRecordList.RemoveAt(i);
                    }
                }

                //--Set Battle Data
                if(0<pvpBattleRecordList.Count)
                {
                    // The remaining records are written back under the same key and root name, so
                    // SetPVPWorldMyRecord reads the pruned list.
                    Dictionary<string,object>battleRecordData=new Dictionary<string, object>();
                    battleRecordData.Add("pvp_battle_record",pvpBattleRecordList);
                    string battleData=MiniJSON.Json.Serialize(battleRecordData);
                    if(AppSettings.Instance.IsDebug==true)
                    {
                        Debug.Log("CheckBattleDataVersionCode end = " + battleData);
                    }
                    PlayerPrefs.SetString("pvp_battle_data_record",battleData);
                    PlayerPrefs.Save();
                }
                else
                {
                    if(AppSettings.Instance.IsDebug==true)
                    {
                        Debug.Log("CheckBattleDataVersionCode end");
                    }
                    // When every record was removed, the key holds an empty string, which
                    // SetPVPWorldMyRecord treats as no records.
                    PlayerPrefs.SetString("pvp_battle_data_record",string.Empty);
                    PlayerPrefs.Save();
                }
            }
            else
            {
                if(AppSettings.Instance.IsDebug==true)
                {
                    Debug.Log("CheckBattleDataVersionCode end");
                }
                // An empty array deletes the key outright; PlayerPrefs.GetString then returns an
                // empty string, which gives the no-record label.
                PlayerPrefs.DeleteKey("pvp_battle_data_record");
            }
        }
    }



}
