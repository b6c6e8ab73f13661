/*
 * Fills a PvP (player versus player) result screen once a catch succeeds: the caught fish, both
 * players' names and records, a win/lose/draw summary with reward, and the data a share screenshot
 * needs. CreateContents is the entry point. It resets every record label to placeholders, then
 * reads the intent dictionary by game mode, sending fish data to SetResultSuccessFish and the PvP
 * data to SetPvpRecord and SetResultVictory. The field m_fishGradeIdx is shared state:
 * CreateContents stores it from the fish data, and SetResultVictory reads it later to draw the
 * fish in the summary. Button handlers open the summary with an animation, start an image share,
 * or clear the match and return to the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvpResultSuccessController : ViewSegmentController {
    //--------------------------------------
    // Attribute
    //--------------------------------------
    public UILabel m_uiFishRare;
    public UILabel m_uiFishName;
    public UITexture m_uiFishIcon;
    public UILabel m_uiResultShow;
    public UILabel m_uiMatchUserWinner;
    public UILabel m_uiMatchUserName;
    public UILabel m_uiMatchUserBestRecord;
    public UILabel m_uiMatchUserCurRecord;
    public UILabel m_uiUserWinner;
    public UILabel m_uiUserName;
    public UILabel m_uiUserBestRecord;
    public UILabel m_uiUserCurRecord;

    //--------------------------------------
    private long m_fishGradeIdx;
    /// <summary>
    /// Prefab placed as a child under the winner's name label when a win or loss is shown; the
    /// placed copy is kept in m_tempWinEffect so the finish button can destroy it.
    /// </summary>
    public GameObject m_resultWinPaticle;

    //--------------------------------------
    //--------------------------------------
    // Win/Lose View
    //--------------------------------------
    public GameObject m_resultVictory;
    /// <summary>
    /// Child of m_resultVictory that ShowResultVictoryPopup shrinks and then bounces back to full
    /// size each time the summary opens.
    /// </summary>
    public GameObject m_resultVictoryToast;

    public UILabel m_resultCenterVS;
    public UILabel m_resultResultVS;
    public UILabel m_resultShare;
    public UILabel m_resultOk;

    //----------------------------
    public UITexture m_resultFishIcon;
    public UILabel m_resultFishName;
    public UILabel m_resultWinMessage;
    public UILabel m_resultMatchUserWinLose;
    public UILabel m_resultUserWinLose;
    public UILabel m_resultWinMatchedUserName;
    public UILabel m_resultLoseMatchedUserName;
    public UILabel m_resultWinUserName;
    public UILabel m_resultLoseUserName;

    //----------------------------
    public GameObject m_resultMatchUser;
    /// <summary>
    /// Reward labels are shown only beside the winner and read "+" and the pot from
    /// SetResultVictory; on a draw both stay hidden.
    /// </summary>
    public UILabel m_resultMatchUserWinReward;
    public GameObject m_resultUser;
    public UILabel m_resultUserWinReward;

    //--------------------------------------
    // CaptureScreen
    //--------------------------------------
    public UILabel m_uiScreenShotTitle;
    /// <summary>
    /// The user picture and nickname are set during CreateContents so they are ready before any
    /// share capture starts.
    /// </summary>
    public UITexture m_uiScreenShotUserImage;
    public UILabel m_uiScreenShotNickName;

    //--------------------------------------
    private GameObject m_tempWinEffect;

    //--------------------------------------
    private void Start() {
        // Fixed caption for the button that opens the win/lose summary.
        m_uiResultShow.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_result_list_01");
    }

    //--------------------------------------
    /** @breif 컨텐츠 생성 */
    public override void CreateContents(Dictionary<string, object> intent, OnIntentCallBack intentCallBack) {
        // The Intent property read below belongs to the base class and is checked only after this
        // base call.
        base.CreateContents(intent, intentCallBack);

        // Placeholders are written first, so any record the PvP data leaves out, or a mode with no
        // PvP data, still shows "---" rather than stale text.
        ReSetResultSuccessInfo();

        if (null != Intent) {
            // Pvp and Test modes differ only in which key holds the fish grade; any other mode
            // skips all result data and only sets the screenshot fields below.
            GameMode gameMode = SingletonMonoBehaviour<AppController>.Instance.GameMode;
            if (GameMode.Pvp == gameMode) {
                if (Intent.ContainsKey("fishing_throw_data")) {
                    FishingThrowData fishingThrowData = (FishingThrowData)Intent["fishing_throw_data"];
                    SetResultSuccessFish(fishingThrowData);
                    // The grade must be stored before SetResultVictory runs a few lines down,
                    // because that method looks the fish up from this field and not from its
                    // argument. If the key is missing, the field keeps whatever value it held
                    // before.
                    m_fishGradeIdx = fishingThrowData.m_fishGradeIdx;
                }

                if (Intent.ContainsKey("pvp_throw_data")) {
                    PvpThrowData pvpThrowData = (PvpThrowData)Intent["pvp_throw_data"];
                    SetPvpRecord(pvpThrowData);
                    SetResultVictory(pvpThrowData);
                }
            }
            else if (GameMode.Test == gameMode) {
                if (Intent.ContainsKey("test_throw_data")) {
                    TestThrowData testThrowData = (TestThrowData)Intent["test_throw_data"];
                    // Passing null for the first argument makes SetResultSuccessFish fall through
                    // to the test data's grade.
                    SetResultSuccessFish(null, testThrowData);
                    m_fishGradeIdx = testThrowData.m_fishGradeIdx;
                }

                if (Intent.ContainsKey("pvp_throw_data")) {
                    PvpThrowData pvpThrowData = (PvpThrowData)Intent["pvp_throw_data"];
                    SetPvpRecord(pvpThrowData);
                    SetResultVictory(pvpThrowData);
                }
            }
        }

        // 스크린캡쳐 유저이미지 셋팅
        if (!string.IsNullOrEmpty(SingletonMonoBehaviour<AppController>.Instance.PFImg)) {
            // The download fills the screenshot texture later, so the image may appear after this
            // method has returned.
            SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture(SingletonMonoBehaviour<AppController>.Instance.PFImg, m_uiScreenShotUserImage);
        }
        m_uiScreenShotNickName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;

        // 스크린캡쳐 타이틀 셋팅
        string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("gamename_01");
        // An empty string from the table falls back to the fixed game title.
        if (string.Empty != title) {
            m_uiScreenShotTitle.text = title;
        } else {
            m_uiScreenShotTitle.text = "Fishing Time";
        }
    }

    /** @brief ResultSuccess */
    private void ReSetResultSuccessInfo() {
        m_uiMatchUserWinner.text = string.Empty;
        m_uiMatchUserName.text = "---";
        // Each placeholder is a table string plus a "---" suffix; SetPvpRecord replaces only the
        // parts it has positive numbers for.
        m_uiMatchUserBestRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " : ---";
        m_uiMatchUserCurRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_18") + " ---";

        m_uiUserWinner.text = string.Empty;
        m_uiUserName.text = "---";
        m_uiUserBestRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " : ---";
        m_uiUserCurRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_18") + " ---";
    }

    /// <summary>
    /// 잡은 물고기 워터마크 보여주기
    /// </summary>
    private void SetResultSuccessFish(FishingThrowData fishingThrowData, TestThrowData testThrowData = null) {
        // Chooses the grade from whichever argument is non-null, checking the live fishing data
        // first. With both null it returns early and leaves the fish labels untouched.
        long fishGradeIdx = 0L;

        if (null != fishingThrowData) {
            fishGradeIdx = fishingThrowData.m_fishGradeIdx;
        }
        else if (null != testThrowData) {
            fishGradeIdx = testThrowData.m_fishGradeIdx;
        }
        else {
            return;
        }

        // Two-step lookup, grade to fish; if either table row is missing, the rare, name and icon
        // keep their earlier values.
        TBFishGrade tbFishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIdx);
        if (null != tbFishGrade) {
            TBFish tbFish = SingletonMonoBehaviour<TableManager>.Instance.GetFish(tbFishGrade.FishIdx);
            if (null != tbFish) {
                m_uiFishRare.text = Util.GetRare((int)tbFish.Rare);
                m_uiFishName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFish.NameCode);
                m_uiFishIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadFishUIIcon(tbFish.Idx);
            }
        }
    }

    /// <summary>
    /// 대결기록 셋팅
    /// </summary>
    private void SetPvpRecord(PvpThrowData pvpThrowData) {
        // Fills the two record rows, the opponent's and the local player's, from the match outcome
        // string. Names are set for every outcome, but the winner tag, the win sound and the
        // records depend on the state.
        m_uiMatchUserName.text = pvpThrowData.m_pvpMatchUserName;
        m_uiUserName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;

        string state = pvpThrowData.m_pvpResultState;

        // "win" and "youwin" are both counted as a local win; the tag and the sound go on the
        // user's row.
        if (state == Global.PvpStateType.win.ToString() || state == Global.PvpStateType.youwin.ToString()) { // upper:나, down:상대
            m_uiUserWinner.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_32");

            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("pvp_win");

            // 기록 셋팅 - 상대
            if (0 < pvpThrowData.m_pvpMatchedUserBestRecord) {
                m_uiMatchUserBestRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " : " + pvpThrowData.m_pvpMatchedUserBestRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
            }

            // 기록 셋팅 - 나
            if (0 < pvpThrowData.m_pvpUserBestRecord) {
                m_uiUserBestRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " : " + pvpThrowData.m_pvpUserBestRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
            }
            // Only the winner's current record is written; in this branch the opponent's current
            // record keeps its placeholder.
            if (0 < pvpThrowData.m_pvpUserCurrentRecord) {
                m_uiUserCurRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_18") + " " + pvpThrowData.m_pvpUserCurrentRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
            }
        }
        else if (state == Global.PvpStateType.lose.ToString()) { // upper:나, down:상대
            // On a loss the winner tag goes on the opponent's row, and only the opponent's current
            // record is filled below. No sound plays in this branch.
            m_uiMatchUserWinner.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_32");

            // 기록 셋팅 - 상대
            if (0 < pvpThrowData.m_pvpMatchedUserBestRecord) {
                m_uiMatchUserBestRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " : " + pvpThrowData.m_pvpMatchedUserBestRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
            }
            if (0 < pvpThrowData.m_pvpMatchedUserCurrentRecord) {
                m_uiMatchUserCurRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_18") + " " + pvpThrowData.m_pvpMatchedUserCurrentRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
            }

            // 기록 셋팅 - 나
            if (0 < pvpThrowData.m_pvpUserBestRecord) {
                m_uiUserBestRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " : " + pvpThrowData.m_pvpUserBestRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
            }
        }
        else if (state == Global.PvpStateType.draw.ToString()) {
            // 기록 셋팅 - 상대
            if (0 < pvpThrowData.m_pvpMatchedUserBestRecord) {
                m_uiMatchUserBestRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " : " + pvpThrowData.m_pvpMatchedUserBestRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
            }

            // 기록 셋팅 - 나
            if (0 < pvpThrowData.m_pvpUserBestRecord) {
                m_uiUserBestRecord.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_07") + " : " + pvpThrowData.m_pvpUserBestRecord.ToString() + SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_16");
            }
        }
    }


    public void OnPvpFinishClick() {
        // Local PvP play is reset, and the win effect is destroyed at once, before the lobby scene
        // is loaded.
        SingletonMonoBehaviour<PvpLocalPlayManager>.Instance.ResetPvpLocalPlay();

        if (null != m_tempWinEffect) {
            NGUITools.DestroyImmediate(m_tempWinEffect);
        }

        SingletonMonoBehaviour<AppController>.Instance.LoadLevel(Global.SceneType.Lobby.ToString());
    }

    public void OnPvpShareClick() {
        OpenImageShare();
    }

    private void OpenImageShare() {
        // Both share texts come from the string table; the store URL is taken from AppController.
        string msg = SingletonMonoBehaviour<TableManager>.Instance.GetString("facebook_rink_text_01");
        string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("facebook_rink_text_02");

        // 스크린캡쳐 타이틀 show
        m_uiScreenShotTitle.gameObject.SetActive(true);

        SingletonMonoBehaviour<AppController>.Instance.ShareImage(SingletonMonoBehaviour<AppController>.Instance.StoreUrl, msg, title, CaptureScreenShotCallBack);
    }

    private void CaptureScreenShotCallBack() {
        // 스크린캡쳐 타이틀 hide
        m_uiScreenShotTitle.gameObject.SetActive(false);
    }

    //----------------------------
    public void OnResultShowClick() {
        ShowResultVictoryPopup();
    }
    //----------------------------
    private void ShowResultVictoryPopup() {
        // The panel is switched on before the tween, so the toast is visible while it animates.
        m_resultVictory.SetActive(true);

        // The toast starts at 70% scale, and the tween below takes it to full scale in 0.5 s with
        // a bounce ease. Setting ignoretimescale keeps it moving even when Time.timeScale is 0.
        m_resultVictoryToast.transform.localScale = Vector3.one * 0.7f;

        Hashtable args = new Hashtable();
        args.Add("scale", Vector3.one);
        args.Add("time", 0.5f);
        args.Add("easetype", iTween.EaseType.easeOutBounce);
        args.Add("looptype", iTween.LoopType.none);
        args.Add("ignoretimescale", true);

        iTween.ScaleTo(m_resultVictoryToast, args);
    }

    /// <summary>
    /// 대결기록 셋팅
    /// </summary>
    private void SetResultVictory(PvpThrowData pvpThrowData) {
        // The summary starts hidden and is shown only by OnResultShowClick; this method just fills
        // it.
        m_resultVictory.SetActive(false);
        GameObject effObj = null;

        // Set Button Message
        m_resultCenterVS.text = "VS";
        m_resultResultVS.text = "VS";
        m_resultShare.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_01");
        m_resultOk.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_message_03");

        // Set Fish
        TBFishGrade tbFishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(m_fishGradeIdx);
        if (null != tbFishGrade) {
            TBFish tbFish = SingletonMonoBehaviour<TableManager>.Instance.GetFish(tbFishGrade.FishIdx);
            if (null != tbFish) {
                m_resultFishName.text = SingletonMonoBehaviour<TableManager>.Instance.GetString(tbFish.NameCode);
                m_resultFishIcon.mainTexture = SingletonMonoBehaviour<ResourceManager>.Instance.LoadFishUIIcon(tbFish.Idx);
            }
        }

        // Set Win & Lose
        string winMessage = string.Empty;
        string winUserLoseMatchUsermessage = string.Empty;
        string loseUserWinMatchUserMessage = string.Empty;
        string state = pvpThrowData.m_pvpResultState;
        // Each outcome turns on either a "win" or a "lose" copy of each name label and shows the
        // reward only beside the winner. The three messages default to empty, so a draw leaves the
        // headline empty and an unmatched state leaves all three empty.
        if (state == Global.PvpStateType.win.ToString() || state == Global.PvpStateType.youwin.ToString()) { // upper:나, down:상대
            m_resultWinMatchedUserName.gameObject.SetActive(false);
            m_resultLoseMatchedUserName.gameObject.SetActive(true);
            m_resultWinUserName.gameObject.SetActive(true);
            m_resultLoseUserName.gameObject.SetActive(false);

            m_resultMatchUserWinReward.gameObject.SetActive(false);
            m_resultUserWinReward.gameObject.SetActive(true);

            // The headline takes the local player's name as a format argument.
            winMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_01", SingletonMonoBehaviour<AppController>.Instance.PFName);
            winUserLoseMatchUsermessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_04");
            loseUserWinMatchUserMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_02");

            // The particle is parented to the user's win-name label, raised 60 units and turned
            // 90° on X.
            effObj = NGUITools.AddChild(m_resultWinUserName.gameObject, m_resultWinPaticle);
            effObj.transform.localPosition = new Vector3(0f, 60.0f, 0f);
            effObj.transform.localEulerAngles = new Vector3(90f, 0f, 0f);

            if (null != effObj) {
                m_tempWinEffect = effObj;
            }
        }
        else if (state == Global.PvpStateType.lose.ToString()) { // upper:상대, down:나
            m_resultWinMatchedUserName.gameObject.SetActive(true);
            m_resultLoseMatchedUserName.gameObject.SetActive(false);
            m_resultWinUserName.gameObject.SetActive(false);
            m_resultLoseUserName.gameObject.SetActive(true);

            m_resultMatchUserWinReward.gameObject.SetActive(true);
            m_resultUserWinReward.gameObject.SetActive(false);

            winMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_03", SingletonMonoBehaviour<AppController>.Instance.PFName);
            // The message keys are swapped against the win branch, so the opponent's row gets the
            // winning text.
            winUserLoseMatchUsermessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_02");
            loseUserWinMatchUserMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_04");

            effObj = NGUITools.AddChild(m_resultWinMatchedUserName.gameObject, m_resultWinPaticle);
            effObj.transform.localPosition = new Vector3(0f, 60.0f, 0f);
            effObj.transform.localEulerAngles = new Vector3(90f, 0f, 0f);

            if (null != effObj) {
                m_tempWinEffect = effObj;
            }
        }
        else if (state == Global.PvpStateType.draw.ToString()) {
            m_resultWinMatchedUserName.gameObject.SetActive(false);
            m_resultLoseMatchedUserName.gameObject.SetActive(true);
            m_resultWinUserName.gameObject.SetActive(false);
            m_resultLoseUserName.gameObject.SetActive(true);

            m_resultMatchUserWinReward.gameObject.SetActive(false);
            m_resultUserWinReward.gameObject.SetActive(false);

            // Both rows get the same draw message, and no particle is created.
            winUserLoseMatchUsermessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_08");
            loseUserWinMatchUserMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_08");
        }

        m_resultWinMessage.text = winMessage;
        m_resultMatchUserWinLose.text = winUserLoseMatchUsermessage;
        m_resultUserWinLose.text = loseUserWinMatchUserMessage;

        // Both the win and the lose copy of each name receive the same text; the SetActive calls
        // above decide which one is seen.
        m_resultWinMatchedUserName.text = pvpThrowData.m_pvpMatchUserName;
        m_resultLoseMatchedUserName.text = pvpThrowData.m_pvpMatchUserName;
        m_resultWinUserName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;
        m_resultLoseUserName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;

        long pvpCommission = SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("pvp_commission");
        long admission = 0L;

        // The reward is the doubled entry fee minus that amount divided by the global
        // "pvp_commission" value, using integer division. For example, an admission of 100 and a
        // commission of 10 give 200 − 200/10 = 180, shown as "+180". With no PvP table row, the
        // admission stays 0.
        TBPvp tbPvp = SingletonMonoBehaviour<TableManager>.Instance.GetPvp(SingletonMonoBehaviour<AppController>.Instance.PvpIdx);
        if (null != tbPvp) {
            long _admission = tbPvp.Admission * 2L;
            long _pvpCommission = SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("pvp_commission");

            _admission = _admission - (_admission / _pvpCommission);
            admission = _admission;
        }

        // With a non-positive pot the reward labels are not rewritten and keep their earlier text.
        if (0L < admission) {
            m_resultMatchUserWinReward.text = "+" + Util.GetComma(admission);
            m_resultUserWinReward.text = "+" + Util.GetComma(admission);
        }

        // Set Match User
        UITexture UserImage1 = Util.GetComponentInChildren<UITexture>(m_resultMatchUser, "Texture(UserImage)");
        UISprite DefaultImage1 = Util.GetComponentInChildren<UISprite>(m_resultMatchUser, "Sprite(DefaultImage)");
        UILabel UserName1 = Util.GetComponentInChildren<UILabel>(m_resultMatchUser, "Label(UserName)");
        UserName1.text = pvpThrowData.m_pvpMatchUserName;

        if (string.IsNullOrEmpty(pvpThrowData.m_pvpMatchUserImageUrl)) {
            DefaultImage1.gameObject.SetActive(true);
            UserImage1.gameObject.SetActive(false);
        }
        else {
            DefaultImage1.gameObject.SetActive(false);
            UserImage1.gameObject.SetActive(true);
            SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture(pvpThrowData.m_pvpMatchUserImageUrl, UserImage1);
        }

        // Set User
        UITexture UserImage = Util.GetComponentInChildren<UITexture>(m_resultUser, "Texture(UserImage)");
        UISprite DefaultImage = Util.GetComponentInChildren<UISprite>(m_resultUser, "Sprite(DefaultImage)");
        UILabel UserName = Util.GetComponentInChildren<UILabel>(m_resultUser, "Label(UserName)");
        UserName.text = SingletonMonoBehaviour<AppController>.Instance.PFName;

        if (string.IsNullOrEmpty(SingletonMonoBehaviour<AppController>.Instance.PFImg)) {
            DefaultImage.gameObject.SetActive(true);
            UserImage.gameObject.SetActive(false);
        }
        else {
            DefaultImage.gameObject.SetActive(false);
            UserImage.gameObject.SetActive(true);
            SingletonMonoBehaviour<GameServer>.Instance.DownloadTexture(SingletonMonoBehaviour<AppController>.Instance.PFImg, UserImage);
        }
    }
}
