/*
 * Drives an in-game tutorial as a state machine over TutorialStates. ShowTutorial builds the
 * tutorial panel once from a resource prefab, caches its child widgets and wires its buttons, then
 * sets the state and calls TutorialStep. TutorialStep hides every overlay through SetDefault and
 * runs the single handler for that state. Each handler shows a speech bubble whose table text is
 * typed out by a TypewriterEffect, may place a focus frame around the object whose tag equals the
 * state name, and toggles the input blockers. The next button calls NextStep, which advances by
 * incrementing the enum, so the enum's member order is the tutorial script.
 * AppController.TutorialStep is the shared progress value: below 2 the tutorial runs, and start,
 * skip and reward requests go to the server, with callbacks that end in TutorialDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Toast = Global.ToastType;


/// <summary>
/// 튜토리얼 매니저
/// </summary>
public class TutorialManager : SingletonMonoBehaviour<TutorialManager>
{

    /// <summary>
    /// 튜토리얼 상태
    /// </summary>
    public TutorialStates m_tutorialStates = TutorialStates.StartClick;
    /// <summary>
    /// Incremented each time FishingResultFailInfo runs and never reset in this class, so it
    /// accumulates over every failed result while this manager lives.
    /// </summary>
    private long m_resultFailCount = 0L;
    /// <summary>
    /// Retry limit. While m_resultFailCount is at most this value (5), a failure restarts the
    /// fight, so the sixth failure is the first that sends the player to the Lobby instead.
    /// </summary>
    private long m_resultFailCompareCount = 5L;

    /// <summary>
    /// Tag of the UI root whose child UICamera becomes the parent of the instantiated tutorial
    /// panel.
    /// </summary>
    private const string UIROOT_TUTORIAL = "UirootCommon";
    private const string TUTORIAL_MAIN = "Panel(Tutorial)";

    [SerializeField]
    private bool m_isCheckTutorial = false;
    /// <summary>
    /// True while the tutorial is running. SetCheckTutorial recomputes it from
    /// AppController.TutorialStep on every step, and TutorialDestroy, TutorialFinishPoint and
    /// SetDefaultTutorialEnd clear it.
    /// </summary>
    public bool IsCheckTutorial
    {
        set { m_isCheckTutorial = value; }
        get { return m_isCheckTutorial; }
    }


    /* 
     * Instances
     */

    [SerializeField]
    public GameObject m_tutorialPanel;

    // All Block
    public GameObject m_allBlock;

    // Block
    public GameObject m_block;

    // Next
    public GameObject m_touchNext;

    // Tutorial Popup
    public GameObject m_tutorialPopup;
    /// <summary>
    /// Popup labels used only by StartClick, which fills them from the string table each time that
    /// step runs.
    /// </summary>
    public UILabel m_uiTitle;
    public UILabel m_uiInfo;
    public UILabel m_uiStart;
    public UILabel m_uiSkip;

    // Tutorial Info
    public GameObject m_tutorialInfoType01;
    public UILabel m_uiInfoType01;
    public UILabel m_uiTouchText01;
    public TypewriterEffect m_typewriterEffect01;
    /// <summary>
    /// True while bubble 01's text is still typing. NextStep reads it to decide whether a press
    /// completes the text or advances the state, and typewriterEffect01CallBack clears it.
    /// </summary>
    public bool m_isTypeWriterEffectFinishCheck01;

    /// <summary>
    /// Only one model of each Korea/global pair is shown; SetModel picks which one from the app
    /// language.
    /// </summary>
    public GameObject m_koreaModel01;
    public GameObject m_globalModel01;

    // Tutorial Info
    public GameObject m_tutorialInfoType02;
    public UILabel m_uiInfoType02;
    public UILabel m_uiTouchText02;
    public TypewriterEffect m_typewriterEffect02;
    /// <summary>
    /// Same still-typing role as the 01 flag, for bubble 02.
    /// </summary>
    public bool m_isTypeWriterEffectFinishCheck02;

    public GameObject m_koreaModel02;
    public GameObject m_globalModel02;

    // Tutorial Info
    public GameObject m_tutorialInfoType03;
    public UILabel m_uiInfoType03;
    public UILabel m_uiTouchText03;
    public TypewriterEffect m_typewriterEffect03;
    /// <summary>
    /// Same still-typing role, for bubble 03. Its callback also removes the next button while the
    /// state is FishingThrowTab.
    /// </summary>
    public bool m_isTypeWriterEffectFinishCheck03;
    public GameObject m_koreaModel03;
    public GameObject m_globalModel03;

    // Fishing Throw Info
    public GameObject m_fishingThrowInfo;
    /// <summary>
    /// Filled by FishingThrowInfo with the miss, good and perfect casting percentages from the
    /// global table.
    /// </summary>
    public UILabel m_uiFishingThrowInfo01;
    public UILabel m_uiFishingThrowInfo02;
    public UILabel m_uiFishingThrowInfo03;

    // Fish Info
    public GameObject m_fishInfo;

    // Fish State Info
    public GameObject m_fishStateInfo;
    /// <summary>
    /// Fish-state legend labels, filled from tutorial_fishfeel_01 through tutorial_fishfeel_11 in
    /// FishStateInfo.
    /// </summary>
    public UILabel m_uiCrazy;
    public UILabel m_uiHardCrazy;
    public UILabel m_uiRun;
    public UILabel m_uiStun;
    public UILabel m_uiGroggy;
    public UILabel m_uiProvocation;
    public UILabel m_uiKeep;
    public UILabel m_uiDive;
    public UILabel m_uiSlow;
    public UILabel m_uiSplashWater;
    public UILabel m_uiJump;

    // Toast
    public GameObject m_uiToast;
    /// <summary>
    /// Shows the refight message from the table first, then the countdown digits that Update
    /// writes.
    /// </summary>
    public UILabel m_uiToastMessage;
    /// <summary>
    /// Unscaled seconds since the last countdown tick. Update adds Time.unscaledDeltaTime, so this
    /// keeps advancing while Time.timeScale is 0.
    /// </summary>
    private float m_nextDeltaTime;
    /// <summary>
    /// Number of countdown ticks already shown, from 0 to 3. Update displays 4 minus this value.
    /// </summary>
    private int m_restartCount;
    /// <summary>
    /// Set by FinishWait and cleared by Update when the countdown ends. Update does nothing while
    /// it is false.
    /// </summary>
    private bool m_startCount;

    // Focus
    public GameObject m_focus;
    /// <summary>
    /// Handlers that use the focus group turn this on or off per state. StartButtonClick and
    /// FishingHookInfo leave it inactive.
    /// </summary>
    public GameObject m_touchBlock;
    /// <summary>
    /// The focus sprite size and the offsets of the four edge sprites are computed from the target
    /// widget in SetFocusSprite.
    /// </summary>
    public UIWidget m_uiFocus;
    public UIWidget m_uiLine;
    public UIWidget m_uiFocusDown;
    public UIWidget m_uiFocusUp;
    public UIWidget m_uiFocusLeft;
    public UIWidget m_uiFocusRight;
    /// <summary>
    /// Set to true only when the FinishWait countdown completes; this class never clears it.
    /// </summary>
    public bool m_isCheckFishingWait;

    // 진행 단계
    [SerializeField]
	private long m_finishTutorialCount = 2L;
    /// <summary>
    /// Fish grade index that SetGameRootViewController writes into the game view controller's test
    /// throw data for the tutorial.
    /// </summary>
    [SerializeField]
    private long m_tutorialFishGradeIdx = 20001L; 

	/// <summary>
	/// Step value sent with the start packet when the locally stored step is above 1.
	/// </summary>
	private long m_proceedingCount = 1L;
    /// <summary>
    /// 낚시 뷰 컨트롤러
    /// </summary>
    GameRootViewController m_gameRootViewController;
    /// <summary>
    /// 시작
    /// </summary>
    void Start()
    {
        // Replaces the serialized finish step with the tutorial_finish_step table value. Skip,
        // reward and TutorialDestroy all send or store this number, so the replacement must happen
        // before any of them runs.
        this.m_finishTutorialCount = TableManager.Instance.GetGlobal("tutorial_finish_step");

    }

    /// <summary>
    /// 선언
    /// </summary>
    void SetGameRootViewController()
    {
        // Resolves the controller only once per manager. FightSkillInfo, FightSkillUseInfo and the
        // retry branch of NextStep use the cached reference directly, so ReadyEquipStart, which
        // calls this method, must have run earlier.
        if (m_gameRootViewController == null)
        {
            var topViewController = ViewControllerManager.Instance.GetTopViewController();
            // Explicit cast: the top view controller must be a GameRootViewController here, or the
            // cast throws InvalidCastException.
            m_gameRootViewController = (GameRootViewController)topViewController;

            // 튜토리얼 전용 유저 등급으로 잠시 변경
            m_gameRootViewController.m_testThrowData.m_fishGradeIdx =  m_tutorialFishGradeIdx;
        }
    }

    /// <summary>
    /// 기본값 셋팅
    /// </summary>
    public void SetDefault()
    {
        // The full-screen blocker stays up while a step is being set up, and each handler lowers
        // it at its end. In FinishWait and ResultFailRestart it starts out lowered.
        if (m_tutorialStates == TutorialStates.FinishWait || m_tutorialStates == TutorialStates.ResultFailRestart)
        {
            m_allBlock.SetActive(false);
        }
        else
        {
            m_allBlock.SetActive(true);
        }

        // Hides every overlay so each handler starts from a blank panel and enables only what its
        // step needs.
        m_block.SetActive(false);
        m_touchNext.SetActive(false);
        m_tutorialPopup.SetActive(false);

        m_tutorialInfoType01.SetActive(false);
        m_tutorialInfoType02.SetActive(false);
        m_tutorialInfoType03.SetActive(false);

        m_fishingThrowInfo.SetActive(false);
        m_fishInfo.SetActive(false);
        m_fishStateInfo.SetActive(false);
        m_uiToast.SetActive(false);
        m_focus.SetActive(false);
    }

    /// <summary>
    /// 시작 버튼 클릭
    /// </summary>
    public void OnTutorialStartClick()
    {
        long tutorialStep = AppController.Instance.TutorialStep;
        // A stored step of 0 or 1 loads the Game scene in test mode at once. A step above 1 first
        // reports m_proceedingCount to the server, and the scene loads only in the callback.
        if (tutorialStep <= 1)
        {
            SetDefault();

            // The game mode is set before the scene load, so the Game scene starts in test mode.
            AppController.Instance.GameMode = GameMode.Test;
            AppController.Instance.LoadLevel("Game");
        }
        else
        {
            var uIdx = AppController.Instance.UIdx;
            var admitCode = AppController.Instance.AdmitCode;
            Brateto.Network.Packet.Tutorial(uIdx, admitCode, m_proceedingCount, StartTutorialCallBack);
        }

    }

    /// <summary>
    /// 튜토리얼 시작 콜백
    /// </summary>
    void StartTutorialCallBack(System.Collections.IDictionary json)
    {
        long code = (long)json["code"];
        // A code of 1000 counts as success in every callback here. Any other code abandons the
        // tutorial through TutorialDestroy instead of loading the game.
        if (code == 1000L)
        {
            SetDefault();

            AppController.Instance.GameMode = GameMode.Test;
            AppController.Instance.LoadLevel("Game");
        }
        else    // 서버 실패
        {
            TutorialDestroy();
        }
    }

     /// <summary>
    /// 스킵 버튼 클릭
    /// </summary>
    public void OnTutorialSkipClick()
    {
        var uIdx = AppController.Instance.UIdx;
        var admitCode = AppController.Instance.AdmitCode;
        
        // Reports the finish step so the server records the tutorial as done. This method serves
        // the skip and cancel buttons and is also called by SetDefaultTutorialEnd.
        Brateto.Network.Packet.Tutorial(uIdx, admitCode, m_finishTutorialCount, SkipTutorialCallBack);
    }

    /// <summary>
    /// 튜토리얼 스킵 콜백
    /// </summary>
    void SkipTutorialCallBack(System.Collections.IDictionary json)
    {
        long code = (long)json["code"];
        // Both branches end the tutorial the same way, so a failed skip packet still closes it
        // locally and stores the finish step.
        if (code == 1000L)
        {
            TutorialDestroy();
        }
        else     // 서버 실패
        {
            TutorialDestroy();
        }
    }


    /// <summary>
    /// 튜토리얼 보상 전에 종료 패킷 보내기
    /// </summary>
    void TutorialRewardFinish()
    {
        var uIdx = AppController.Instance.UIdx;
        var admitCode = AppController.Instance.AdmitCode;
        // First of two chained requests. The reward request is sent only after the server accepts
        // this finish step.
        Brateto.Network.Packet.Tutorial(uIdx, admitCode, m_finishTutorialCount, TutorialRewardFinishCallBack);
    }

    /// <summary>
    /// 튜토리얼 보상 전에 종료 패킷 보내기 - 콜백
    /// </summary>
    void TutorialRewardFinishCallBack(System.Collections.IDictionary json)
    {
        long code = (long)json["code"];
        if (code == 1000L)
        {
            var uIdx = AppController.Instance.UIdx;
            var admitCode = AppController.Instance.AdmitCode;
            // Second request of the chain. Its callback shows the completion toast on success.
            Brateto.Network.Packet.TutorialReward(uIdx, admitCode, TutorialRewardCallBack);
        }
        else     // 서버 실패
        {
            TutorialDestroy();
        }
    }    

    /// <summary>
    /// 튜토리얼 보상받기 콜백
    /// </summary>
    void TutorialRewardCallBack(System.Collections.IDictionary json)
    {
        long code = (long)json["code"];
        if (code == 1000L)
        {

            // The completion message comes from the string table and is shown through the view
            // controller's toast only after the reward succeeds.
            string m_finishTutorialText = TableManager.Instance.GetString("tutorial_finish_text");
            ViewControllerManager.Instance.ShowToast(m_finishTutorialText, Toast.toast_default); 

            TutorialDestroy();
        }
        else     // 서버 실패
        {
            // On failure the panel is destroyed first, and then the error handler receives the
            // server response.
            TutorialDestroy();
            
            AppController.Instance.DefaultErrorHandler(json);
        }        
    }


    /// <summary>
    /// 튜토리얼 Destroy
    /// </summary>
    void TutorialDestroy()
    {
        // Re-enables the Android back button that SetCheckTutorialAndroidBackButton disabled
        // during the tutorial.
        ViewControllerManager.Instance.IsCheckDontAndroidBackButton = false;
        // Storing the finish step locally makes later SetCheckTutorial calls treat the tutorial as
        // done, provided the table value is 2 or more.
        AppController.Instance.TutorialStep = m_finishTutorialCount;
        m_tutorialPanel.SetActive(false);
        IsCheckTutorial = false;

        // Destroy takes effect at the end of the frame. After that the field compares equal to
        // null, so the next ShowTutorial builds a fresh panel and wires its buttons again.
        if(m_tutorialPanel != null)
            Destroy(m_tutorialPanel);
    }


    /// <summary>
    /// 튜토리얼 체크
    /// </summary>
    public void SetCheckTutorial()
    {
        long tutorialStep = AppController.Instance.TutorialStep;

        // The threshold is the literal 2, so steps 0 and 1 mean the tutorial is still running.
        // This check does not read m_finishTutorialCount.
        if (tutorialStep < 2L)
        {
            IsCheckTutorial = true;
        }
        else
        {
            IsCheckTutorial = false;
        }
    }

    /// <summary>
    /// Blocks the Android back button using the same step test as SetCheckTutorial. TutorialStep
    /// calls both methods on every step.
    /// </summary>
    public void SetCheckTutorialAndroidBackButton()
    {
        long tutorialStep = AppController.Instance.TutorialStep;

        if (tutorialStep < 2L)
        {
            ViewControllerManager.Instance.IsCheckDontAndroidBackButton = true;
        }
        else
        {
            ViewControllerManager.Instance.IsCheckDontAndroidBackButton = false;
        }
    }

    /// <summary>
    /// 튜토리얼 스텝 진행 
    /// </summary>
    public void NextStep()
    {
        // A true flag means the bubble's text is still typing, so this press only completes the
        // text, and the state advances on a later press once the flag is false. Bubbles are
        // checked in the order 01, 02, 03, and only a bubble that is active counts.
        if (m_tutorialInfoType01.activeSelf && m_isTypeWriterEffectFinishCheck01)
        {
            m_isTypeWriterEffectFinishCheck01 = false;
            m_typewriterEffect01.Finish();

            // In these states the next button is removed once the text is complete, so leaving
            // them does not go through the next button.
            if (m_tutorialStates == TutorialStates.StartButtonClick || m_tutorialStates == TutorialStates.FishingHookInfo)
            {
                m_touchNext.SetActive(false);
            }
        }
        else if (m_tutorialInfoType02.activeSelf && m_isTypeWriterEffectFinishCheck02)
        {
            m_isTypeWriterEffectFinishCheck02 = false;
            m_typewriterEffect02.Finish();
        }
        else if (m_tutorialInfoType03.activeSelf && m_isTypeWriterEffectFinishCheck03)
        {
            m_isTypeWriterEffectFinishCheck03 = false;
            m_typewriterEffect03.Finish();

            if (m_tutorialStates == TutorialStates.FishingThrowTab)
            {
                m_touchNext.SetActive(false);
            }
        }
        else
        {
            // Reached only when no active bubble is still typing.
            if (m_tutorialStates == TutorialStates.FishingResultFailInfo)
            {
                // Example: on the first through fifth failure m_resultFailCount is 1 to 5, which
                // is at most 5, so the game is told to change state and ResultFailRestart is
                // shown. On the sixth failure, 6 exceeds 5 and the player is sent to the Lobby.
                if (m_resultFailCount <= m_resultFailCompareCount)
                {
                    m_gameRootViewController.TutorialChangeStateEvent();
                    ShowTutorial(TutorialStates.ResultFailRestart);
                }
                else
                {
                    // ChangeLobbyPoint is stored before the scene load. TutorialStep has no case
                    // for it.
                    m_tutorialStates = TutorialStates.ChangeLobbyPoint;
                    AppController.Instance.LoadLevel("Lobby");
                }
            }
            else if (m_tutorialStates == TutorialStates.FishingResultSuccessInfo)
            {
                m_tutorialStates = TutorialStates.ChangeLobbyPoint;
                AppController.Instance.LoadLevel("Lobby");
            }
            else
            {
                // Advances by enum value, so the declaration order of TutorialStates is the order
                // of the steps. For example, ReadyEquipItem (3) becomes ReadyEquipBoost (4), and
                // FightInfoFinish is followed by FinishWait.
                var tempInt = (int)m_tutorialStates;
                tempInt++;
                m_tutorialStates = (TutorialStates)tempInt;
                TutorialStep();
            }
        }
    }

    /// <summary>
    /// 튜토리얼 보여주기
    /// </summary>
    /// <param name="tutorialStates">시작할 튜토리얼 상태</param>
    public void ShowTutorial(TutorialStates tutorialStates = TutorialStates.StartClick)
    {
        // The panel and every cached reference are built only when no panel exists, and later
        // calls reuse them. As a result, the EventDelegate handlers are added once per panel
        // instance.
        if (m_tutorialPanel == null)
        {

            // Instantiate returns an Object; the as cast yields null if the loaded prefab is not a
            // GameObject.
            m_tutorialPanel = Instantiate(Resources.Load("UI/Panel(Tutorial)"), Vector3.zero, Quaternion.identity) as GameObject;
            // Requires an active object tagged UirootCommon that has a UICamera in its children.
            // The panel is parented under that camera's transform.
            Transform m_uiRoot = GameObject.FindGameObjectWithTag(UIROOT_TUTORIAL).GetComponentInChildren<UICamera>().transform;
            // Assigning the parent keeps the world position, so the local position and scale are
            // reset immediately after.
            m_tutorialPanel.transform.parent = m_uiRoot;
            m_tutorialPanel.transform.localPosition = Vector3.zero;
            m_tutorialPanel.transform.localScale = Vector3.one;

            // All Block
            m_allBlock = Util.GetGameObjectInChildren(m_tutorialPanel, "AllBlock");

            // Block
            m_block = Util.GetGameObjectInChildren(m_tutorialPanel, "Sprite(Block)");

            // Next
            m_touchNext = Util.GetGameObjectInChildren(m_tutorialPanel, "TouchNext");
            UIButton m_nextButton = Util.GetComponentInChildren<UIButton>(m_tutorialPanel, "TouchNext");
            // The player's press on TouchNext drives NextStep.
            EventDelegate.Add(m_nextButton.onClick, NextStep);


            // Tutorial Popup
            m_tutorialPopup = Util.GetGameObjectInChildren(m_tutorialPanel, "Texture(TutorialPopup)");
            m_uiTitle = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Title)");
            m_uiInfo = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Info)");
            m_uiStart = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Start)");
            m_uiSkip = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Skip)");
            UIButton m_tutorialStartButton = Util.GetComponentInChildren<UIButton>(m_tutorialPanel, "Button(TutorialStart)");
            UIButton m_tutorialSkipButton = Util.GetComponentInChildren<UIButton>(m_tutorialPanel, "Button(TutorialSkip)");
            UIButton m_tutorialCancelButton = Util.GetComponentInChildren<UIButton>(m_tutorialPanel, "Button(Cancel)");
            EventDelegate.Add(m_tutorialStartButton.onClick, OnTutorialStartClick);
            EventDelegate.Add(m_tutorialSkipButton.onClick, OnTutorialSkipClick);
            // Cancel behaves exactly like skip: both report the finish step to the server.
            EventDelegate.Add(m_tutorialCancelButton.onClick, OnTutorialSkipClick);

            // Tutorial Info            
            m_tutorialInfoType01 = Util.GetGameObjectInChildren(m_tutorialPanel, "TutorialInfoType01");
            m_uiInfoType01 = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(InfoType01)");
            m_uiTouchText01 = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Touch01)");
            // The typewriter sits on the same label that holds the bubble text. Writing .text and
            // then calling ResetToBeginning replays the typing of the new text.
            m_typewriterEffect01 = Util.GetComponentInChildren<TypewriterEffect>(m_tutorialPanel, "Label(InfoType01)");

            m_koreaModel01 = Util.GetGameObjectInChildren(m_tutorialPanel, "Texture(KoreaModel01)");
            m_globalModel01 = Util.GetGameObjectInChildren(m_tutorialPanel, "Texture(GlobalModel01)");

            // Tutorial Info
            m_tutorialInfoType02 = Util.GetGameObjectInChildren(m_tutorialPanel, "TutorialInfoType02");
            m_uiInfoType02 = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(InfoType02)");
            m_uiTouchText02 = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Touch02)");
            m_typewriterEffect02 = Util.GetComponentInChildren<TypewriterEffect>(m_tutorialPanel, "Label(InfoType02)");

            m_koreaModel02 = Util.GetGameObjectInChildren(m_tutorialPanel, "Texture(KoreaModel02)");
            m_globalModel02 = Util.GetGameObjectInChildren(m_tutorialPanel, "Texture(GlobalModel02)");

            // Tutorial Info
            m_tutorialInfoType03 = Util.GetGameObjectInChildren(m_tutorialPanel, "TutorialInfoType03");
            m_uiInfoType03 = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(InfoType03)");
            m_uiTouchText03 = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Touch03)");
            m_typewriterEffect03 = Util.GetComponentInChildren<TypewriterEffect>(m_tutorialPanel, "Label(InfoType03)");

            m_koreaModel03 = Util.GetGameObjectInChildren(m_tutorialPanel, "Texture(KoreaModel03)");
            m_globalModel03 = Util.GetGameObjectInChildren(m_tutorialPanel, "Texture(GlobalModel03)");

            // Throw Info
            m_fishingThrowInfo = Util.GetGameObjectInChildren(m_tutorialPanel, "TutorialInfoType03");
            m_uiFishingThrowInfo01 = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Info01)");
            m_uiFishingThrowInfo02 = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Info02)");
            m_uiFishingThrowInfo03 = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Info03)");

            // Fish Info
            m_fishInfo = Util.GetGameObjectInChildren(m_tutorialPanel, "FishInfo");

            // Fish State Info
            m_fishStateInfo = Util.GetGameObjectInChildren(m_tutorialPanel, "FishStateInfo");
            m_uiCrazy = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Crazy)");
            m_uiHardCrazy = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(HardCrazy)");
            m_uiRun = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Run)");
            m_uiStun = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Stun)");
            m_uiGroggy = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Groggy)");
            m_uiProvocation = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Provocation)");
            m_uiKeep = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Keep)");
            m_uiDive = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Dive)");
            m_uiSlow = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Slow)");
            m_uiSplashWater = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(SplashWater)");
            m_uiJump = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Jump)");

            // Toast
            m_uiToast = Util.GetGameObjectInChildren(m_tutorialPanel, "Toast");
            m_uiToastMessage = Util.GetComponentInChildren<UILabel>(m_tutorialPanel, "Label(Message)");

            // Focus
            m_focus = Util.GetGameObjectInChildren(m_tutorialPanel, "Focus");
            m_touchBlock = Util.GetGameObjectInChildren(m_tutorialPanel, "TouchBlock");
            m_uiFocus = Util.GetComponentInChildren<UIWidget>(m_tutorialPanel, "Sprite(Focus)");
            m_uiLine = Util.GetComponentInChildren<UIWidget>(m_tutorialPanel, "Sprite(Line)");
            m_uiFocusDown = Util.GetComponentInChildren<UIWidget>(m_tutorialPanel, "Sprite(Down)");
            m_uiFocusUp = Util.GetComponentInChildren<UIWidget>(m_tutorialPanel, "Sprite(Up)");
            m_uiFocusLeft = Util.GetComponentInChildren<UIWidget>(m_tutorialPanel, "Sprite(Left)");
            m_uiFocusRight = Util.GetComponentInChildren<UIWidget>(m_tutorialPanel, "Sprite(Right)");


            // 다음을 누르세요. 텍스트 셋팅
            m_uiTouchText01.text = TableManager.Instance.GetString("tutorial_text_29");
            m_uiTouchText02.text = TableManager.Instance.GetString("tutorial_text_29");
            m_uiTouchText03.text = TableManager.Instance.GetString("tutorial_text_29");


            // 타자기
            EventDelegate.Add(m_typewriterEffect01.onFinished, typewriterEffect01CallBack);
            EventDelegate.Add(m_typewriterEffect02.onFinished, typewriterEffect02CallBack);
            EventDelegate.Add(m_typewriterEffect03.onFinished, typewriterEffect03CallBack);
        }

        // Model visibility is refreshed on every call, not only when the panel is first built.
        SetModel();

        m_tutorialPanel.SetActive(true);
        // The state is set before TutorialStep so that the step runs the requested handler. The
        // default argument, StartClick, opens the start/skip popup.
        m_tutorialStates = tutorialStates;
        TutorialStep();
    }

    /// <summary>
    /// 언어에 따라 모델 셋팅
    /// </summary>
    void SetModel()
    {
        // The language enum's name is lowercased and compared with the name of SupportLanguage.kr.
        // Any other language shows the global models.
        string language = AppSettings.Instance.Language.ToString().ToLower();
        if (language == SupportLanguage.kr.ToString())
        {
            // Each group of three models is toggled only when all three references exist.
            if (m_koreaModel01 != null && m_koreaModel02 != null && m_koreaModel03 != null)
            {
                m_koreaModel01.SetActive(true);
                m_koreaModel02.SetActive(true);
                m_koreaModel03.SetActive(true);
            }

            if (m_globalModel01 != null && m_globalModel02 != null && m_globalModel03 != null)
            {
                m_globalModel01.SetActive(false);
                m_globalModel02.SetActive(false);
                m_globalModel03.SetActive(false);
            }
        }
        else
        {
            if (m_koreaModel01 != null && m_koreaModel02 != null && m_koreaModel03 != null)
            {
                m_koreaModel01.SetActive(false);
                m_koreaModel02.SetActive(false);
                m_koreaModel03.SetActive(false);
            }

            if (m_globalModel01 != null && m_globalModel02 != null && m_globalModel03 != null)
            {
                m_globalModel01.SetActive(true);
                m_globalModel02.SetActive(true);
                m_globalModel03.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 타자기 콜백
    /// </summary>
    void typewriterEffect01CallBack()
    {
        // Typing ended on its own, so the flag is cleared and the next press advances. In
        // StartButtonClick and FishingHookInfo the next button is removed as well.
        m_isTypeWriterEffectFinishCheck01 = false;

        // 튜토리얼 스킵 되는 것을 방지
        if (m_tutorialStates == TutorialStates.StartButtonClick || m_tutorialStates == TutorialStates.FishingHookInfo)
        {
            m_touchNext.SetActive(false);
        }
    }

    /// <summary>
    /// 타자기 콜백
    /// </summary>
    void typewriterEffect02CallBack()
    {
        // Typing ended on its own; clearing the flag lets the next press advance the state.
        m_isTypeWriterEffectFinishCheck02 = false;
    }

    /// <summary>
    /// 타자기 콜백
    /// </summary>
    void typewriterEffect03CallBack()
    {
        // Typing ended on its own. In FishingThrowTab the next button is also removed.
        m_isTypeWriterEffectFinishCheck03 = false;

        if (m_tutorialStates == TutorialStates.FishingThrowTab)
        {
            m_touchNext.SetActive(false);
        }
    }


    /// <summary>
    /// 튜토리얼 스텝
    /// </summary>
    void TutorialStep()
    {
        // 튜토리얼 체크
        SetCheckTutorial();
        // Both checks read AppController.TutorialStep fresh on every step, so a value stored by
        // TutorialDestroy takes effect on the next call.
        SetCheckTutorialAndroidBackButton();

        // 튜토리얼 끝 
        if (IsCheckTutorial == false)
        {
            // Once the stored step reaches 2, the method returns before hiding anything, leaving
            // the current panel as it is.
            return;
        }

        //  튜토리얼 타입
        SingletonMonoBehaviour<AnalyticsManager>.Instance.Tutorial(m_tutorialStates.ToString(),
                                                                   AppController.Instance.Level);

        // SetDefault runs before the handler, so each handler only needs to turn elements on.
        SetDefault();

        // One handler per state. ChangeLobbyPoint and max have no case and fall to the default
        // branch, which ends the tutorial as a skip.
        switch (m_tutorialStates)
        {
            case TutorialStates.StartClick:
                {
                    StartClick();
                }
                break;
            // 튜토리얼 시작
            case TutorialStates.StartTutorial:
                {
                    StartTutorial();
                }
                break;
            // 낚시 준비 시작 - 아이템 쓰기
            case TutorialStates.ReadyEquipStart:
                {
                    ReadyEquipStart();
                }
                break;
            // 낚시 준비 시작 - 아이템 쓰기
            case TutorialStates.ReadyEquipItem:
                {
                    ReadyEquipItem();
                }
                break;
            // 낚시 준비 시작 - 부스터 쓰기
            case TutorialStates.ReadyEquipBoost:
                {
                    ReadyEquipBoost();
                }
                break;
            // 낚시 준비 시작 - 부스터 쉬스템 설명
            case TutorialStates.ReadyEquipBoostInfo:
                {
                    ReadyEquipBoostInfo();
                }
                break;
            // 낚시 준비 시작 - 자동 쓰기
            case TutorialStates.ReadyEquipAuto:
                {
                    ReadyEquipAuto();
                }
                break;
            // 낚시 준비 시작 - 자동 설명
            case TutorialStates.ReadyEquipAutoInfo:
                {
                    ReadyEquipAutoInfo();
                }
                break;
            // 낚시 준비 시작 - 출조 버튼 설명
            case TutorialStates.ReadyEquipButtonInfo:
                {
                    ReadyEquipButtonInfo();
                }
                break;
            // 낚시 시작 - 낚시 시작 버튼 클릭
            case TutorialStates.StartButtonClick:
                {
                    StartButtonClick();
                }
                break;
            // 던지기 시작 - 던지기 팁 설명
            case TutorialStates.FishingThrowInfo:
                {
                    FishingThrowInfo();
                }
                break;
            case TutorialStates.FishingThrowOptionInfo:
                {
                    FishingThrowOptionInfo();
                }
                break;
            case TutorialStates.FishingThrowTab:
                {
                    FishingThrowTab();
                }
                break;            
            case TutorialStates.FishingHookInfo:
                {
                    FishingHookInfo();
                }
                break;
            case TutorialStates.FishingFightInfo:
                {
                    FishingFightInfo();
                }
                break;
            case TutorialStates.FishingTentionInfo:
                {
                    FishingTentionInfo();
                }
                break;
            case TutorialStates.FishingFeverInfo:
                {
                    FishingFeverInfo();
                }
                break;
            // 찌 올리기 중간 - 물고기 설명
            case TutorialStates.FishInfo:
                {
                    FishInfo();
                }
                break;
            // 찌 올리기 중간 - 물고기 움직임 설명
            case TutorialStates.FishStateInfo:
                {
                    FishStateInfo();
                }
                break;
            // 찌 올리기 중간 - 물살 설명
            case TutorialStates.WaterFlowInfo:
                {
                    WaterFlowInfo();
                }
                break;
            // 찌 올리기 중간 - 물살 상세 설명
            case TutorialStates.WaterFlowDetailInfo:
                {
                    WaterFlowDetailInfo();
                }
                break;
            // 전투 시작 - 스킬 설명
            case TutorialStates.FightSkillInfo:
                {
                    FightSkillInfo();
                }
                break;
            case TutorialStates.FightSkillUseInfo:
                {
                    FightSkillUseInfo();
                }
                break;
            // 전투 - 총평 설명
            case TutorialStates.FightInfoFinish:
                {
                    FightInfoFinish();
                }
                break;
            // 튜토리얼 종료 대기
            case TutorialStates.FinishWait:
                {
                    FinishWait();
                }
                break;
            case TutorialStates.ResultFailRestart:
                {
                    ResultFailRestart();
                }
                break;
            // 결과창 - 실패 설명
            case TutorialStates.FishingResultFailInfo:
                {
                    FishingResultFailInfo();
                }
                break;
            // 결과창 성공 설명 
            case TutorialStates.FishingResultSuccessInfo:
                {
                    FishingResultSuccessInfo();
                }
                break;
            case TutorialStates.FaceBookButtonInfo:
                {
                    FaceBookButtonInfo();
                }
                break;
            // 튜토리얼 종료
            case TutorialStates.TutorialFinish:
                {
                    TutorialFinish();
                }
                break;
            case TutorialStates.TutorialFinishPoint:
                {
                    TutorialFinishPoint();
                }
                break;
            default:
                {
                    SetDefaultTutorialEnd();
                }
                break;
        }
    }

    /// <summary>
    /// 포커스 찾기
    /// </summary>
    public void SetFocusSprite(string tutorialState)
    {
        // The target is found by a tag equal to the state name (for example ReadyEquipItem), so
        // the scene needs a tag with exactly that text. FindGameObjectWithTag finds only active
        // objects.
        GameObject focusObject = GameObject.FindGameObjectWithTag(tutorialState);
        if (focusObject != null)
        {
            // If the object is found but inactive, no focus is placed and no retry is scheduled.
            if (focusObject.activeSelf)
            {
                UIWidget m_widget =  focusObject.GetComponent<UIWidget>();
                // Widget size in pixels, from drawingDimensions, where x is left, y is bottom, z
                // is right and w is top.
                int m_width = (int) (m_widget.drawingDimensions.z - m_widget.drawingDimensions.x);
                int m_height = (int)(m_widget.drawingDimensions.w - m_widget.drawingDimensions.y);
                Vector3 m_position = m_widget.gameObject.transform.position;

                m_focus.transform.position = m_position;
                // Sizes below 100 are raised to 100, so the frame never gets smaller than 100 by
                // 100.
                if (m_width < 100)
                {
                    m_width = 100;
                }

                if (m_height < 100)
                {
                    m_height = 100;
                }

                m_uiLine.SetDimensions((int)m_width, (int)m_height);
                // Integer arithmetic around a 120-pixel base. Example: width 200 and height 80
                // (raised to 100) give a focus of 250 + 80/10 = 258 by 250 + (-20)/10 = 248.
                int m_focusWidth = 250 + (m_width - 120) / 10;
                int m_focusHeight = 250 + (m_height - 120) / 10;

                m_uiFocus.SetDimensions(m_focusWidth, m_focusHeight); 

                // The division runs on ints before the result becomes a float, truncating toward
                // zero. Width 200 gives 560 + 40 = 600, so the left and right sprites sit at x
                // -600 and 600. Width 101 gives 560 + (-19)/2 = 551.
                float m_powerX = 560 + (m_width - 120) / 2;
                m_uiFocusLeft.gameObject.transform.localPosition = new Vector3(-m_powerX, 0.0f,0.0f);
                m_uiFocusRight.gameObject.transform.localPosition = new Vector3(m_powerX, 0.0f, 0.0f);

                // Same rule vertically, starting from 809: height 100 gives 809 + (-20)/2 = 799,
                // so the down and up sprites sit at y -799 and 799.
                float m_powerY = 809 + (m_height - 120) / 2;
                m_uiFocusDown.gameObject.transform.localPosition = new Vector3(0.0f, -m_powerY, 0.0f);
                m_uiFocusUp.gameObject.transform.localPosition = new Vector3(0.0f, m_powerY, 0.0f);
            }
        }
        else
        {
            // Not found yet, so it retries after 0.2 seconds. Stopping by name first keeps at most
            // one pending retry, and because the retry calls this method again, the search repeats
            // until the tagged object exists.
            StopCoroutine("coFindFouce");
            StartCoroutine("coFindFouce", tutorialState);       
        }
    }

    /// <summary>
    /// 포커스 찾기
    /// </summary>
    IEnumerator coFindFouce(string tutorialState)
    {
        yield return new WaitForSeconds(0.2f);
        SetFocusSprite(tutorialState);
        yield return null;
    }

    /// <summary>
    /// 튜토리얼 시작
    /// </summary>
    void StartClick()
    {
        m_uiTitle.text = TableManager.Instance.GetString("tutorial_start_02");
        m_uiInfo.text = TableManager.Instance.GetString("tutorial_text_01");
        m_uiStart.text = TableManager.Instance.GetString("tutorial_start_01");
        m_uiSkip.text = TableManager.Instance.GetString("lobby_profile_03");

        m_tutorialPopup.SetActive(true);
        m_block.SetActive(true);
        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 튜토리얼 시작
    /// </summary>
    void StartTutorial()
    {
        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);
        // Slides the bubble in from x -720 to its rest position over 0.2 seconds. The from and to
        // values are set explicitly after Begin.
        TweenPosition m_tweenBubl = TweenPosition.Begin(m_tutorialInfoType01, 0.2f, Vector3.zero);
        m_tweenBubl.from = new Vector3(-720, 0, 0);
        m_tweenBubl.to = Vector3.zero;

        m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_02");        
        // Restarts typing for the new text. The flag marks the text as still typing until the
        // callback or NextStep clears it.
        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 낚시 준비 시작 - 아이템장비를 설명해 줍니다.
    /// </summary>
    void ReadyEquipStart()
    {
        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);

        m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_03");
        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;

        m_allBlock.SetActive(false);

        // Caches the game view controller and applies the tutorial fish grade. Later fight and
        // retry steps depend on this call.
        SetGameRootViewController();
    }

    /// <summary>
    /// 낚시 준비 시작 - 아이템 쓰기
    /// </summary>
    void ReadyEquipItem()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType02.SetActive(true);
        m_touchBlock.SetActive(true);

        TweenPosition m_tweenBubl = TweenPosition.Begin(m_tutorialInfoType02, 0.2f, Vector3.zero);
        // This bubble slides up from y -410 instead of in from the left.
        m_tweenBubl.from = new Vector3(0, -410, 0);
        m_tweenBubl.to = Vector3.zero;

        // Frames the object tagged ReadyEquipItem.
        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType02.text = TableManager.Instance.GetString("tutorial_text_04");
        m_typewriterEffect02.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck02 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 낚시 준비 시작 - 부스터 쓰기
    /// </summary>
    void ReadyEquipBoost()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType02.SetActive(true);
        m_touchBlock.SetActive(true);

        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType02.text = TableManager.Instance.GetString("tutorial_text_05");
        m_typewriterEffect02.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck02 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 낚시 준비 시작 - 부스터 쉬스템 설명
    /// </summary>
    void ReadyEquipBoostInfo()
    {
        // No SetFocusSprite call here: the focus group is shown again but not moved, so the frame
        // stays where ReadyEquipBoost placed it.
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType02.SetActive(true);
        m_touchBlock.SetActive(true);

        m_uiInfoType02.text = TableManager.Instance.GetString("tutorial_text_06");
        m_typewriterEffect02.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck02 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 낚시 준비 시작 - 자동 쓰기
    /// </summary>
    void ReadyEquipAuto()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType02.SetActive(true);
        m_touchBlock.SetActive(true);

        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType02.text = TableManager.Instance.GetString("tutorial_text_07");
        m_typewriterEffect02.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck02 = true;

        m_allBlock.SetActive(false);
    }


    /// <summary>
    /// 낚시 준비 시작 - 자동 설명
    /// </summary>
    void ReadyEquipAutoInfo()
    {
        // Like ReadyEquipBoostInfo, this step reuses the frame position left by the previous step,
        // ReadyEquipAuto.
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType02.SetActive(true);
        m_touchBlock.SetActive(true);

        m_uiInfoType02.text = TableManager.Instance.GetString("tutorial_text_08");
        m_typewriterEffect02.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck02 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 낚시 준비 시작 - 출조 버튼 설명
    /// </summary>
    void ReadyEquipButtonInfo()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType02.SetActive(true);
        m_touchBlock.SetActive(true);

        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType02.text = TableManager.Instance.GetString("tutorial_text_09");
        m_typewriterEffect02.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck02 = true;

        m_allBlock.SetActive(false);
    }


    /// <summary>
    /// 낚시 시작 - 낚시 시작 버튼 클릭
    /// </summary>
    void StartButtonClick()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);
        m_touchBlock.SetActive(false);

        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_10");
        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 던지기 시작 - 던지기 팁 설명
    /// </summary>
    void FishingThrowInfo()
    {
        // Each label reads ingame_ui_text_09, a space, the global value and a percent sign, for
        // the miss, good and perfect casting values in turn.
        m_uiFishingThrowInfo01.text = TableManager.Instance.GetString("ingame_ui_text_09") + " " + TableManager.Instance.GetGlobal("casting_miss").ToString() + "%";
        m_uiFishingThrowInfo02.text = TableManager.Instance.GetString("ingame_ui_text_09") + " " + TableManager.Instance.GetGlobal("casting_good").ToString() + "%";
        m_uiFishingThrowInfo03.text = TableManager.Instance.GetString("ingame_ui_text_09") + " " + TableManager.Instance.GetGlobal("casting_perfect").ToString() + "%";

        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType03.SetActive(true);
        TweenPosition m_tweenBubl = TweenPosition.Begin(m_tutorialInfoType03, 0.2f, Vector3.zero);
        m_tweenBubl.from = new Vector3(-720, 0, 0);
        m_tweenBubl.to = Vector3.zero;

        m_fishingThrowInfo.SetActive(true);
        m_uiInfoType03.text = TableManager.Instance.GetString("tutorial_text_11");
        m_typewriterEffect03.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck03 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 던지기 시작 - 던지기 다시 하기, 미끼교체하기 팁 설명
    /// </summary>
    void FishingThrowOptionInfo()
    {
        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType03.SetActive(true);
        m_fishingThrowInfo.SetActive(true);
        m_uiInfoType03.text = TableManager.Instance.GetString("tutorial_text_12");
        m_typewriterEffect03.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck03 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 던지기 시작 - 던지기 탭 유도
    /// </summary>
    void FishingThrowTab()
    {
        // Every overlay stays hidden after SetDefault, and only the full blocker is lowered,
        // leaving the throw to the game itself.
        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 입질 - 찌 설명
    /// </summary>
    void FishingHookInfo()
    {
        // Pauses the game from this step on. Time.timeScale stays 0 through the following
        // explanation steps until FinishWait, ResultFailRestart or the Update countdown sets it
        // back to 1.
        Time.timeScale = 0.0f;

        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);
        m_touchBlock.SetActive(false);

        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_13");
        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;

        m_allBlock.SetActive(false);
    }



    /// <summary>
    ///  전투 시작 - 전투 설명
    /// </summary>
    void FishingFightInfo()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType03.SetActive(true); 
        m_touchBlock.SetActive(true);

        TweenPosition m_tweenBubl = TweenPosition.Begin(m_tutorialInfoType03, 0.2f, Vector3.zero);
        m_tweenBubl.from = new Vector3(-720, 0, 0);
        m_tweenBubl.to = Vector3.zero;

        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType03.text = TableManager.Instance.GetString("tutorial_text_14");
        m_typewriterEffect03.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck03 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 전투 시작 - 긴장도 게이지 설명
    /// </summary>
    void FishingTentionInfo()
    {
        // No frame move here; the frame stays where FishingFightInfo placed it.
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType03.SetActive(true);
        m_touchBlock.SetActive(true);

        m_uiInfoType03.text = TableManager.Instance.GetString("tutorial_text_15");
        m_typewriterEffect03.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck03 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// Same layout as FishingTentionInfo with the fever text, and the frame again stays where
    /// FishingFightInfo placed it.
    /// </summary>
    void FishingFeverInfo()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType03.SetActive(true);
        m_touchBlock.SetActive(true);

        m_uiInfoType03.text = TableManager.Instance.GetString("tutorial_text_16");
        m_typewriterEffect03.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck03 = true;

        m_allBlock.SetActive(false);
    }


    /// <summary>
    /// 전투 시작 - 물고기 설명
    /// </summary>
    void FishInfo()
    {
        // Uses m_block instead of the focus group, so no frame is shown, and adds the fish panel
        // beside bubble 03.
        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType03.SetActive(true);
        m_fishInfo.SetActive(true);
        m_uiInfoType03.text = TableManager.Instance.GetString("tutorial_text_17");
        m_typewriterEffect03.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck03 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 전투 시작 - 물고기 상태 설명
    /// </summary>
    void FishStateInfo()
    {
        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType03.SetActive(true);
        m_fishStateInfo.SetActive(true);

        // The legend labels are refilled from the table each time this step runs.
        m_uiCrazy.text = TableManager.Instance.GetString("tutorial_fishfeel_01");
        m_uiHardCrazy.text = TableManager.Instance.GetString("tutorial_fishfeel_02");
        m_uiRun.text = TableManager.Instance.GetString("tutorial_fishfeel_03");
        m_uiStun.text = TableManager.Instance.GetString("tutorial_fishfeel_04");
        m_uiGroggy.text = TableManager.Instance.GetString("tutorial_fishfeel_05");
        m_uiProvocation.text = TableManager.Instance.GetString("tutorial_fishfeel_06");
        m_uiKeep.text = TableManager.Instance.GetString("tutorial_fishfeel_07");
        m_uiDive.text = TableManager.Instance.GetString("tutorial_fishfeel_08");
        m_uiSlow.text = TableManager.Instance.GetString("tutorial_fishfeel_09");
        m_uiSplashWater.text = TableManager.Instance.GetString("tutorial_fishfeel_10");
        m_uiJump.text = TableManager.Instance.GetString("tutorial_fishfeel_11");

        m_uiInfoType03.text = TableManager.Instance.GetString("tutorial_text_18");
        m_typewriterEffect03.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck03 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 전투 시작 - 스킬 설명
    /// </summary>
    void FightSkillInfo()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);  
        m_touchBlock.SetActive(true);

        TweenPosition m_tweenBubl = TweenPosition.Begin(m_tutorialInfoType01, 0.2f, Vector3.zero);
        m_tweenBubl.from = new Vector3(-720, 0, 0);
        m_tweenBubl.to = Vector3.zero;

        // Shows the game's left power-skill slide before SetFocusSprite runs. This matters if the
        // tagged target is inside the slide, since only active objects are found.
        // FightSkillUseInfo hides it again.
        m_gameRootViewController.m_uiPowerSkillSlideLeft.gameObject.SetActive(true);

        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_19");
        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 전투 시작 - 스킬 사용 설명
    /// </summary>
    void FightSkillUseInfo()
    {
        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);

        // Hides the power-skill slide that FightSkillInfo turned on.
        m_gameRootViewController.m_uiPowerSkillSlideLeft.gameObject.SetActive(false);

        m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_20");
        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 전투 시작 - 전투 총평 설명
    /// </summary>
    void FightInfoFinish()
    {
        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);
        m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_21");
        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 튜토리얼 끝 대기
    /// </summary>
    void FinishWait()
    {
        Time.timeScale = 1.0f;

        m_uiToast.SetActive(true);
        // Starts the countdown that Update runs on unscaled time while the game is paused. The
        // table message shows for about a second, then 3, 2 and 1, and after about four seconds
        // the game resumes.
        m_restartCount = 0;
        m_nextDeltaTime = 0.0f;

        Time.timeScale = 0.0f;
        m_uiToastMessage.text = TableManager.Instance.GetString("tutorial_refight_01");
        m_block.SetActive(true);
        m_allBlock.SetActive(false);
        m_startCount = true;
    }

    /// <summary>
    /// 결과 창 실패 후 낚시 대기중 리스타트 하면 튕기기 때문에 이렇게 루틴 처리함
    /// </summary>
    void ResultFailRestart()
    {
        // Resumes time and lowers the blocker only. SetDefault has already hidden every overlay,
        // so the game runs with no tutorial UI.
        Time.timeScale = 1.0f;
        
        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 결과 창 - 실패 설명
    /// </summary>
    void FishingResultFailInfo()
    {
        // Counted on entry, so the first failure is shown with a count of 1.
        m_resultFailCount++;

        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);

        TweenPosition m_tweenBubl = TweenPosition.Begin(m_tutorialInfoType01, 0.2f, Vector3.zero);
        m_tweenBubl.from = new Vector3(-720, 0, 0);
        m_tweenBubl.to = Vector3.zero;
        
        // Up to five failures show the retry text. From the sixth failure on, the other text
        // shows, matching the Lobby branch that NextStep takes.
        if (m_resultFailCount <= m_resultFailCompareCount)
        {
            m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_22");
        }
        else
        {
            m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_23");
        }

        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;

        m_allBlock.SetActive(false);
    }


    /// <summary>
    /// 결과 창 - 성공 설명
    /// </summary>
    void FishingResultSuccessInfo()
    {
        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);

        TweenPosition m_tweenBubl = TweenPosition.Begin(m_tutorialInfoType01, 0.2f, Vector3.zero);
        m_tweenBubl.from = new Vector3(-720, 0, 0);
        m_tweenBubl.to = Vector3.zero;

        m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_24");
        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;
        
        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 물살 설명
    /// </summary>
    void WaterFlowInfo()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType02.SetActive(true);
        m_touchBlock.SetActive(true);

        // Slides the bubble in from the left, unlike ReadyEquipItem, which slides the same bubble
        // up from below.
        TweenPosition m_tweenBubl = TweenPosition.Begin(m_tutorialInfoType02, 0.2f, Vector3.zero);
        m_tweenBubl.from = new Vector3(-720, 0, 0);
        m_tweenBubl.to = Vector3.zero;

        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType02.text = TableManager.Instance.GetString("tutorial_text_25");
        m_typewriterEffect02.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck02 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 물살 상세 설명
    /// </summary>
    void WaterFlowDetailInfo()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType02.SetActive(true);
        m_touchBlock.SetActive(true);

        m_uiInfoType02.text = TableManager.Instance.GetString("tutorial_text_26");
        m_typewriterEffect02.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck02 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 페이스북 버튼 설명
    /// </summary>
    void FaceBookButtonInfo()
    {
        m_focus.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType02.SetActive(true);
        m_touchBlock.SetActive(true);

        // Frames the object tagged FaceBookButtonInfo; the state name is the tag.
        SetFocusSprite(m_tutorialStates.ToString());

        m_uiInfoType02.text = TableManager.Instance.GetString("tutorial_text_27");
        m_typewriterEffect02.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck02 = true;

        m_allBlock.SetActive(false);
    }


    /// <summary>
    /// 튜토리얼 끝
    /// </summary>
    void TutorialFinish()
    {
        m_block.SetActive(true);
        m_touchNext.SetActive(true);

        m_tutorialInfoType01.SetActive(true);
        TweenPosition m_tweenBubl = TweenPosition.Begin(m_tutorialInfoType01, 0.2f, Vector3.zero);
        m_tweenBubl.from = new Vector3(-720, 0, 0);
        m_tweenBubl.to = Vector3.zero;

        m_uiInfoType01.text = TableManager.Instance.GetString("tutorial_text_28");
        m_typewriterEffect01.ResetToBeginning();
        m_isTypeWriterEffectFinishCheck01 = true;

        m_allBlock.SetActive(false);
    }

    /// <summary>
    /// 튜토리얼 끝 포인트 보상 
    /// </summary>
    void TutorialFinishPoint()
    {
        // Cleared before the network calls. Every callback path of the finish and reward chain
        // ends in TutorialDestroy.
        IsCheckTutorial = false;
        m_allBlock.SetActive(false);
        TutorialRewardFinish();
    }

    /// <summary>
    /// 튜토리얼 종료 (스킵 처리)
    /// </summary>
    void SetDefaultTutorialEnd()
    {
        // Hides the panel immediately while the skip packet is pending; SkipTutorialCallBack
        // destroys it.
        m_tutorialPanel.SetActive(false);
        IsCheckTutorial = false;
        OnTutorialSkipClick();
    }

    void Update()
    {
        // The countdown runs only after FinishWait has set m_startCount.
        if (m_startCount)
        {
            // Trace: ticks at just over 1, 2 and 3 unscaled seconds raise m_restartCount to 1, 2
            // and 3 and show 3, 2 and 1. The next interval of more than one second ends the wait.
            if (m_restartCount >= 3)
            {
                if (m_nextDeltaTime > 1.0f)
                {
                    // Marks the wait as over, removes the block, resumes time and hides the toast.
                    // Setting m_startCount to false stops any further counting.
                    m_isCheckFishingWait = true;
                    m_startCount = false;
                    m_block.SetActive(false);
                    Time.timeScale = 1.0f;
                    m_uiToast.SetActive(false);
                }
            }
            else
            {
                if (m_nextDeltaTime > 1.0f)
                {
                    m_restartCount++;
                    m_uiToastMessage.text = (4 - m_restartCount).ToString();
                    m_nextDeltaTime = 0.0f;
                }
            }
            // Added after the checks, using unscaled time because Time.timeScale is 0 during the
            // countdown.
            m_nextDeltaTime += Time.unscaledDeltaTime;
        }
    }
    /// <summary>
    /// Member order is the step order that NextStep walks by incrementing. Inserting or reordering
    /// members changes which step follows which, and a new member without a case in TutorialStep
    /// ends the tutorial through the default branch.
    /// </summary>
    public enum TutorialStates
    {
        StartClick,              // 시작 버튼 튜토리얼

        /* 낚시 대기 화면 - 낚시대장비 */
        StartTutorial,           // 튜토리얼 시작
        ReadyEquipStart,         // 준비 화면 시작
        ReadyEquipItem,          // 장착 아이템 설명
        ReadyEquipBoost,         // 장착 부스터 설명
        ReadyEquipBoostInfo,     // 장착 부스터 쉬스템 설명
        ReadyEquipAuto,          // 장착 오토 설명
        ReadyEquipAutoInfo,      // 장착 오토 쉬스템 설명
        ReadyEquipButtonInfo,    // 출조 버튼 쉬스템 설명

        /* 던지기 화면 시작 */
        StartButtonClick,        // 출조 버튼 클릭 했을 때
        FishingThrowInfo,        // 던지기 팁 설명
        FishingThrowOptionInfo,  // 던지기 팁 설명
        FishingThrowTab,         // 던지기 탭 유도

        /* 찌 올리기 화면 시작*/
        FishingHookInfo,         // 찌 설명
        FishingFightInfo,        // 찌가 올라올 때 기본 전투
        FishingTentionInfo,      // 긴장도 게이지
        FishingFeverInfo,        // 피버 게이지

		/* 시작은 위에서 키다운으로 발생 */ 

        /* 찌 올리기 화면 중간 */ 
        FishInfo,                // 물고기 설명
        FishStateInfo,           // 물고기 상태 설명

        /* 전투 화면 시작 */
        FightSkillInfo,          // 전투 화면 슬라이드 스킬
        FightSkillUseInfo,       // 전투 화면 스킬 설명
        FightInfoFinish,         // 전투 화면 마무리 설명

		/* 전투 화면 끝 */ 

		/* 결과 화면 시작: 결과 화면에서 실패시 결과 화면 2 전까지 루프 돌음 */ 
        FinishWait,              // 튜토리얼 종료 시트 출력
        /// <summary>
        /// Entered from NextStep when a failure may retry. Its handler resumes time and hides the
        /// tutorial UI.
        /// </summary>
        ResultFailRestart,
        FishingResultFailInfo,   // 결과 창 실패 설명
        FishingResultSuccessInfo,// 결과 창 성공 설명


        /* 펑션 화면 시작 */ 
        ChangeLobbyPoint,        // 튜토리얼 끝 나면 바로 로비로 강제 이동
        WaterFlowInfo,           // 물살 설명
        WaterFlowDetailInfo,     // 물살 상세 설명
        FaceBookButtonInfo,      // 페이스북 버튼 설명
        TutorialFinish,          // 튜토리얼 완료
        /// <summary>
        /// Last handled member. Its handler starts the finish and reward requests.
        /// </summary>
        TutorialFinishPoint,     // 튜토리얼 완료 보상 지급

		/* 펑션 화면 끝 */ 

        max 
    }
}
