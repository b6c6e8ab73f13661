/*
 * Runs one fishing round as a state machine over the States enum, from loading the scene objects
 * through casting, an optional ground-bait throw, the server throw request, the hook prompt and
 * the reeling fight, to a success or failure result and an optional retry. The methods named after
 * each state with Enter, Update and Exit suffixes act as its handlers, and every transition goes
 * through ChangeState. Input handlers such as OnTapPressEvent, OnTapReleaseEvent and
 * OnDragOutEvent only set shared fields (m_isReel, skill flags, scores), which the per-frame state
 * updates then read. Server callbacks fill the Tour or Contest throw data, and CreateFish, the
 * hint icons and the result controllers later read it. m_isThrowRetry changes which packet is sent
 * and skips the bait throw, so it must stay set from the retry choice until a reply or an error
 * clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Game root view controller.
/// </summary>
public class GameRootViewController : ViewStateController
{
	/// <summary>
	/// Round states. The usual order is Load, Idle, CastingUserInput, CastingShoot, then optionally
	/// ThrowBaitUserInput and ThrowBaitShoot, then SendPacketThrow (skipped in Test mode),
	/// HookDelay, Hook, Fight and one of ResultSuccess or ResultFail. GoRetry and RetryServerError
	/// handle the retry path, and the two Tutorial states branch off for the guided first play.
	/// </summary>
	public enum States
	{
		Load,
		Idle,
		CastingUserInput,
		CastingShoot,
		ThrowBaitUserInput,
		ThrowBaitShoot,
		SendPacketThrow,
		HookDelay,
		Hook,
		Fight,
		ResultSuccess,
		ResultFail,
		TutorialReStartFight,
		TutorialFightInfo,
		GoRetry,
        RetryServerError
	}
	
	/// <summary>
	/// Accuracy grade from comparing the pin angle with the zone angle. SendPacketThrow_Enter sends
	/// it to the server as "m", "g" or "p".
	/// </summary>
	public enum Score
	{
		Miss,
		Good,
		Perfect
	}

	/// <summary>
	/// Swipe direction asked of the player. It is also reused for the steal-hook prompt. None means
	/// no prompt is open.
	/// </summary>
	public enum PowerSkillType
	{
		None = 0,
		Right,
		Left
	}
	
	/// <summary>
	/// Reason shown on the failure screen. max is the initial "not set" value, for which
	/// SetFishingFailType keeps the generic failure text.
	/// </summary>
	public enum FishingFailType
	{
		TentionLimit = 0,
		DistanceLimit,
		HookFail,
		max
	}
	
    /// <summary>
    /// These values are used as indexes into m_HintIconList in ShowHintIcon, so the list order in
    /// the inspector must follow this order.
    /// </summary>
    public enum HintType
    {
        Boss = 0,
        New,
        NewRecord,
        Special
    }
    
    /// <summary>
    /// Ratio between world units and the metres shown to the player. A fish 2 world units beyond
    /// the landing line reads as 20.0m, and spawn distances in metres are divided by it before they
    /// are placed.
    /// </summary>
    private const float REAL_VIEW_SCALE = 10f;
    private const float LANDING_Z_DISTANCE = 4f;
	// 새창
	public GameObject 	m_uiRootLevel;	
	/// <summary>
	/// Level label, experience bar and percent text, refreshed through UpdateLevelGauage on
	/// CreateContents and after a success result.
	/// </summary>
	public UILabel 		m_uiLevel;
	public UISprite 	m_uiExp;
	public UILabel 		m_uiGaugePercent;
	
    // 1.시작창
    public GameObject m_uiRootStart;

    // 2. 릴창
    public GameObject m_uiRootReel;
    /// <summary>
    /// Hidden in Idle and Load and shown once CastingUserInput starts, so taps only count once a
    /// cast is running.
    /// </summary>
    public GameObject m_uiRootReelButton;
    public GameObject m_uiReelTapText;
    /// <summary>
    /// Spoon graphic whose tween is replayed on each ground-bait throw and which is hidden again in
    /// HookDelay_Enter.
    /// </summary>
    public GameObject m_uiRootGroundBaitSpoon;

    // 3. 캐스팅 창
    public GameObject m_uiRootCastingZone;
    public GameObject m_uiRootCastingPin;
    public GameObject m_uiRootThrowBaitZone;
    public GameObject m_uiRootThrowBaitPin;

    // 4. 파이팅 창
    public GameObject   m_uiRootFishTackleGauage;
    /// <summary>
    /// Played forward over 3 seconds while the player holds the reel and backward over 0.3 seconds
    /// on release. Its tweenFactor decides when the shake dummies below turn on.
    /// </summary>
    public TweenPosition m_uiTweenPositionFishTackle;               // 낚시바늘 위치
    /// <summary>
    /// Enabled only while reeling once the tackle tween passes 0.8 of its travel.
    /// </summary>
    public TweenPosition m_uiTweenPositionShakeXDummy;              // 좌우 흔들
    /// <summary>
    /// Enabled only while reeling once the tackle tween passes 0.6 of its travel.
    /// </summary>
    public TweenPosition m_uiTweenPositionShakeYDummy;              // 상하 흔들
    
    /// <summary>
    /// Its fillAmount is set directly to the raw tension value, which Fight_Update keeps inside
    /// m_tensionMinMax (0.2 to 0.8).
    /// </summary>
    public UITexture    m_uiTensionGauage;                          // 긴장감 게이지
    /// <summary>
    /// Shaking object whose world x offset is added to the saved tension during states whose
    /// FishStateTension has TensionUpShake, so the gauge wobbles around a drifting base.
    /// </summary>
    public GameObject   m_uiTensionGauageShakeDummy;
    
    /// <summary>
    /// Filled with the raw fever value, which stays within m_feverGauageMinMax (0.228 to 0.772).
    /// </summary>
    public UITexture m_uiFeverGauage;
    public GameObject m_uiRootFeverEndPoint;                        // 게이지 끝 바늘
    /// <summary>
    /// Shown only while the fever gauge is filling, that is while normalized tension sits in the
    /// fever band.
    /// </summary>
    public GameObject m_uiFeverAddEffect;
    
    /// <summary>
    /// Overlay marking the raised lower limit during ReverseDive and DiveAndReverseDive. Its fill
    /// is the raw value of the new minimum.
    /// </summary>
    public UITexture m_uiDiveNormal;
    /// <summary>
    /// Overlay marking the lowered upper limit during Dive, HardDive and DiveAndReverseDive. Its
    /// fill is one minus the raw value of the new maximum, so it covers the top of the gauge.
    /// </summary>
    public UITexture m_uiDiveInvert;
    public GameObject m_uiRootSplashWater;
    public GameObject m_uiRootHardSplashWater;
    
    /// <summary>
    /// Swipe prompt shown once the fever gauge is full and hidden when the swipe lands or the fight
    /// ends.
    /// </summary>
    public UITexture m_uiFeverSkillSlide;
    /// <summary>
    /// Left and right arrows shared by the power-skill prompt (white) and the steal-hook prompt
    /// (red), so only one of the two can show cleanly at a time.
    /// </summary>
    public UITexture m_uiPowerSkillSlideLeft;
    public UITexture m_uiPowerSkillSlideRight;
    
    /// <summary>
    /// Hook prompt root, shown for the length of the Hook state. Its two rotations restart through
    /// HookMarkTweenFinshed.
    /// </summary>
    public GameObject m_rootHookMark;
    public TweenRotation    m_hookMarkTweenRotation01;
    public TweenRotation    m_hookMarkTweenRotation02;

    /// <summary>
    /// Score banners. coStartScoreText picks one by Score and fills its child "Label(Message)".
    /// </summary>
    public GameObject m_uiRootMissText;
    public GameObject m_uiRootGoodText;
    public GameObject m_uiRootPerfectText;

    // Transfom 
    public Transform m_dummyCastingPosition;
    /// <summary>
    /// Place where the caught fish is shown on the success screen. The line start is moved 2 units
    /// above it.
    /// </summary>
    public Transform m_dummySuccessFishPosition;
    /// <summary>
    /// Tackle spawn point. Fish spawn distances are also measured forward from it.
    /// </summary>
    public Transform m_dummyTacklePosition;
    public Transform m_dummyGroundBaitPosition;
    /// <summary>
    /// Passed to the failure controller under "fish_run_transform".
    /// </summary>
    public Transform m_dummyFishRunPosition;
    
    
    /// <summary>
    /// Shown when the cast line lands and hidden on Hook_Exit or when a server error dialog is
    /// confirmed.
    /// </summary>
    public GameObject m_floatRootTextureCamera;
    public GameObject m_floatRootUI;
    
    // Casting
    public Vector2 m_castingZoneSpawnMinMax = new Vector2(-16f, 16f);
    /// <summary>
    /// Pin sweep speed in degrees per second. At 60 the pin crosses its full ±25.5° arc in about
    /// 0.85 seconds.
    /// </summary>
    public float m_castingPinSpeed = 60f;
    /// <summary>
    /// Signed degrees. A positive value is drawn rotated clockwise because the transform takes the
    /// negated angle.
    /// </summary>
    private float m_castingZoneAngle;
    private float m_castingPinAngle;
    /// <summary>
    /// Current sweep direction, chosen at random on entry and flipped at each end of the arc.
    /// </summary>
    private bool m_castingPinClockWise;
    
    // ThrowBait
    public Vector2 m_throwBaitZoneSpawnMinMax = new Vector2(-16f, 16f);
    public float m_throwBaitPinSpeed = 60f;
    private float m_throwBaitZoneAngle;
    private float m_throwBaitPinAngle;
    private bool m_throwBaitPinClockWise;

    // Hook
    private Vector2 m_castingPerfectMinMax = new Vector2(-2f, 2f);
    private Vector2 m_castingGoodMinMax = new Vector2(-9.5f, 9.5f);
    private Vector2 m_throwBaitPerfectMinMax = new Vector2(-2f, 2f);
    private Vector2 m_throwBaitGoodMinMax = new Vector2(-9.5f, 9.5f);
    /// <summary>
    /// Seconds the player has to tap after the fish bites. The warning effect starts at half this
    /// time.
    /// </summary>
    private float m_hookLimitTime = 2.0f;
    private float m_hookElapsedTime;
   
    // Fight
    [SerializeField]
    private List<FishStateTension> m_fishStateTensions = new List<FishStateTension>();
    /// <summary>
    /// Raw tension range. Normalized tension is (raw - 0.2) / 0.6, so raw 0.5 reads as 0.5 and raw
    /// 0.62 reads as 0.7.
    /// </summary>
    private Vector2 m_tensionMinMax = new Vector2(0.2f, 0.8f);
    /// <summary>
    /// Raw value set at the start of Hook and Fight, which is normalized 0.5, the middle of the
    /// safe band.
    /// </summary>
    private float m_tensionStartAmount = 0.5f;
    private float m_tensionOldAmount = 0f;
    private float m_tensionCurAmount = 0f;
    private float m_tensionShakeSavedAmount = 0f;
    /// <summary>
    /// Normalized fail limits. The fight fails when normalized tension reaches either one. Dive
    /// states narrow them to 0.4 or 0.6 and Fight_Exit restores 0 and 1.
    /// </summary>
    private float m_tensionNormalizedMin = 0f;
    private float m_tensionNormalizedMax = 1f;
    
    // Fever
    private float m_tensionNormalizedFever = 0.9f;
    /// <summary>
    /// Raw fever range. Filling the whole span of 0.544 at m_feverAddAmount 0.15 per second takes
    /// about 3.6 seconds spent in the fever band.
    /// </summary>
    private Vector2 m_feverGauageMinMax = new Vector2(0.228f, 0.772f);
    private float m_feverCurAmount = 0f;
    private float m_feverAddAmount = 0.15f;
    /// <summary>
    /// Set by a qualifying swipe in OnDragOutEvent and used once, then cleared, by the next
    /// Fight_Update.
    /// </summary>
    private bool m_isFeverDamage = false;
    
    /// <summary>
    /// Direction of an open power-skill prompt. It closes after m_powerSkillLimitedTime seconds
    /// with no penalty, or once its damage is applied.
    /// </summary>
    private PowerSkillType m_powerSkillType = PowerSkillType.None;
    private float m_powerSkillLimitedTime = 1f;
    private float m_powerSkillElapsedTime = 0f;
    private bool m_isPowerDamage = false;
    /// <summary>
    /// Steal-hook prompt timing. If the prompt stays open longer than 1 second, m_fishStealHookFail
    /// is set and the next check ends the fight as a distance failure.
    /// </summary>
    private float m_fishStealHookLimitedTime = 1f;
    private float m_fishStealHookElapsedTime = 0f;
    private bool m_fishStealHookFail = false;
    private PowerSkillType m_fishStealHookType = PowerSkillType.None;
    /// <summary>
    /// True from the retry choice on the failure screen until a throw reply arrives or a server
    /// error is confirmed. While set, the bait throw is skipped, the casting input is not started
    /// from the start button, and retry packets are sent.
    /// </summary>
    private bool m_isThrowRetry;
    
    
    // Reel
    private float m_reelVibrationTimeStep = 0.5f;
    /// <summary>
    /// Continuous reeling time. It is reset on release, and 5 seconds of it triggers a critical
    /// hit.
    /// </summary>
    private float m_reelTotalElapsedTime = 0f;
    /// <summary>
    /// Time toward the next normal hit, one per second of reeling. It is not reset on release, so
    /// partial seconds carry over between holds.
    /// </summary>
    private float m_reelAttackElapsedTime = 0f;
    private float m_reelVibrationElapsedTime = 0f;
    /// <summary>
    /// Set by a tap in Hook or Fight. Only OnTapReleaseEvent in Fight clears it, so a press that
    /// starts the fight counts as holding the reel.
    /// </summary>
    private bool m_isReel = false;
    
    [SerializeField]
    private float m_tackleTotalDamage = 10000f;

    /// <summary>
    /// Written when a round fails and read by SetFishingFailType for the failure text.
    /// </summary>
    public FishingFailType m_fishingFailType = FishingFailType.max;
           
    // Result
    public FishingThrowData m_fishingThrowData = new FishingThrowData();
    public ContestThrowData m_contestThrowData = new ContestThrowData();
    public TestThrowData m_testThrowData = new TestThrowData();
    
    /// <summary>
    /// Scene objects rebuilt each round by CreateTackle, CreateGroundBait and CreateFish, and
    /// released with Unload/UnLoad in Load, GoRetry and TutorialReStartFight.
    /// </summary>
    private TackleController m_tackleController;
    private GroundBaitController m_groundBaitController;
    private FishController m_fishController;
    public FishTargetController m_fishTargetController;
    public EnvironmentController m_environmentController;
    public EffectController m_effectController;
    
    public ReadyEquipController m_readyEquipController;
	
	public ResultSuccessController m_resultSuccessController;
	public ResultFailController m_resultFailController;
    
    /// <summary>
    /// Fish state seen before the last change. FishStateChangedCallBack uses it to take down the
    /// overlay of the state being left before it shows the new one.
    /// </summary>
    private FishController.States m_fishOldState = FishController.States.Idle;
    
    /// <summary>
    /// Hint icons in HintType order. Each is switched on or off by index.
    /// </summary>
    public List<GameObject> m_HintIconList = new List<GameObject>();
    public GameObject m_rootHintIcon;
    
    public AutoPlayController m_autoPlayController;
    
    /// <summary>
    /// Tension rules for the fish's current state. Null outside Fight, or when the state has no
    /// entry, and then tension does not move.
    /// </summary>
    [SerializeField]
    private FishStateTension m_curFishStateTension;
    
    /// <summary>
    /// Current normalized upper fail limit, lowered to 0.6 during dives.
    /// </summary>
    public float TensionNormalizedMax
    {
        get { return m_tensionNormalizedMax; }
    }
    
    public FishController FishController
    {
        get { return m_fishController; }
    }
    /// <summary>
    /// Casting and bait-throw grades sent with the next throw packet. Both are set back to Miss
    /// once the packet goes out.
    /// </summary>
    private Score m_scoreCasting;
    private Score m_scoreThrowGroundBait;

    /// <summary>
    /// Keeps the screen awake, enters Load, registers with the view manager, links auto play to
    /// both result controllers and has the schedule manager call ResetAutoCount.
    /// </summary>
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Initialize<States>();
        ChangeState(States.Load);
        
        SingletonMonoBehaviour<ViewControllerManager>.Instance.PushBackViewController(this);
        
        m_autoPlayController.Create(this,m_resultSuccessController,m_resultFailController);
        
        SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckAutoCount = true;
        SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateAutoCallBack = ResetAutoCount;
    }

    /// <summary>
    /// Gives the screen timeout back to the system setting that Start overrode.
    /// </summary>
    private void OnDestroy()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    //##################################################################################################################
    
    // TutorialReStartFight
    private void TutorialReStartFight_Enter()
    {     
        if (m_fishController != null) m_fishController.UnLoad();
        if (m_tackleController != null) m_tackleController.Unload(); 
        if (m_groundBaitController != null) m_groundBaitController.UnLoad();

        m_uiRootStart.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);
        m_uiRootCastingZone.SetActive(true);
        m_uiRootCastingPin.SetActive(true);

        CreateEnvironment();
        m_tackleController = CreateTackle();
        m_effectController.Create(this);

        m_uiRootReel.SetActive(true);
        m_uiRootLevel.SetActive(false);
        
        m_resultFailController.HideContents();
		
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(false);
        ChangeState(States.CastingShoot);
    }
    
    /// <summary>
    /// Entry point that starts the tutorial restart state from outside this class.
    /// </summary>
    public void TutorialChangeStateEvent()
    {
        ChangeState(States.TutorialReStartFight);
    }

 
    // Global ##########################################################
    public override void CreateContents()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_start");
        
        SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
        SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateLevelGauage(m_uiLevel, m_uiExp, m_uiGaugePercent);
        
        if ((States)GetState() == States.Idle || (States)GetState() == States.ResultFail)
        {
            if (m_readyEquipController != null)
            {
                m_readyEquipController.CreateContents(null);
            }

            if (m_tackleController != null)
            {
                m_tackleController.Unload();
                m_tackleController = CreateTackle();
            }
            
            m_autoPlayController.RestartEvent();
        }
        
        SingletonMonoBehaviour<TutorialManager>.Instance.SetCheckTutorial();
        SingletonMonoBehaviour<TutorialManager>.Instance.SetCheckTutorialAndroidBackButton();
        if( SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial)
        {
            SingletonMonoBehaviour<TutorialManager>.Instance.ShowTutorial(TutorialManager.TutorialStates.StartTutorial);
        }
    }
    
    /// <summary>
    /// Releases whatever the previous round created. The null checks cover the first Load, before
    /// any controller exists. It then rebuilds the environment, tackle and effects and settles in
    /// Idle.
    /// </summary>
    private void Load_Enter()
    {
        if (m_fishController != null) m_fishController.UnLoad();
        if (m_tackleController != null) m_tackleController.Unload(); 
        if (m_groundBaitController != null) m_groundBaitController.UnLoad();
        
        if (m_readyEquipController != null)
        {
            m_readyEquipController.CreateContents(null);
        }

        m_uiRootStart.SetActive(false);
        m_uiRootReelButton.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);
        m_uiRootCastingZone.SetActive(true);
        m_uiRootCastingPin.SetActive(true);

        CreateEnvironment();
        m_tackleController = CreateTackle();
        m_effectController.Create(this);
        
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_start");
        ChangeState(States.Idle);
    }

    // Idle ##########################################################
    private void Idle_Enter()
    {
        m_uiRootReel.SetActive(true);
        m_uiRootReelButton.SetActive(false);
        m_uiReelTapText.SetActive(true);
        
        m_uiRootStart.SetActive(true);
        m_uiRootFishTackleGauage.SetActive(false);

        m_uiTensionGauage.fillAmount = 0f;
        
        m_effectController.CameraAnimation(EffectController.AnimationName.Start, null);
        m_effectController.StopBlurEffect();

        m_readyEquipController.EnableToggle(true);
        m_readyEquipController.UpdateToggle(true);
        
        StopBail();
        
        m_feverCurAmount = m_feverGauageMinMax.x;
        m_uiFeverGauage.fillAmount = m_feverCurAmount;
        
        m_uiRootFeverEndPoint.SetActive(false);
    }

    /// <summary>
    /// Called every frame in Idle. The equipment auto-timer is refreshed only when auto play is
    /// off.
    /// </summary>
    private void Idle_Update()
    {
        if(!SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay)
        {
            m_readyEquipController.SetEquipAutoTime();
        }
    }
    
    /// <summary>
    /// Hides the start button and top bar as the cast begins.
    /// </summary>
    private void Idle_Exit()
    {
        m_uiRootStart.SetActive(false);
        
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(false);
        m_uiRootLevel.SetActive(false);
    }
    
    // User Event Handle 플레이 버튼  리바이
    public void OnStartPressEvent()
    {
        CheckWhetherGamePlay(false);
    }
    
    /// <summary>
    /// Returns true when play can't start: a closed contest, missing or worn-out gear, or no hooks.
    /// Gear is checked in a fixed order (rod, reel, line, bait, hook) and the first failure decides
    /// errorIc. It returns false when the cast may start, though in auto play the cast only begins
    /// while clear tickets and auto count remain.
    /// </summary>
    public bool CheckWhetherGamePlay(bool autoPurchase = false)
    {
        // 콘테스트는 열린 상태에서만 진행 가능
        if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Contest)
        {
			// m_isOpen comes from the last contest reply. At zero or below the player can't play,
			// so auto play is stopped and the dialog's OK button sends them to the Lobby after the
			// auto-count schedule is cleared and time scale is set back to 1.
			if(m_contestThrowData.m_isOpen <= 0L)
			{
	            if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay)
	            {
	                SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
	            }
	            
	            string yesButtonText = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
	            string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("contest_ui_text_02");
	
	            UIMessageBoxController.DelegateOk okAction = () =>
	            {
	                SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckAutoCount = false;
	                SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateAutoCallBack = null;
	                SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
	                Time.timeScale = 1.0f;
	                SingletonMonoBehaviour<AppController>.Instance.LoadLevel("Lobby");
	            };
	            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(yesButtonText, message, okAction, null, Global.MessageBoxType.message_default, 0L);
				return true;
			}
        }
        
        EquipTool rod = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
        EquipTool reel = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
        EquipItem fishLine = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());
        EquipItem groundBait = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_bait.ToString());
        long hook = SingletonMonoBehaviour<AppController>.Instance.Hook;

        bool isEquipError = false;
        bool isHookError = false;
        // Default only. It is read only when one of the gear checks below sets isEquipError.
        Global.ItemType errorIc = Global.ItemType.rod;
        if (rod.IsUse == false || rod.Durability <= 0)
        {
            isEquipError = true;
            errorIc = Global.ItemType.rod;
        }
        else if (reel.IsUse == false || reel.Durability <= 0)
        {
            isEquipError = true;
            errorIc = Global.ItemType.reel;
        }
        else if (fishLine.IsUse == false || fishLine.ItemCount <= 0)
        {
            isEquipError = true;
            errorIc = Global.ItemType.fish_line;
        }
        else if (groundBait.IsUse == false || groundBait.ItemCount <= 0)
        {
            isEquipError = true;
            errorIc = Global.ItemType.fish_bait;
        }
        else if (hook <= 0)
        {
            isEquipError = true;
            isHookError = true;
            
            string yesButtonText = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");

            string titleHook = SingletonMonoBehaviour<TableManager>.Instance.GetString("name_item_currency_hook");
            string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_emety", titleHook) + "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_message_qucikgoing");
            
            UIMessageBoxController.DelegateOk okAction = () =>
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.CreateViewController("Panel(UIHookStore)");
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
            };

            UIMessageBoxController.DelegateCancel CancelAction = () =>
            {

            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(yesButtonText, message, okAction, CancelAction, Global.MessageBoxType.message_ads_hook, 0L);
        }
        else
        {
            isEquipError = false;
            isHookError = true;
            if (!SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay && !m_isThrowRetry )
            {
                ChangeState(States.CastingUserInput);
            }
            
            if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay && SingletonMonoBehaviour<AppController>.Instance.ClearTicketCount > 0L && SingletonMonoBehaviour<AppController>.Instance.AutoCount > 0L)
            {
                ChangeState(States.CastingUserInput);
            }
            
            if( SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial)
            {
                SingletonMonoBehaviour<TutorialManager>.Instance.ShowTutorial(TutorialManager.TutorialStates.FishingThrowInfo);
            }
        }

        // Auto callers pass true so that no equip panel opens. Otherwise the panel for the first
        // missing item is shown.
        if (!autoPurchase)
        {
            if (isEquipError && !isHookError)
            {
                m_readyEquipController.OnEquipItemClick((int)errorIc, true);
            }
        }
        
        return isEquipError;
    }
    
    
    // CastingUserInput ##########################################################
    private void CastingUserInput_Enter()
    {
        m_readyEquipController.EnableToggle(false);
        m_readyEquipController.UpdateToggle(false);
        
        m_uiRootFishTackleGauage.SetActive(true);
        m_uiRootCastingZone.SetActive(true);
        m_uiRootCastingPin.SetActive(true);

        m_uiRootThrowBaitZone.SetActive(false);
        m_uiRootThrowBaitPin.SetActive(false);
        
        m_uiRootReelButton.SetActive(true);
        
        m_castingZoneAngle = UnityEngine.Random.Range(m_castingZoneSpawnMinMax.x, m_castingZoneSpawnMinMax.y);
        m_uiRootCastingZone.transform.localEulerAngles = new Vector3(0f, 0f, -m_castingZoneAngle);

        int clockWise = UnityEngine.Random.Range(0, 100);
        if (clockWise > 50)
        {
            m_castingPinClockWise = true;
        }
        else
        {
            m_castingPinClockWise = false;
        }

        m_uiRootCastingPin.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        m_castingPinAngle = 0f;
    }

    /// <summary>
    /// Moves the pin like a pendulum. The turn points are the zone's spawn limit plus the Good
    /// margin (16 + 9.5 = ±25.5°), not the zone's actual angle, so the pin passes through every
    /// Good window the zone could have.
    /// </summary>
    private void CastingUserInput_Update()
    {
        if (m_castingPinClockWise)
        {
            m_castingPinAngle += m_castingPinSpeed * Time.deltaTime;
            m_uiRootCastingPin.transform.localEulerAngles = new Vector3(0f, 0f, -m_castingPinAngle);

			float max = m_castingZoneSpawnMinMax.y + m_castingGoodMinMax.y;

            if (m_castingPinAngle > max )
            {
                m_castingPinClockWise = false;
            }
        }
        else
        {
            m_castingPinAngle -= m_castingPinSpeed * Time.deltaTime;
            m_uiRootCastingPin.transform.localEulerAngles = new Vector3(0f, 0f, -m_castingPinAngle);

			float min = m_castingZoneSpawnMinMax.x + m_castingGoodMinMax.x;
            if (m_castingPinAngle < min)
            {
                m_castingPinClockWise = true;
            }
        }
    }

    // User Event Handle 화면 클릭 
    public void OnTapPressEvent()
    {
        if ((States)GetState() == States.CastingUserInput)
        {
            // The message joins a label with the table's percent figure for the grade, for example
            // the casting_good value followed by "%".
            m_scoreCasting = GetScoreCasting();
            var message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_09") + " ";
            if (m_scoreCasting == Score.Miss)
            {
                message += SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("casting_miss") + "%";
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting");
            }
            else if (m_scoreCasting == Score.Good)
            {
                message += SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("casting_good") + "%";
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting");
            }
            else if (m_scoreCasting == Score.Perfect)
            {
                message += SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("casting_perfect") + "%";
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting");
            }
            
            StartScoreText(m_scoreCasting, message);
            
            ChangeState(States.CastingShoot);
        }
        else if ((States)GetState() == States.Hook)
        {
            if( SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial ){
                if( SingletonMonoBehaviour<TutorialManager>.Instance.m_tutorialStates == TutorialManager.TutorialStates.FishingHookInfo ||
                   SingletonMonoBehaviour<TutorialManager>.Instance.m_tutorialStates == TutorialManager.TutorialStates.FishingThrowTab){
                    ChangeState(States.TutorialFightInfo);
                }else{
                    m_isReel = true;
                    if ((States)GetState() == States.Hook)
                    {
                        ChangeState(States.Fight);
                    }
                }
            }else{
                m_isReel = true;
                if ((States)GetState() == States.Hook)
                {
                    ChangeState(States.Fight);
                }
            }
        }
        else if ((States)GetState() == States.Fight)
        {
            m_isReel = true;
        }
    }

    // User Event Handle 화면 닫기
    public void OnTapReleaseEvent()
    {
        if ((States)GetState() == States.Fight)
        {
            m_isReel = false;
        }
    }

    // CastingShoot ##########################################################
    private IEnumerator CastingShoot_Enter()
    {
        m_uiReelTapText.SetActive(false);
        
        m_uiRootFishTackleGauage.SetActive(false);

        m_tackleController.ThrowFishLineEvent();
        
        PlayBail(true);
        StartCoroutine(coCastingVibration());
        
        m_effectController.CameraAnimation(EffectController.AnimationName.Casting, m_tackleController.GetFishLineEnd());
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting_fly");
        
        yield return new WaitForSeconds(0.5f);
        m_effectController.StartFocus();

        yield return null;
    }

    /// <summary>
    /// Six low pulses 0.3 seconds apart, about 1.8 seconds of rumble during the cast.
    /// </summary>
    private IEnumerator coCastingVibration()
    {
        int count = 0;
        while (count < 6)
        {
            m_effectController.StartVibration(EffectController.VibrationIntensity.Low);
            yield return new WaitForSeconds(0.3f);
            count++;
        }
        yield return null;
    }
    
    /// <summary>
    /// Ignored outside CastingShoot, so a late landing report can't move a later state. The bait
    /// throw is offered only if ground_bait is in stock and this is not a retry. Otherwise Test
    /// mode goes straight to HookDelay and other modes ask the server first.
    /// </summary>
    public void FishLineFlyEndEvent()
    {
        if ((States)GetState() == States.CastingShoot)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting_fall");
            
            StopBail();
            
            m_floatRootTextureCamera.SetActive(true);
            m_floatRootUI.SetActive(true);
            
            EquipItem groundBait = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.ground_bait.ToString());
            if (groundBait.ItemCount > 0 && !m_isThrowRetry)
            {
                ChangeState(States.ThrowBaitUserInput);
            }
            else
            {
                if( SingletonMonoBehaviour<AppController>.Instance.GameMode != GameMode.Test ){
                    ChangeState(States.SendPacketThrow);
                }else{
                    ChangeState(States.HookDelay);
                }
            }
        }
    }

    // ThrowBaitUserInput ##########################################################
    public void ThrowBaitUserInput_Enter()
    {
        m_uiRootReel.GetComponent<UIPanel>().alpha = 0.3f;
        
        m_uiRootCastingZone.SetActive(false);
        m_uiRootCastingPin.SetActive(false);

        m_uiRootThrowBaitZone.SetActive(true);
        m_uiRootThrowBaitPin.SetActive(true);

        m_throwBaitZoneAngle = UnityEngine.Random.Range(m_throwBaitZoneSpawnMinMax.x, m_throwBaitZoneSpawnMinMax.y);
        m_uiRootThrowBaitZone.transform.localEulerAngles = new Vector3(0f, 0f, -m_throwBaitZoneAngle);

        int clockWise = UnityEngine.Random.Range(0, 100);
        if (clockWise > 50)
        {
            m_throwBaitPinClockWise = true;
        }
        else
        {
            m_throwBaitPinClockWise = false;
        }

        m_uiRootThrowBaitPin.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        m_throwBaitPinAngle = 0f;
    }

    /// <summary>
    /// Moves the bait pin like the casting pin. The throw then resolves by itself on the first
    /// frame the pin's grade equals the casting grade, with no tap needed. For example, after a
    /// Good cast it fires as soon as the pin is within ±9.5° of the bait zone but outside ±2°.
    /// </summary>
    public void ThrowBaitUserInput_Update()
    {
        if (m_throwBaitPinClockWise)
        {
            m_throwBaitPinAngle += m_throwBaitPinSpeed * Time.deltaTime;
            m_uiRootThrowBaitPin.transform.localEulerAngles = new Vector3(0f, 0f, -m_throwBaitPinAngle);

			float max = m_throwBaitZoneSpawnMinMax.y + m_throwBaitGoodMinMax.y;
            if (m_throwBaitPinAngle > max)
            {
                m_throwBaitPinClockWise = false;
            }
        }
        else
        {
            m_throwBaitPinAngle -= m_throwBaitPinSpeed * Time.deltaTime;
            m_uiRootThrowBaitPin.transform.localEulerAngles = new Vector3(0f, 0f, -m_throwBaitPinAngle);

			float min = m_throwBaitZoneSpawnMinMax.x + m_throwBaitGoodMinMax.x;
            if (m_throwBaitPinAngle < min)
            {
                m_throwBaitPinClockWise = true;
            }
        }

        if (m_scoreCasting == GetScoreThrowGroundBait())
        {
            m_scoreThrowGroundBait = GetScoreThrowGroundBait();
            Debug.Log("throw_groundbait_result:" + m_scoreThrowGroundBait.ToString());
            var message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_10") + " ";
            if (m_scoreThrowGroundBait == Score.Miss)
            {
                message += SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("casting_miss") + "%";
            }
            else if (m_scoreThrowGroundBait == Score.Good)
            {
                message += SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("casting_good") + "%";
            }
            else if (m_scoreThrowGroundBait == Score.Perfect)
            {
                message += SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("casting_perfect") + "%";
            }
            
            StartScoreText(m_scoreThrowGroundBait, message);
            
            ChangeState(States.ThrowBaitShoot);
        }
    }

    // ThrowBaitShoot ##########################################################
    private void ThrowBaitShoot_Enter()
    {
        m_uiReelTapText.SetActive(false);
        
        m_uiRootFishTackleGauage.SetActive(false);

        m_uiRootGroundBaitSpoon.SetActive(true);
        UITweener com = m_uiRootGroundBaitSpoon.GetComponent<UITweener>();
        com.ResetToBeginning();
        com.PlayForward();

        m_groundBaitController = CreateGroundBait();
    }

    /// <summary>
    /// As with the line, the state check drops reports that arrive after the flow has moved on.
    /// </summary>
    public void GroundBaitFlyEndEvent()
    {
        if ((States)GetState() == States.ThrowBaitShoot)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting_fall");
            if( SingletonMonoBehaviour<AppController>.Instance.GameMode != GameMode.Test ){
                ChangeState(States.SendPacketThrow);
            }else{
                ChangeState(States.HookDelay);
            }
        }
    }

    // SendPacketThrow ##########################################################
    private void SendPacketThrow_Enter()
    {
        long uIdx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
        var admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
        string mul = "m";
        string tide = "m";

        if (m_scoreCasting == Score.Good)
        {
            mul = "g";
        }
        else if (m_scoreCasting == Score.Perfect)
        {
            mul = "p";
        }

        if (m_scoreThrowGroundBait == Score.Good)
        {
            tide = "g";
        }
        else if (m_scoreThrowGroundBait == Score.Perfect)
        {
            tide = "p";
        }

        GameMode nowGameMode = SingletonMonoBehaviour<AppController>.Instance.GameMode;
        bool isAutoPlay = SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay;
        
        if( nowGameMode == GameMode.Tour && !m_isThrowRetry && !isAutoPlay)
        {
            long mapMul = SingletonMonoBehaviour<AppController>.Instance.MapMul;
            long mapTide = SingletonMonoBehaviour<AppController>.Instance.MapTide;
			long victoryCount = SingletonMonoBehaviour<AppController>.Instance.VictoryCount;
            Brateto.Network.Packet.FishingThrow(uIdx, admitCode, mapMul, mapTide, mul, tide, victoryCount, FishingThrowCallBack);
        }
        else if( nowGameMode == GameMode.Tour && !m_isThrowRetry && isAutoPlay)
        {
            long mapMul = SingletonMonoBehaviour<AppController>.Instance.MapMul;
            long mapTide = SingletonMonoBehaviour<AppController>.Instance.MapTide;
			long victoryCount = SingletonMonoBehaviour<AppController>.Instance.VictoryCount;
            Brateto.Network.Packet.FishingAuto(uIdx, admitCode, mapMul, mapTide, mul, tide, victoryCount, FishingThrowCallBack);
        }
        else if (nowGameMode == GameMode.Contest && !m_isThrowRetry && !isAutoPlay)
        {
            Brateto.Network.Packet.ContestThrow(uIdx, admitCode, mul, tide, FishingContestThrowCallBack);
        }
        else if (nowGameMode == GameMode.Contest && !m_isThrowRetry && isAutoPlay)
        {
            Brateto.Network.Packet.ContestAuto(uIdx, admitCode, mul, tide, FishingContestThrowCallBack);
        }
		else if (nowGameMode == GameMode.Tour && m_isThrowRetry)
		{
			Brateto.Network.Packet.FishingThrowRetry(uIdx, admitCode, FishingThrowCallBack);
		}
		else if (nowGameMode == GameMode.Contest && m_isThrowRetry)
		{
			Brateto.Network.Packet.ContestThrowRetry(uIdx, admitCode, FishingContestThrowCallBack);
		}

        // Cleared after sending so a later throw that skips a stage, such as a retry or a tutorial
        // restart, reports Miss for it.
        m_scoreCasting = Score.Miss;
        m_scoreThrowGroundBait = Score.Miss;
    }

    /// <summary>
    /// Handles a Tour throw reply only while still in SendPacketThrow. Code 1000 stores the fish
    /// and the best-catch list and moves on to HookDelay. The listed codes open CheckServerStream's
    /// dialog, and any other code goes to the critical error handler. Every field is unboxed
    /// directly to long or string, so a value of another boxed type throws InvalidCastException.
    /// </summary>
    private void FishingThrowCallBack(IDictionary json)
    {
        if ((States)GetState() == States.SendPacketThrow)
        {
            var result = (long)json["code"];
            if (result == 1000L)
            {
                var fish = (IDictionary)json["fish"];
                m_fishingThrowData.m_fishGradeIdx = (long)fish["fish_grade_idx"];
                m_fishingThrowData.m_fishIdx = (long)fish["fish_idx"];
                m_fishingThrowData.m_fishType = (string)fish["fish_type"];
                m_fishingThrowData.m_grade = (long)fish["grade"];
                m_fishingThrowData.m_exp = (long)fish["exp"];
                m_fishingThrowData.m_gold = (long)fish["gold"];
                m_fishingThrowData.m_size = (long)fish["size"];
                m_fishingThrowData.m_mapIdx = (long)fish["map_idx"];
                m_fishingThrowData.m_powerSkill = (long)fish["power_skill"];
                m_fishingThrowData.m_feverSkill = (long)fish["fever_skill"];
                m_fishingThrowData.m_new = (long)fish["new"];
                m_fishingThrowData.m_newRecord = (long)fish["new_record"];
                m_fishingThrowData.m_best = (long)fish["best"];

                // The list is cleared before filling so an empty "best" array leaves no entries
                // from the previous throw.
                var best = (IList)json["best"];
                m_fishingThrowData.m_tourBest.Clear();
                if (best.Count > 0)
                {
                    for (int i = 0; i < best.Count; ++i)
                    {
                        FishingThrowData.TourBest temp = new FishingThrowData.TourBest();
                        IDictionary bestItem = (IDictionary)best[i];
                        temp.UserIdx = (long)bestItem["user_idx"];
                        temp.FishIdx = (long)bestItem["fish_idx"];
                        temp.Grade = (long)bestItem["grade"];
                        temp.FishGradeIdx = (long)bestItem["fish_grade_idx"];
                        temp.Size = (long)bestItem["size"];
                        temp.Updated = (string)bestItem["updated"];
                        temp.PfName = (string)bestItem["pf_name"];
                        temp.PfImg = (string)bestItem["pf_img"];
                        temp.Level = (long)bestItem["level"];
                        
                        m_fishingThrowData.m_tourBest.Add(temp);
                    }
                }
                
                SingletonMonoBehaviour<AppController>.Instance.RecvFishingThrow(json);
                SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
                ChangeState(States.HookDelay);
                
                // Runs after the state change. The retry flag is cleared only on a successful
                // reply, and the retry is then logged with the new fish grade.
                if(m_isThrowRetry)
                {
                    m_isThrowRetry = false;
					SingletonMonoBehaviour<AnalyticsManager>.Instance.RetryTour(m_fishingThrowData.m_fishGradeIdx, SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx);
                }
            }
            else if (result == 2013L || result == 2022L || result == 2033L || result == 2034L || result == 2035L || result == 2036L)
            {
                CheckServerStream(result);
            }
            else
            {
                SingletonMonoBehaviour<AppController>.Instance.CriticalErrorHandler(json);
            }
        }
    }

    /// <summary>
    /// Contest reply, with the same state guard and code handling as the Tour one. It also stores
    /// the open flag (shared with the failure screen, which uses it to allow a retry), the player's
    /// own size and count, and the contest leaderboard.
    /// </summary>
    private void FishingContestThrowCallBack(IDictionary json)
    {
        if ((States)GetState() == States.SendPacketThrow)
        {
            var result = (long)json["code"];
            if (result == 1000L)
            {
                m_contestThrowData.m_isOpen = (long)json["is_open"];
				if(m_resultFailController != null)
				{
					m_resultFailController.IsContestOpen = m_contestThrowData.m_isOpen;
				}
				
				var fish = (IDictionary)json["fish"];
                m_contestThrowData.m_fishGradeIdx = (long)fish["fish_grade_idx"];
                m_contestThrowData.m_fishIdx = (long)fish["fish_idx"];
                m_contestThrowData.m_fishType = (string)fish["fish_type"];
                m_contestThrowData.m_grade = (long)fish["grade"];
                m_contestThrowData.m_exp = (long)fish["exp"];
                m_contestThrowData.m_gold = (long)fish["gold"];
                m_contestThrowData.m_size = (long)fish["size"];
                m_contestThrowData.m_powerSkill = (long)fish["power_skill"];
                m_contestThrowData.m_feverSkill = (long)fish["fever_skill"];

                var my = (IDictionary)json["my"];
                m_contestThrowData.m_mySize = (long)my["size"];
                m_contestThrowData.m_myCount = (long)my["count"];

                var array = (IList)json["best"];
                
                m_contestThrowData.m_contestBest.Clear();
                if (array.Count > 0)
                {
                    for (int i = 0; i < array.Count; ++i)
                    {
                        ContestThrowData.ContestBest temp = new ContestThrowData.ContestBest();
                        IDictionary arrayItem = (IDictionary)array[i];
                        temp.UserIdx = (long)arrayItem["user_idx"];
                        temp.Size = (long)arrayItem["size"];
                        temp.Count = (long)arrayItem["count"];
                        temp.PfName = (string)arrayItem["pf_name"];
                        temp.PfImg = (string)arrayItem["pf_img"];
                        temp.Level = (long)arrayItem["level"];
                        
                        m_contestThrowData.m_contestBest.Add(temp);
                    }
                }
                
                SingletonMonoBehaviour<AppController>.Instance.RecvFishingThrow(json);
                SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
                ChangeState(States.HookDelay);
                
                if(m_isThrowRetry)
                {
                    m_isThrowRetry = false;
					SingletonMonoBehaviour<AnalyticsManager>.Instance.RetryContest(m_contestThrowData.m_fishGradeIdx, SingletonMonoBehaviour<AppController>.Instance.ContestGroupIdx);
				}
            }
            else if (result == 2013L || result == 2022L || result == 2033L || result == 2034L || result == 2035L || result == 2036L)
            {
                CheckServerStream(result);
            }
            else
            {
                SingletonMonoBehaviour<AppController>.Instance.CriticalErrorHandler(json);
            }
        }
    }

    /// <summary>
    /// Shows the table message for the error code, with the raw code added in debug builds. Its OK
    /// button restores the top bar, hides the float camera and then either shows the retry failure
    /// screen (if a retry was pending), lets auto play react and reloads, or simply reloads the
    /// round.
    /// </summary>
    private void CheckServerStream(long resultCode)
    {
        string errorCodeString = "server_error_" + resultCode.ToString();
        string yesButtonText = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
        string message = SingletonMonoBehaviour<TableManager>.Instance.GetString(errorCodeString);
        if (AppSettings.Instance.IsDebug)
        {
            message = message + "\n\ncode : " + resultCode.ToString();
        }
        
        UIMessageBoxController.DelegateOk okAction = () =>
        {
            bool isAuto = SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay;
			
			if( m_isThrowRetry){
				m_isThrowRetry = false;
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(true);
				m_floatRootTextureCamera.SetActive(false);
				m_floatRootUI.SetActive(false);
				ChangeState(States.RetryServerError);
			}else if(isAuto)
            {
                m_autoPlayController.CheckAutoServerStream();
                SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(true);
				m_floatRootTextureCamera.SetActive(false);
				m_floatRootUI.SetActive(false);
                ChangeState(States.Load);
            }
            else
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(true);
				m_floatRootTextureCamera.SetActive(false);
				m_floatRootUI.SetActive(false);
                ChangeState(States.Load);
            }
        };
        
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(yesButtonText, message, okAction, null, Global.MessageBoxType.message_default, 0L);
    }
    

    // HookDelay ##########################################################
    private IEnumerator HookDelay_Enter()
    {
        m_uiRootReel.GetComponent<UIPanel>().alpha = 1f;

        m_uiRootThrowBaitPin.SetActive(false);
        m_uiRootThrowBaitZone.SetActive(false);

        m_uiRootGroundBaitSpoon.SetActive(false);

        float biteTime = UnityEngine.Random.Range(2f, 4f);
        
        if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Tour)
        {
            TBMap map = SingletonMonoBehaviour<TableManager>.Instance.GetMap(SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx);
            if (map != null)
            {
                TBWaterScale waterScale = SingletonMonoBehaviour<TableManager>.Instance.GetWaterScale(map.Idx);
                if (waterScale != null)
                {
                    biteTime = UnityEngine.Random.Range((float)waterScale.MinBitTime, (float)waterScale.MaxBitTime);
                }
            }
        }
        else if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Contest)
        {
            biteTime = UnityEngine.Random.Range(2f, 4f);
        }
        
        yield return new WaitForSeconds(biteTime);
        m_fishController = CreateFish();
        m_fishOldState = (FishController.States)m_fishController.GetState();
        SetHintIcon(false);

        ChangeState(States.Hook);
    }

    // Hook ##########################################################
    private IEnumerator Hook_Enter()
    {
        m_tensionCurAmount = m_tensionStartAmount;

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_hook_voice");
        
        if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Tour)
        {
            StartCoroutine(ShowHintIcon(m_fishingThrowData));
        }
        
        m_effectController.StartFocus();

        InitHookMark();

        m_rootHookMark.SetActive(true);
        m_uiReelTapText.SetActive(true);
        m_hookElapsedTime = 0f;
        m_fishController.HookStartEvent();
        m_tackleController.HookStartEvent();

        yield return new WaitForSeconds(0.05f);
        
        if( SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial ){
            if( SingletonMonoBehaviour<TutorialManager>.Instance.m_tutorialStates == TutorialManager.TutorialStates.FishingThrowTab )
            {
                SingletonMonoBehaviour<TutorialManager>.Instance.ShowTutorial(TutorialManager.TutorialStates.FishingHookInfo);
            }
        }
        m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);
        
        yield return null;
    }

    /// <summary>
    /// With m_hookLimitTime at 2, the warning effect runs every frame from 1.0 seconds on, and at
    /// 2.0 seconds with no tap the round fails with HookFail. A tap before then moves to Fight
    /// through OnTapPressEvent.
    /// </summary>
    private void Hook_Update()
    {
        m_hookElapsedTime += Time.deltaTime;
        if (m_hookElapsedTime >= m_hookLimitTime / 2f)
        {
            m_effectController.StartWarning();
        }

        if (m_hookElapsedTime >= m_hookLimitTime)
        {
            m_rootHookMark.SetActive(false);
            m_tackleController.HookFailEvent();    
            
            m_fishingFailType = FishingFailType.HookFail;
            ChangeState(States.ResultFail);
        }
    }

    /// <summary>
    /// Runs on any exit from Hook, whether to Fight, to the tutorial or to failure. It resets the
    /// tutorial step and hides the hook prompt and float view.
    /// </summary>
    private void Hook_Exit()
    {
        if( SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial ){
            SingletonMonoBehaviour<TutorialManager>.Instance.SetDefault();
        }

        m_rootHookMark.SetActive(false);

        m_floatRootTextureCamera.SetActive(false);
        m_floatRootUI.SetActive(false);
        
        m_uiReelTapText.SetActive(false);
    }

    /// <summary>
    /// Restart hook for the hook-mark rotations. Each call restarts them after a 0.5 second pause,
    /// so wiring it to the tween's finish repeats the animation.
    /// </summary>
    public void HookMarkTweenFinshed()
    {
        StartCoroutine(coSetHookMarkTween());
    }

    /// <summary>
    /// Zeroes both rotations before restarting them so each hook prompt begins from the same pose.
    /// </summary>
    private void InitHookMark()
    {
        m_hookMarkTweenRotation01.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_hookMarkTweenRotation02.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        m_hookMarkTweenRotation01.ResetToBeginning();
        m_hookMarkTweenRotation02.ResetToBeginning();

        m_hookMarkTweenRotation01.PlayForward();
        m_hookMarkTweenRotation02.PlayForward();
    }

    private IEnumerator coSetHookMarkTween()
    {
        m_hookMarkTweenRotation01.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_hookMarkTweenRotation02.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        yield return new WaitForSeconds(0.5f);

        m_hookMarkTweenRotation01.ResetToBeginning();
        m_hookMarkTweenRotation02.ResetToBeginning();

        m_hookMarkTweenRotation01.PlayForward();
        m_hookMarkTweenRotation02.PlayForward();

        yield return null;
    }

    // Fight ##########################################################
    private IEnumerator coFishJumpShowPowerSkill()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fish_jump");
        
        yield return new WaitForSeconds(0.4f);

        if ((States)GetState() == States.Fight)
        {
            if (m_tackleController.GetFishLineEnd().position.x < -2f)
            {
                m_powerSkillType = PowerSkillType.Right;
                
                m_uiPowerSkillSlideRight.gameObject.SetActive(true);
                UITexture uiArrow = m_uiPowerSkillSlideRight.GetComponent<UITexture>();
                if (uiArrow != null)
                {
                    uiArrow.color = Color.white;
                }
            }
            else
            {
                m_powerSkillType = PowerSkillType.Left;
                
                m_uiPowerSkillSlideLeft.gameObject.SetActive(true);
                UITexture uiArrow = m_uiPowerSkillSlideLeft.GetComponent<UITexture>();
                if (uiArrow != null)
                {
                    uiArrow.color = Color.white;
                }
            }

            m_powerSkillElapsedTime = 0f;
        }

        yield return null;
    }

    /// <summary>
    /// Same timing and direction rule as the power prompt, but with red arrows and the steal-hook
    /// timer. Fight_Update fails the round if this prompt isn't answered within
    /// m_fishStealHookLimitedTime.
    /// </summary>
    private IEnumerator coFishStrealHookJump()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fish_jump");
        
        yield return new WaitForSeconds(0.4f);

        if ((States)GetState() == States.Fight)
        {
            if (m_tackleController.GetFishLineEnd().position.x < -2f)
            {	
                m_fishStealHookType = PowerSkillType.Right;
                
                m_uiPowerSkillSlideRight.gameObject.SetActive(true);
                UITexture uiArrow = m_uiPowerSkillSlideRight.GetComponent<UITexture>();
                if (uiArrow != null)
                {
                    uiArrow.color = new Color(1f, 0.25f, 0.25f);
                }
            }
            else
            {
                m_fishStealHookType = PowerSkillType.Left;
                
                m_uiPowerSkillSlideLeft.gameObject.SetActive(true);
                UITexture uiArrow = m_uiPowerSkillSlideLeft.GetComponent<UITexture>();
                if (uiArrow != null)
                {
                    uiArrow.color = new Color(1f, 0.25f, 0.25f);
                }
            }

            m_fishStealHookElapsedTime = 0f;
        }

        yield return null;
    }
    
    /// <summary>
    /// Swipe handler during Fight. A full fever gauge plus a release above -0.4 on the y axis
    /// triggers fever damage and empties the gauge, which the next frame clamps back to its
    /// minimum. For an open prompt, a release past ±0.07 world x in the asked direction counts. A
    /// power swipe sets damage for the next frame, and a steal-hook swipe just closes the prompt so
    /// its timeout can't fail the round.
    /// </summary>
    public void OnDragOutEvent()
    {
        if ((States)GetState() == States.Fight)
        {
            if (m_feverCurAmount >= m_feverGauageMinMax.y)
            {
                if (UICamera.lastEventPosition.y > -0.4f)
                {
                    m_feverCurAmount = 0f;
                    m_uiFeverSkillSlide.gameObject.SetActive(false);
                    m_isFeverDamage = true;
                }
            }
            
            if (m_powerSkillType != PowerSkillType.None)
            {
                if (m_powerSkillType == PowerSkillType.Right)
                {
                    if (UICamera.lastWorldPosition.x > 0.07f)
                    {
                        m_isPowerDamage = true;
                        m_uiPowerSkillSlideRight.gameObject.SetActive(false);
                        SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("skill_power", new Vector3(0f, 0f, 5f), Quaternion.Euler(new Vector3(0f, -90f, 0f)));
                    }
                }
                else if (m_powerSkillType == PowerSkillType.Left)
                {
                    if (UICamera.lastWorldPosition.x < -0.07f)
                    {
                        m_isPowerDamage = true;
                        m_uiPowerSkillSlideLeft.gameObject.SetActive(false);
                        SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("skill_power", new Vector3(0f, 0f, 5f), Quaternion.Euler(new Vector3(0f, 90f, 0f)));
                    }
                }
            }
            
            if (m_fishStealHookType != PowerSkillType.None)
            {
            	if (m_fishStealHookType == PowerSkillType.Right)
                {
                    if (UICamera.lastWorldPosition.x > 0.07f)
                    {
                        m_uiPowerSkillSlideRight.gameObject.SetActive(false);
                        SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("skill_power", new Vector3(0f, 0f, 5f), Quaternion.Euler(new Vector3(0f, -90f, 0f)));
		            	m_fishStealHookType = PowerSkillType.None;
                    }
                }
                else if (m_fishStealHookType == PowerSkillType.Left)
                {
                    if (UICamera.lastWorldPosition.x < -0.07f)
                    {
                        m_uiPowerSkillSlideLeft.gameObject.SetActive(false);
                        SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("skill_power", new Vector3(0f, 0f, 5f), Quaternion.Euler(new Vector3(0f, 90f, 0f)));
		            	m_fishStealHookType = PowerSkillType.None;
                    }
                }
            
            }
        }
    }
    
    /// <summary>
    /// Linear search, first match wins. Returns null when the state has no entry, which leaves
    /// tension unchanged during that state.
    /// </summary>
    private FishStateTension GetFishStateTension(FishController.States curState)
    {
        for (int i = 0; i < m_fishStateTensions.Count; ++i)
        {
            if (m_fishStateTensions[i].FishState == curState)
            {
                return m_fishStateTensions[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Subscribed to the fish's state machine in Fight_Enter. Outside Fight it only refocuses. In
    /// Fight it loads the new state's tension rules, removes the previous state's limits and
    /// overlays, then applies the new state's. Only when an entry exists is m_fishOldState updated,
    /// so a state with no entry keeps its predecessor as the one to undo.
    /// </summary>
    private void FishStateChangedCallBack(Enum state)
    {
        m_effectController.StartFocus();
        
        if ((States)GetState() == States.Fight)
        {
            m_curFishStateTension = GetFishStateTension((FishController.States)state);
            
            if (m_curFishStateTension != null)
            {
                if (m_curFishStateTension.TensionUpShake == true)
                {
                    m_uiTensionGauageShakeDummy.SetActive(true);
                    UITweener com = m_uiTensionGauageShakeDummy.GetComponent<UITweener>();
                    if (com != null)
                    {
                        com.enabled = true;
                        com.ResetToBeginning();
                        com.PlayForward();
                    }
                    // The shake mode adds the dummy's offset to this saved base, so capturing the
                    // current value keeps the gauge from jumping when the shake starts.
                    m_tensionShakeSavedAmount = m_tensionCurAmount;
                }
                else
                {
                    m_uiTensionGauageShakeDummy.SetActive(false);
                }

                // Dive를 취하는 Fish의 slider의 최대 상한 값 설정.
                if (m_fishOldState == FishController.States.Dive)
                {
                    m_tensionNormalizedMax = 1f;
                    m_uiDiveInvert.gameObject.SetActive(false);
                }

                // Dive를 취하는 Fish의 slider의 최대 상한 값 설정.
                if (m_fishOldState == FishController.States.HardDive)
                {
                    m_tensionNormalizedMax = 1f;
                    m_uiDiveInvert.gameObject.SetActive(false);
                }

                // ReverseDive를 취하는 Fish의 slider의 최소 하한 값 설정.
                if (m_fishOldState == FishController.States.ReverseDive)
                {
                    m_tensionNormalizedMin = 0f;
                    m_uiDiveNormal.gameObject.SetActive(false);
                }

                // DiveAndReverseDive를 취하는 Fish의 slider의 최고 / 최소 상한 값 설정.
                if (m_fishOldState == FishController.States.DiveAndReverseDive)
                {
                    m_tensionNormalizedMin = 0f;

                    m_tensionNormalizedMax = 1f;

                    m_uiDiveNormal.gameObject.SetActive(false);
                    m_uiDiveInvert.gameObject.SetActive(false);
                }

                if (m_fishOldState == FishController.States.SplashWater)
                {
                    m_uiRootSplashWater.SetActive(false);
                }

                if (m_fishOldState == FishController.States.HardSplashWater)
                {
                    m_uiRootHardSplashWater.SetActive(false);
                }

                // Jump and StealHook only start their delayed prompt coroutines here. The dive and
                // splash branches below set tension and limits at once.
                if ((FishController.States)state == FishController.States.Jump)
                {
                    StartCoroutine(coFishJumpShowPowerSkill());
                }
                else if((FishController.States)state == FishController.States.StealHook)
                {
                	StartCoroutine(coFishStrealHookJump());
                }
                else if ((FishController.States)state == FishController.States.Dive)
                {
                    // Dive moves tension to normalized 0.3 (raw 0.38) and lowers the fail ceiling
                    // to 0.6 (raw 0.56). The ceiling overlay fill is 1 - 0.56 = 0.44, covering the
                    // part of the gauge now above the limit.
                    SetTensionNormalizedAmount(0.3f);
                    m_tensionNormalizedMax = 0.6f;
                    m_uiDiveInvert.fillAmount = 1f - GetTensionNormalizedAmountToUI(m_tensionNormalizedMax);
                    m_uiDiveInvert.gameObject.SetActive(true);
                    UITweener[] coms = m_uiDiveInvert.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < coms.Length; i++)
                    {
                        coms[i].ResetToBeginning();
                        coms[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.HardDive)
                {
                    SetTensionNormalizedAmount(0.3f);
                    m_tensionNormalizedMax = 0.6f;
                    m_uiDiveInvert.fillAmount = 1f - GetTensionNormalizedAmountToUI(m_tensionNormalizedMax);
                    m_uiDiveInvert.gameObject.SetActive(true);
                    UITweener[] coms = m_uiDiveInvert.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < coms.Length; i++)
                    {
                        coms[i].ResetToBeginning();
                        coms[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.ReverseDive)
                {
                    // ReverseDive moves tension to normalized 0.7 (raw 0.62) and raises the floor
                    // to 0.4 (raw 0.44). The floor overlay fill is 0.44 from the bottom.
                    SetTensionNormalizedAmount(0.7f);
                    m_tensionNormalizedMin = 0.4f;
                    m_uiDiveNormal.fillAmount = GetTensionNormalizedAmountToUI(m_tensionNormalizedMin);
                    m_uiDiveNormal.gameObject.SetActive(true);
                    UITweener[] coms = m_uiDiveNormal.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < coms.Length; i++)
                    {
                        coms[i].ResetToBeginning();
                        coms[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.DiveAndReverseDive)
                {
                    // Both limits at once: tension is centred at 0.5 and the player must stay
                    // between normalized 0.4 and 0.6, with both overlays shown.
                    SetTensionNormalizedAmount(0.5f);
                    m_tensionNormalizedMin = 0.4f;
                    m_tensionNormalizedMax = 0.6f;
                    m_uiDiveNormal.fillAmount = GetTensionNormalizedAmountToUI(m_tensionNormalizedMin);
                    m_uiDiveNormal.gameObject.SetActive(true);
                    UITweener[] coms = m_uiDiveNormal.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < coms.Length; i++)
                    {
                        coms[i].ResetToBeginning();
                        coms[i].PlayForward();
                    }

                    m_uiDiveInvert.fillAmount = 1f - GetTensionNormalizedAmountToUI(m_tensionNormalizedMax);
                    m_uiDiveInvert.gameObject.SetActive(true);
                    coms = m_uiDiveInvert.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < coms.Length; i++)
                    {
                        coms[i].ResetToBeginning();
                        coms[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.SplashWater)
                {
                    m_uiRootSplashWater.SetActive(true);
                    UITweener[] coms = m_uiRootSplashWater.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < coms.Length; i++)
                    {
                        coms[i].ResetToBeginning();
                        coms[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.HardSplashWater)
                {
                    m_uiRootHardSplashWater.SetActive(true);
                    UITweener[] coms = m_uiRootHardSplashWater.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < coms.Length; i++)
                    {
                        coms[i].ResetToBeginning();
                        coms[i].PlayForward();
                    }
                }

                m_fishOldState = (FishController.States)state;
            }
        }
    }

    /// <summary>
    /// Shows the fight gauges at their start values without starting the fish, so the fight
    /// tutorial can explain them. TutorialFightInfo_Update waits for the tutorial to signal.
    /// </summary>
    private void TutorialFightInfo_Enter()
    {
        m_uiRootFishTackleGauage.SetActive(true);
        m_uiRootCastingZone.SetActive(false);
        m_uiRootCastingPin.SetActive(false);
        
        m_tensionCurAmount = m_tensionStartAmount;
        m_uiTensionGauage.fillAmount = m_tensionCurAmount;
        m_tensionOldAmount = m_tensionCurAmount;

        m_feverCurAmount = m_feverGauageMinMax.x;
        m_uiFeverGauage.fillAmount = m_feverCurAmount;
        
        SingletonMonoBehaviour<TutorialManager>.Instance.ShowTutorial(TutorialManager.TutorialStates.FishingFightInfo);
    }

    /// <summary>
    /// The tutorial sets m_isCheckFishingWait when its explanation is done. The flag is cleared
    /// here so it moves to Fight only once.
    /// </summary>
    private void TutorialFightInfo_Update()
    {
        if( SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial && SingletonMonoBehaviour<TutorialManager>.Instance.m_isCheckFishingWait )
        {
            SingletonMonoBehaviour<TutorialManager>.Instance.m_isCheckFishingWait = false;
            ChangeState(States.Fight);
        }
    }

    /// <summary>
    /// Clears prompts left from an earlier fight, starts the fish, tackle and target display,
    /// resets tension and fever to their start values, subscribes to fish state changes and reads
    /// the equipment damage. The music is chosen by rarity: 3 or more, 2, otherwise the base track.
    /// </summary>
    private void Fight_Enter()
    {
        m_fishStealHookFail = false;
        m_fishStealHookType = PowerSkillType.None;
        m_powerSkillType = PowerSkillType.None;
        m_fishTargetController.Create(m_fishController, m_tackleController.GetFishLineLength());
        
        m_tackleController.FightStartEvent();
        m_fishController.FightStartEvent();

        m_uiRootFishTackleGauage.SetActive(true);
        m_uiRootCastingZone.SetActive(false);
        m_uiRootCastingPin.SetActive(false);
        
        m_tensionCurAmount = m_tensionStartAmount;
        m_uiTensionGauage.fillAmount = m_tensionCurAmount;
        m_tensionOldAmount = m_tensionCurAmount;

        m_feverCurAmount = m_feverGauageMinMax.x;
        m_uiFeverGauage.fillAmount = m_feverCurAmount;

        m_fishController.stateMachine.Changed += FishStateChangedCallBack;
        m_effectController.ChaseStartEvent(m_fishController.transform);

        m_uiTweenPositionFishTackle.enabled = true;
        m_uiRootFeverEndPoint.SetActive(true);
        
        m_tackleTotalDamage = SingletonMonoBehaviour<AppController>.Instance.GetEquipTotalDamage();
        
        if(m_fishController != null)
        {
            if (m_fishController.Rare >= 3)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_fish_3rare_greater");
            }
            else if (m_fishController.Rare >= 2)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_fish_2rare");
            }
            else
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_fish_1rare");
            }
        }
        
        m_reelVibrationTimeStep = 0.5f;
    }

    /// <summary>
    /// Main fight loop, run every frame. It draws the gauges, moves the tackle tween, times out
    /// prompts, moves tension by the fish state's rates, deals reeling and skill damage, sets the
    /// fish speed, moves the fish and finally checks for landing or failure.
    /// </summary>
    private void Fight_Update()
    {
        // Clamping first keeps any change made outside this loop, such as a fever reset to 0 or a
        // dive's tension jump, inside the drawable ranges before the gauges use them.
        m_tensionCurAmount = Mathf.Clamp(m_tensionCurAmount, m_tensionMinMax.x, m_tensionMinMax.y);
        m_feverCurAmount = Mathf.Clamp(m_feverCurAmount, m_feverGauageMinMax.x, m_feverGauageMinMax.y);

        m_uiTensionGauage.fillAmount = m_tensionCurAmount;
        m_uiFeverGauage.fillAmount = m_feverCurAmount;

        // Fever as 0 to 1 across its raw range turns the end needle from +32.8° (empty) to -32.8°
        // (full). A raw 0.5 gives (0.5 - 0.228) / 0.544 = 0.5, which is 0°.
        float feverNormalData = (m_feverCurAmount - m_feverGauageMinMax.x) / (m_feverGauageMinMax.y - m_feverGauageMinMax.x);
        m_uiRootFeverEndPoint.transform.eulerAngles = new Vector3(m_uiRootFeverEndPoint.transform.eulerAngles.x, m_uiRootFeverEndPoint.transform.eulerAngles.y, 32.8f - (feverNormalData * 32.8f * 2f));

        if (m_isReel) // 릴 강하게 감기
        {
            float tension = GetTensionNormalizedAmount();

            if (m_uiTweenPositionFishTackle.tweenFactor > 0.6f)
            {
                m_uiTweenPositionShakeYDummy.enabled = true;
            }

            if (m_uiTweenPositionFishTackle.tweenFactor > 0.8f)
            {
                m_uiTweenPositionShakeXDummy.enabled = true;
            }

            m_uiTweenPositionFishTackle.duration = 3f;
            m_uiTweenPositionFishTackle.Play();
        }
        else // 릴 약하게 풀기
        {
            m_uiTweenPositionShakeYDummy.enabled = false;
            m_uiTweenPositionShakeXDummy.enabled = false;

            m_uiTweenPositionFishTackle.duration = 0.3f;
            m_uiTweenPositionFishTackle.PlayReverse();
        }

        // Skill
        if (m_powerSkillType != PowerSkillType.None)
        {
            m_powerSkillElapsedTime += Time.deltaTime;
            if (m_powerSkillElapsedTime > m_powerSkillLimitedTime)
            {
                m_powerSkillType = PowerSkillType.None;
                m_uiPowerSkillSlideLeft.gameObject.SetActive(false);
                m_uiPowerSkillSlideRight.gameObject.SetActive(false);
            }
        }

		// An unanswered steal-hook prompt sets m_fishStealHookFail, which the distance check below
		// turns into a DistanceLimit failure.
		if (m_fishStealHookType != PowerSkillType.None)
        {
            m_fishStealHookElapsedTime += Time.deltaTime;
            if (m_fishStealHookElapsedTime > m_fishStealHookLimitedTime)
            {
                m_fishStealHookType = PowerSkillType.None;
                m_uiPowerSkillSlideLeft.gameObject.SetActive(false);
                m_uiPowerSkillSlideRight.gameObject.SetActive(false);
				m_fishStealHookFail =  true;
            }
        }
        // The state's speeds are scaled by the raw range ratio 0.6, so they read in normalized
        // units per second. An up speed of 0.5 moves raw tension 0.3 per second, or normalized 0.5
        // per second. The down speed is added too, so its sign in the data sets the direction. In
        // shake mode the speed moves the saved base and the dummy's offset rides on top of it.
        if (m_curFishStateTension != null)
        {
            if (m_curFishStateTension.TensionUpShake)
            {
                if (m_isReel)
                {
                    m_tensionCurAmount = m_tensionShakeSavedAmount + m_uiTensionGauageShakeDummy.transform.position.x;
                    m_tensionShakeSavedAmount += Time.deltaTime * m_curFishStateTension.TensionUpSpeed * GetTensionValueToUIRatio();
                    
                    if((FishController.States)m_fishController.GetState() != FishController.States.Groggy)
                    {
                        m_tackleController.FightAttackNormalEvent();
                    }
                }
                else
                {
                    m_tensionCurAmount = m_tensionShakeSavedAmount;
                    m_tensionShakeSavedAmount += Time.deltaTime * m_curFishStateTension.TensionDownSpeed * GetTensionValueToUIRatio();
                    m_tackleController.FightAttackEndEvent();
                }
            }
            else
            {
                if (m_isReel)
                {
                    m_tensionCurAmount += Time.deltaTime * m_curFishStateTension.TensionUpSpeed * GetTensionValueToUIRatio();
                    
                    if((FishController.States)m_fishController.GetState() != FishController.States.Groggy)
                    {
                        m_tackleController.FightAttackNormalEvent();
                    }
                }
                else
                {
                    m_tensionCurAmount += Time.deltaTime * m_curFishStateTension.TensionDownSpeed * GetTensionValueToUIRatio();
                    m_tackleController.FightAttackEndEvent();
                }
            }
        }

        // Read once here for the sounds below. The speed block reads the state again.
        FishController.States fishCurState = (FishController.States)m_fishController.GetState();

        // Only holding the reel advances the hit timers. Releasing resets only the continuous
        // total, so a critical needs 5 seconds of unbroken reeling.
        if (m_isReel)
        {
            PlayBail(true);
            m_reelTotalElapsedTime += Time.deltaTime;
            m_reelAttackElapsedTime += Time.deltaTime;
            m_reelVibrationElapsedTime += Time.deltaTime;
            
            if( fishCurState != FishController.States.Crazy ){
                SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopEffect("game_reeling_up");
                SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect("game_reeling_down");
            }
        }
        else
        {
            PlayBail(false);
            m_reelTotalElapsedTime = 0f;
            
            SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect("game_reeling_up");
            SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopEffect("game_reeling_down");
        }
        
        if( fishCurState == FishController.States.Crazy || fishCurState == FishController.States.HardCrazy ){
            SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopEffect("game_reel_fish_crazy");
        }else{
            SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect("game_reel_fish_crazy");
        }
        
        if (m_reelVibrationElapsedTime >= m_reelVibrationTimeStep)
        {
            m_reelVibrationElapsedTime = 0f;
            m_effectController.StartVibration(EffectController.VibrationIntensity.Low);
        }

        // Critical
        if (m_reelTotalElapsedTime >= 5f)
        {
            m_reelTotalElapsedTime = 0f;
            m_reelAttackElapsedTime = 0f;
            float totalDamageValue = m_tackleTotalDamage * 1.5f;
            m_fishController.DamagedEvent(Global.DamageType.Critical, (long)totalDamageValue);
            m_fishTargetController.SetDamage("-" + ((int)totalDamageValue) + " Critical");
        }
        else if (m_reelAttackElapsedTime >= 1f)
        {
            m_reelAttackElapsedTime = 0f;
            float totalDamageValue = m_tackleTotalDamage;
            m_fishController.DamagedEvent(Global.DamageType.Normal, (long)totalDamageValue);
            m_fishTargetController.SetDamage("-" + ((int)totalDamageValue));
        }

        // Fever damage is twice the equipment damage plus a percent of that, used as a fraction.
        // Damage 100 with 0.2 gives 200 + 40 = 240.
        if (m_isFeverDamage)
        {
            float totalDamageValue = m_tackleTotalDamage * 2f;

            totalDamageValue += (totalDamageValue * SingletonMonoBehaviour<AppController>.Instance.FeverSkillAddDamagePercent); 
            
            m_fishController.DamagedEvent(Global.DamageType.Fever, (long)(totalDamageValue));
            m_fishTargetController.SetDamage("-" + ((int)totalDamageValue) + " Fever");
            m_isFeverDamage = false;

            m_effectController.CameraAnimation(EffectController.AnimationName.FeverSkillShake, null);
            m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);
            m_effectController.StartFocus();
            
            SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("skill_fever", new Vector3(0f, 0f, 5f), Quaternion.identity);
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_skill_fever");
        }

        // Power damage uses the same formula with its own percent, also stuns the fish, and closes
        // the prompt.
        if (m_isPowerDamage)
        {
            float totalDamageValue = m_tackleTotalDamage * 2f;
            totalDamageValue += (totalDamageValue * SingletonMonoBehaviour<AppController>.Instance.PowerSkillAddDamagePercent);
            
            m_fishController.DamagedEvent(Global.DamageType.Power, (long)(totalDamageValue));
            m_fishController.StunEvent();
            m_fishTargetController.SetDamage("-" + ((int)totalDamageValue) + " Power");
            m_isPowerDamage = false;

            m_effectController.CameraAnimation(EffectController.AnimationName.PowerSkillShake, null);
            m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);
            m_effectController.StartFocus();
            
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_skill_power");
            m_powerSkillType = PowerSkillType.None;
        }

        // While reeling, the first clamp caps speed at zero at most. Outside Groggy it then falls
        // by (damage / MaxProvocation) * (1.04 + damage / 500) per second and is held within
        // [-damage / 100, 0]. Damage 100 and provocation 50 give 2.48 per second down to -1. In
        // Groggy it falls 100 times faster than the base rate with no lower limit. On release
        // speed becomes MaxProvocation / 100, a positive value.
        if (m_isReel)
        {
            m_fishController.Speed = Mathf.Clamp(m_fishController.Speed, m_fishController.Speed, 0f);

            if ((FishController.States)m_fishController.GetState() == FishController.States.Groggy)
            {
                m_fishController.Speed -= (m_tackleTotalDamage / m_fishController.MaxProvocation) * Time.deltaTime * 100;
            }
            else
            {
                float total = 1.04f + m_tackleTotalDamage / 500f;
                m_fishController.Speed -= (m_tackleTotalDamage / m_fishController.MaxProvocation) * Time.deltaTime * total;
                m_fishController.Speed = Mathf.Clamp(m_fishController.Speed, -m_tackleTotalDamage / 100f, 0f);
            }
        }
        else
        {
            m_fishController.Speed = m_fishController.MaxProvocation / 100f;
        }

        // Distance is measured from a point 4 units in front of the tackle on the fish's line. A
        // fish at z 6 with the tackle at z 0 reads (6 - 4) * 10 = 20.0m.
        Vector3 fishPosition = m_fishController.transform.position;
        Vector3 fpFishPosition = new Vector3(m_tackleController.transform.position.x, fishPosition.y, m_tackleController.transform.position.z + 4f);
        float fishDistance = (fishPosition.z - fpFishPosition.z) * REAL_VIEW_SCALE;

        // 일반 모드
        string fishDistanceText = fishDistance.ToString("F1") + "m";
        float warnLimitDistance = 12.0f;
        // The warning starts within 12 m of the line length. With a 100 m line, 88 m or more is
        // shown as a warning.
        if (fishDistance < m_tackleController.GetFishLineLength() - warnLimitDistance)
        {
            m_fishTargetController.SetDistance(fishDistanceText, false);
        }
        else
        // 경고 모드
        {
            m_fishTargetController.SetDistance(fishDistanceText, true);
            m_effectController.StartWarning();
        }

        // Warns when normalized tension is within 0.06 of the floor at 0 or of the current
        // ceiling, which is 0.54 during a dive.
        if (GetTensionNormalizedAmount() <= 0.06f || GetTensionNormalizedAmount() >= TensionNormalizedMax - 0.06f)
        {
            m_effectController.StartWarning();
        }

        // Fever Effect
        if (m_feverCurAmount >= m_feverGauageMinMax.y)
        {
            m_uiFeverSkillSlide.gameObject.SetActive(true);
            TweenAlpha tweenAlphaFeverSkill = m_uiFeverGauage.gameObject.GetComponent<TweenAlpha>();
            if (tweenAlphaFeverSkill != null)
            {
                if (tweenAlphaFeverSkill.enabled == false)
                {
                    tweenAlphaFeverSkill.enabled = true;
                    tweenAlphaFeverSkill.Play(true);
                }
            }
            
            if( SingletonMonoBehaviour<SoundManager>.Instance.IsPlayOneShot("game_fever_max") == false )
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fever_max");
            }
        }
        else
        {
            TweenAlpha tweenAlphaFeverSkill = m_uiFeverGauage.gameObject.GetComponent<TweenAlpha>();
            if (tweenAlphaFeverSkill != null)
            {
                tweenAlphaFeverSkill.enabled = false;
                m_uiFeverGauage.color = new Color(1f, 1f, 1f, 1f);
            }
        }
        
        // Fever fills only while normalized tension is in [0.9, 1) and the gauge isn't full. It
        // also speeds up the reel vibration as feedback.
        if (GetTensionNormalizedAmount() >= m_tensionNormalizedFever && GetTensionNormalizedAmount() < 1f && m_feverCurAmount < m_feverGauageMinMax.y)
        {
            m_feverCurAmount += Time.deltaTime * m_feverAddAmount;
            m_uiFeverAddEffect.SetActive(true);
            m_reelVibrationTimeStep = 0.2f;
            SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopEffect("game_fever_add");
        }
        else
        {
            m_uiFeverAddEffect.SetActive(false);
            m_reelVibrationTimeStep = 0.5f;
            SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect("game_fever_add");
        }

        m_tensionOldAmount = m_tensionCurAmount;

        // Raw 0.6 is normalized 0.667. Above it the tackle shows its strained look.
        if (m_tensionCurAmount >= 0.6f)
        {
            m_tackleController.TensionEvent(true);
        }
        else
        {
            m_tackleController.TensionEvent(false);
        }

        // The fish still fights while it is beyond the landing line at z 4. It moves along the
        // direction from the tackle by speed / 10 world units per second, so positive speed pulls
        // away and negative speed reels it in. Reaching z 4 or less lands it.
        if (m_fishController.transform.position.z > 4f)
        {
            Vector3 fv = m_fishController.transform.position - new Vector3(m_tackleController.transform.position.x, m_fishController.transform.position.y, m_tackleController.transform.position.z);
            Vector3 tv = fv.normalized * (m_fishController.Speed / REAL_VIEW_SCALE * Time.deltaTime);
            m_fishController.transform.position += tv;

            // 실패 조건 검사
            // 텐션 초과 or Distance 초과 
            if (GetTensionNormalizedAmount() <= m_tensionNormalizedMin)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fishline_broken");
                m_fishingFailType = FishingFailType.TentionLimit;
                ChangeState(States.ResultFail);
            }
            else if (GetTensionNormalizedAmount() >= m_tensionNormalizedMax)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fishline_broken");
                m_fishingFailType = FishingFailType.TentionLimit;
                ChangeState(States.ResultFail);
            }
            else if (m_tackleController.GetFishLineLength() < fishDistance || m_fishStealHookFail == true)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fishline_broken");

                m_fishingFailType = FishingFailType.DistanceLimit;
                ChangeState(States.ResultFail);
            }
        }
        else
        {
            ChangeState(States.ResultSuccess);
        }
        
    }

    /// <summary>
    /// Removes every fight overlay, loop sound and prompt, puts the tackle tween back at its start
    /// and restores the full 0 to 1 tension band so the next fight doesn't inherit a dive's limits.
    /// </summary>
    private void Fight_Exit()
    {
        m_uiDiveNormal.gameObject.SetActive(false);
        m_uiDiveInvert.gameObject.SetActive(false);
        
        m_uiRootSplashWater.gameObject.SetActive(false);
        m_uiRootHardSplashWater.gameObject.SetActive(false);
        m_uiFeverAddEffect.SetActive(false);
        
        m_curFishStateTension = null;
        
        SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect("game_reeling_up");
        SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect("game_reeling_down");
        SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect("game_reel_fish_crazy");
        SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect("game_fever_add");
        
        StopBail();

        m_effectController.ChaseStopEvent();
        
        m_uiFeverSkillSlide.gameObject.SetActive(false);
        m_uiPowerSkillSlideLeft.gameObject.SetActive(false);
        m_uiPowerSkillSlideRight.gameObject.SetActive(false);

        m_uiTweenPositionFishTackle.Sample(0f, true);
        m_uiTweenPositionFishTackle.enabled = false;
        m_uiTweenPositionShakeYDummy.enabled = false;
        m_uiTweenPositionShakeXDummy.enabled = false;

        m_uiTweenPositionFishTackle.Sample(0f, true);
        m_uiTweenPositionFishTackle.enabled = false;

        m_tensionNormalizedMax = 1f;
        m_tensionNormalizedMin = 0f;
    }

    // ResultFail ##########################################################
    private IEnumerator ResultFail_Enter()
    {
        m_uiRootReel.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);

        m_fishTargetController.StopChaseEvent();
        m_tackleController.ResultFailEvent();
        m_fishController.ResultFailEvent();
        
        m_effectController.CameraAnimation(EffectController.AnimationName.Normal_failed, null);
        m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);

        yield return new WaitForSeconds(2f);
        
        m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);

        yield return new WaitForSeconds(2f);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("fish_run_transform", m_dummyFishRunPosition);
        GameMode nowGameMode = SingletonMonoBehaviour<AppController>.Instance.GameMode;
        
        if( nowGameMode == GameMode.Tour ){
            dic.Add("fishing_throw_data", m_fishingThrowData);
        }else if( nowGameMode == GameMode.Contest ){
            dic.Add("contest_throw_data", m_contestThrowData);
        }else if( nowGameMode == GameMode.Test ){
            dic.Add("test_throw_data", m_testThrowData);
        }

        SetFishingFailType();
        m_resultFailController.CreateContents(dic, ResultFailCallBack);
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(true);
        m_uiRootLevel.SetActive(true);
        
        if( SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial ){
            SingletonMonoBehaviour<TutorialManager>.Instance.ShowTutorial(TutorialManager.TutorialStates.FishingResultFailInfo);
        }
        
        if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Tour)
        {
            SingletonMonoBehaviour<AnalyticsManager>.Instance.Tour("fail", SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx);
        }
        else if(SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Contest)
        {
            SingletonMonoBehaviour<AnalyticsManager>.Instance.Contest("fail", SingletonMonoBehaviour<AppController>.Instance.ContestGroupIdx);
        }
        
        yield return null;
    }
	
	/// <summary>
	/// Reached from a confirmed server error during a retry. It rebuilds the tackle and reopens the
	/// failure panel with the stored throw data, passing false so the failure popup isn't shown.
	/// </summary>
	public void RetryServerError_Enter()
	{
        m_uiRootReel.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);

        if (m_tackleController != null) m_tackleController.Unload();
        m_tackleController = CreateTackle();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        GameMode nowGameMode = SingletonMonoBehaviour<AppController>.Instance.GameMode;
        if (nowGameMode == GameMode.Tour)
        {
            dic.Add("fishing_throw_data", m_fishingThrowData);
        }
        else if (nowGameMode == GameMode.Contest)
        {
            dic.Add("contest_throw_data", m_contestThrowData);
        }
        else if (nowGameMode == GameMode.Test)
        {
            dic.Add("test_throw_data", m_testThrowData);
        }

        SetFishingFailType(false);
        m_resultFailController.CreateContents(dic, ResultFailCallBack);
        m_uiRootLevel.SetActive(true);
	}

    /// <summary>
    /// "giveup" reloads the round. "retry" holds a string, and only "true" starts GoRetry with the
    /// retry flag set. Any other value reloads. Time scale is set back to 1 either way. A null
    /// dictionary or one with neither key does nothing.
    /// </summary>
    private void ResultFailCallBack(Dictionary<string, object> dic)
    {
        if (dic != null)
        {
            if (dic.ContainsKey("giveup"))
            {
                Time.timeScale = 1f;
                ChangeState(States.Load);
            }
            else if (dic.ContainsKey("retry"))
            {
                Time.timeScale = 1f;
                var isRetry = (string)dic["retry"];
                if (isRetry == "true")
                {
                    m_isThrowRetry = true;
                    ChangeState(States.GoRetry);
                }
                else
                {
                    m_isThrowRetry = false;
                    ChangeState(States.Load);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the scene like Load but goes straight to CastingShoot. Because m_isThrowRetry is
    /// set, the landing skips the bait throw and SendPacketThrow sends a retry request.
    /// </summary>
    private void GoRetry_Enter()
    {
        if (m_fishController != null) m_fishController.UnLoad();
        if (m_tackleController != null) m_tackleController.Unload(); 
        if (m_groundBaitController != null) m_groundBaitController.UnLoad();

        m_uiRootStart.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);
        
        m_uiRootCastingZone.SetActive(true);
        m_uiRootCastingPin.SetActive(true);

        CreateEnvironment();
        m_tackleController = CreateTackle();
        m_effectController.Create(this);

        m_uiRootReel.SetActive(true);
        m_uiRootLevel.SetActive(false);
        
        m_resultFailController.HideContents();
		
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(false);
        ChangeState(States.CastingShoot);
    }

    // ResultSuccess ##########################################################
    private IEnumerator ResultSuccess_Enter()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fish_jump");
        
        m_effectController.StartScreenWaterEffect();
        m_effectController.StartVibration(EffectController.VibrationIntensity.High);

        m_uiRootReel.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);

        m_fishTargetController.StopChaseEvent();
        m_tackleController.LandingEvent();
        
        m_fishController.LandingStartEvent();

        yield return new WaitForSeconds(0.6f);

        if(m_fishController != null)
        {
            if (m_fishController.Rare >= 3)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_landing_fish_3rare_greater");
            }
            else if (m_fishController.Rare >= 2)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_landing_fish_2rare");
            }
            else
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_landing_fish_1rare");
           }
        }
        
        m_effectController.CameraAnimation(EffectController.AnimationName.Landing, m_fishController.GetMouth());

        Time.timeScale = 0.1f;
        
        yield return new WaitForSeconds(0.3f);
        
        Time.timeScale = 1f;
        m_effectController.StartWhiteFadeIn();

        yield return new WaitForEndOfFrame();
    
        m_tackleController.HideBody();
        m_tackleController.FishLineStartPosition = m_dummySuccessFishPosition.position + (Vector3.up * 2f);

        m_effectController.StopScreenWaterEffect();
        m_effectController.CameraAnimation(EffectController.AnimationName.ResultSuccess, null);
        
        m_tackleController.ResultSuccessEvent();
        m_fishController.ResultSuccessEvent(m_dummySuccessFishPosition);

        yield return new WaitForSeconds(0.1f);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        GameMode nowGameMode = SingletonMonoBehaviour<AppController>.Instance.GameMode;
        if( nowGameMode == GameMode.Tour ){
            dic.Add("fishing_throw_data", m_fishingThrowData);
        }else if( nowGameMode == GameMode.Contest ){
            dic.Add("contest_throw_data", m_contestThrowData);
        }else if( nowGameMode == GameMode.Test ){
            dic.Add("test_throw_data", m_testThrowData);
        }
		
        m_resultSuccessController.CreateContents(dic, ResultSuccessCallBack);
        
        m_effectController.StartBlurEffect();
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(true);
        m_uiRootLevel.SetActive(true);
        
        if( SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial ){
            SingletonMonoBehaviour<TutorialManager>.Instance.ShowTutorial(TutorialManager.TutorialStates.FishingResultSuccessInfo);
        }

        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_start");

        yield return null;
    }

    /// <summary>
    /// Only "complete" ends the result and reloads. Cash and the level gauge are refreshed on every
    /// callback, since the result panel can grant rewards before it completes.
    /// </summary>
    private void ResultSuccessCallBack(Dictionary<string, object> dic)
    {
        if (dic != null)
        {
            if (dic.ContainsKey("complete"))
            {
                Time.timeScale = 1f;
                ChangeState(States.Load);
            }
        }

        SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateCash();
        SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateLevelGauage(m_uiLevel, m_uiExp, m_uiGaugePercent);
    }
    
    /// <summary>
    /// Maps raw tension onto 0 to 1 across m_tensionMinMax and clamps it. Raw 0.62 gives (0.62 -
    /// 0.2) / 0.6 = 0.7.
    /// </summary>
    public float GetTensionNormalizedAmount()
    {
        float data = (m_tensionCurAmount - m_tensionMinMax.x) / (m_tensionMinMax.y - m_tensionMinMax.x);
        data = Mathf.Clamp(data, 0f, 1f);
        return data;
    }
    
    /// <summary>
    /// Inverse of GetTensionNormalizedAmount: normalized 0.3 stores raw 0.38.
    /// </summary>
    public void SetTensionNormalizedAmount(float normalizedAmount)
    {
        m_tensionCurAmount = normalizedAmount * (m_tensionMinMax.y - m_tensionMinMax.x) + m_tensionMinMax.x;
    }
    
    /// <summary>
    /// Same conversion as SetTensionNormalizedAmount without storing the result. It gives the raw
    /// fill for a normalized limit, so 0.4 gives 0.44.
    /// </summary>
    public float GetTensionNormalizedAmountToUI(float normalizedAmount)
    {
        float data = (float)(normalizedAmount * (m_tensionMinMax.y - m_tensionMinMax.x) + m_tensionMinMax.x);
        return data;
    }

    /// <summary>
    /// Raw width of the tension range (0.6), used to turn per-second normalized rates into raw
    /// changes.
    /// </summary>
    public float GetTensionValueToUIRatio()
    {
        float data = (float)(m_tensionMinMax.y - m_tensionMinMax.x) / 1f;
        return data;
    }

    /// <summary>
    /// Finds the reel's "RootBail" child and sets its rotation tween to loop. The target is the
    /// bail's world z position minus 360 for forward or plus 720 for backward. Nothing happens if
    /// the child is missing.
    /// </summary>
    private void PlayBail(bool forward)
    {
        GameObject goBail = Util.GetGameObjectInChildren(m_uiRootReel, "RootBail");
        if (goBail != null)
        {
            TweenRotation com = goBail.GetComponent<TweenRotation>();
            com.enabled = true;
            com.PlayForward();

            if (forward)
            {
                com.to.z = goBail.transform.position.z - 360f;
            }
            else
            {
                com.to.z = goBail.transform.position.z + 720f;
            }

            com.style = UITweener.Style.Loop;
        }
    }

    /// <summary>
    /// Switches the bail tween to a small ping-pong at position z + 20, so the bail wobbles instead
    /// of spinning. It doesn't disable the tween.
    /// </summary>
    private void StopBail()
    {
        var goBail = Util.GetGameObjectInChildren(m_uiRootReel, "RootBail");

        if (goBail != null)
        {
            TweenRotation com = goBail.GetComponent<TweenRotation>();
            com.to.z = goBail.transform.position.z + 20f;
            com.style = UITweener.Style.PingPong;
        }
    }

    /// <summary>
    /// Both bounds are exclusive. With the zone at 10°, a pin at 11.5° is Perfect (8 to 12), 18° is
    /// Good (0.5 to 19.5) and 20° is Miss.
    /// </summary>
    public Score GetScoreCasting()
    {
        float min = m_castingZoneAngle + m_castingPerfectMinMax.x;
        float max = m_castingZoneAngle + m_castingPerfectMinMax.y;

        if (m_castingPinAngle > min && m_castingPinAngle < max)
        {
            return Score.Perfect;
        }
        else
        {
            min = m_castingZoneAngle + m_castingGoodMinMax.x;
            max = m_castingZoneAngle + m_castingGoodMinMax.y;

            if (m_castingPinAngle > min && m_castingPinAngle < max)
            {
                return Score.Good;
            }
        }

        return Score.Miss;
    }

    /// <summary>
    /// Same grading against the bait zone. ThrowBaitUserInput_Update calls it every frame to decide
    /// when the throw resolves.
    /// </summary>
    public Score GetScoreThrowGroundBait()
    {
        float min = m_throwBaitZoneAngle + m_throwBaitPerfectMinMax.x;
        float max = m_throwBaitZoneAngle + m_throwBaitPerfectMinMax.y;

        if (m_throwBaitPinAngle > min && m_throwBaitPinAngle < max)
        {
            return Score.Perfect;
        }
        else
        {
            min = m_throwBaitZoneAngle + m_throwBaitGoodMinMax.x;
            max = m_throwBaitZoneAngle + m_throwBaitGoodMinMax.y;

            if (m_throwBaitPinAngle > min && m_throwBaitPinAngle < max)
            {
                return Score.Good;
            }
        }

        return Score.Miss;
    }

    /// <summary>
    /// Tour builds from the played map row and Contest from the contest group row, each only if
    /// found. Any other mode uses fixed land and far-view resources.
    /// </summary>
    private void CreateEnvironment()
    {
        if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Tour)
        {
            TBMap map = SingletonMonoBehaviour<TableManager>.Instance.GetMap(SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx);
            if (map != null)
            {
                m_environmentController.Create(map.MapLand, map.MapFaraway);
            }
        }
        else if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Contest)
        {
            TBContestGroup map = SingletonMonoBehaviour<TableManager>.Instance.GetContestGroup(SingletonMonoBehaviour<AppController>.Instance.ContestGroupIdx);
            if (map != null)
            {
                m_environmentController.Create(map.MapLand, map.MapFaraway);
            }
        }
        else
        {
            m_environmentController.Create("boat_03", "map_obj_01");
        }
    }

    /// <summary>
    /// Needs the rod, reel and line to be equipped. Enchant rows lead to the base rod and reel
    /// rows. A reel of type "bait" loads the rod prefab with the "_r" suffix. The new object is
    /// placed at the tackle dummy and given a TackleController set up with the line length from the
    /// table. It returns null when gear or the rod row is missing, and callers keep that null.
    /// </summary>
    private TackleController CreateTackle()
    {
        EquipTool nowRod = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
        EquipTool nowReel = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
        EquipItem nowFishLine = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());

        if (nowRod != null && nowReel != null && nowFishLine != null)
        {
            TBRodEnchant rodEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(nowRod.ItemIdx);
            TBReelEnchant reelEnchant = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(nowReel.ItemIdx);
            TBRod tbRod = SingletonMonoBehaviour<TableManager>.Instance.GetRod(rodEnchant.RodIdx);
            TBReel tbReel = SingletonMonoBehaviour<TableManager>.Instance.GetReel(reelEnchant.ReelIdx);
            TBFishLine tbFishLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(nowFishLine.ItemIdx);

            if (tbRod != null)
            {
				string rodPath = "Rod/" + tbRod.UnityFileRod;
				if( tbReel.ReelType == "bait" )
				{
					rodPath = rodPath + "_r";	
				}
				
                GameObject go = (GameObject)Instantiate(SingletonMonoBehaviour<ResourceManager>.Instance.Load(rodPath), Vector3.one, Quaternion.identity);
                go.transform.position = m_dummyTacklePosition.position;

                TackleController tc = go.AddComponent<TackleController>();
                tc.Create(this, m_dummyCastingPosition, tbRod.UnityTextureRod, tbRod.UnityFileGrip, tbRod.UnityTextureGrip,
                    tbReel.ReelType, tbReel.UnityFileReel, tbReel.UnityTextureReelBody, tbReel.UnityTextureReelHandle,
                    tbFishLine.Length);

                return tc;
            }
        }

        return null;
    }

    /// <summary>
    /// Loads the chum prefab and adds a GroundBaitController that flies from the casting point to
    /// the bait dummy. Returns null if the resource fails to load.
    /// </summary>
    private GroundBaitController CreateGroundBait()
    {
        string path = "GroundBait/fishing_chum";
        UnityEngine.Object obj = SingletonMonoBehaviour<ResourceManager>.Instance.Load(path);
        if (obj != null)
        {
            GameObject go = (GameObject)Instantiate(obj, new Vector3(0f, 0f, 0f), Quaternion.identity);
            if (go != null)
            {
                GroundBaitController gbc = go.AddComponent<GroundBaitController>();
                gbc.Create(this, m_dummyGroundBaitPosition, m_dummyCastingPosition);

                return gbc;
            }
        }

        return null;
    }

    //점수 텍스트 출력
    private void StartScoreText(Score score, string message)
    {
        StartCoroutine(coStartScoreText(score, message));
    }

    /// <summary>
    /// Shows the banner for the grade, reveals its message label 0.5 seconds later and hides both
    /// after another 1.5 seconds. Two calls close together share the same objects, so the first
    /// one's hide also hides the second banner.
    /// </summary>
    private IEnumerator coStartScoreText(Score score, string text)
    {
        UITweener[] coms = null;
        GameObject go = null;
        UILabel label = null;
        if (score == Score.Miss)
        {
            go = m_uiRootMissText;
            coms = go.GetComponents<UITweener>();
            label = Util.GetComponentInChildren<UILabel>(go, "Label(Message)");
        }
        else if (score == Score.Good)
        {
            go = m_uiRootGoodText;
            coms = go.GetComponents<UITweener>();
            label = Util.GetComponentInChildren<UILabel>(go, "Label(Message)");
        }
        else
        {
            go = m_uiRootPerfectText;
            coms = go.GetComponents<UITweener>();
            label = Util.GetComponentInChildren<UILabel>(go, "Label(Message)");
        }

        if (label != null)
        {
            label.text = text;
        }

        for (int i = 0; i < coms.Length; i++)
        {
            coms[i].ResetToBeginning();
            coms[i].PlayForward();
        }

        go.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        label.gameObject.SetActive(true);
        coms = label.GetComponents<UITweener>();
        for (int i = 0; i < coms.Length; i++)
        {
            coms[i].ResetToBeginning();
            coms[i].PlayForward();
        }

        yield return new WaitForSeconds(1.5f);

        go.SetActive(false);
        label.gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Takes the fish grade from the current mode's throw data (1 if the mode matches none), loads
    /// the fish prefab at the line end, scales it by UnityScale / 100 (150 gives 1.5) and puts it
    /// and all its children on the Fish layer. A FishController is added if the prefab lacks one.
    /// The fish starts SpawnMin..SpawnMax metres past the landing line and one unit down. A roll of
    /// 40 m places it 4 + 4 units ahead of the tackle, which Fight_Update shows as 40.0m.
    /// </summary>
    private FishController CreateFish()
    {
        long fishGradeIdx = 1;
        GameMode nowGameMode = SingletonMonoBehaviour<AppController>.Instance.GameMode;
        if( nowGameMode == GameMode.Tour ){
            fishGradeIdx = m_fishingThrowData.m_fishGradeIdx;
        }else if( nowGameMode == GameMode.Contest ){
            fishGradeIdx = m_contestThrowData.m_fishGradeIdx;
        }else if( nowGameMode == GameMode.Test ){
            fishGradeIdx = m_testThrowData.m_fishGradeIdx;
        }

        TBFishGrade fishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIdx);
        if (fishGrade != null)
        {
            TBFish fish = SingletonMonoBehaviour<TableManager>.Instance.GetFish(fishGrade.FishIdx);
            if (fish != null)
            {
                string path = "Fish/" + fish.UnityFile;
                UnityEngine.Object obj = SingletonMonoBehaviour<ResourceManager>.Instance.Load(path);
                if (obj != null)
                {
                    GameObject go = Instantiate(obj, m_tackleController.GetFishLineEnd().position, Quaternion.identity) as GameObject;
                    float scale = fish.UnityScale / 100f;
                    go.transform.localScale = new Vector3(scale, scale, scale);
                    
					go.layer = LayerMask.NameToLayer("Fish");
                    Transform[] gos = go.GetComponentsInChildren<Transform>();
                    for (int i = 0; i <= gos.Length - 1; i++)
                    {
                        gos[i].gameObject.layer = LayerMask.NameToLayer("Fish");
                    }
                    
                    if (go != null)
                    {
                        FishController fc = go.GetComponent<FishController>();
                        if (fc == null)
                        {
                            go.AddComponent<FishController>();
                        }

                        fc = go.GetComponent<FishController>();
                        if (fc != null)
                        {
                            float distance = UnityEngine.Random.Range((float)fishGrade.SpawnMin, (float)fishGrade.SpawnMax);
                            Vector3 startPosition = m_dummyTacklePosition.position + (4f * Vector3.forward) + (distance / REAL_VIEW_SCALE * Vector3.forward);
                            startPosition = startPosition + (Vector3.down * 1f);
                            fc.Create(this, m_tackleController.GetFishLineEnd(), startPosition, fish.Rare, fishGrade.Hp, fishGrade.Provocation, fishGrade.FishStateGroupIdx);
                        }

                        return fc;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// On the success screen, a press on the fish makes it flap, with a light rumble, a sound and a
    /// water splash.
    /// </summary>
    public void OnFishShakePressEvent()
    {
        if ((States)GetState() == States.ResultSuccess)
        {
            if (m_fishController != null)
            {
                m_effectController.StartVibration(EffectController.VibrationIntensity.Low);
                m_fishController.ShakeEvent();
                
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_result_fish_flap");
                m_effectController.StartScreenWaterEffect();
            }
        }
    }

    /// <summary>
    /// Chooses the failure comment by m_fishingFailType and keeps the generic text when none was
    /// set. The popup flag is passed on unchanged.
    /// </summary>
    private void SetFishingFailType(bool isShowFailPopup = true)
    {
        string failText = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_fail_des_01");
        if (m_fishingFailType == FishingFailType.TentionLimit)
        {
            failText = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_fail_comment_01");
        }
        else if (m_fishingFailType == FishingFailType.DistanceLimit)
        {
            failText = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_fail_comment_02");
        }
        else if (m_fishingFailType == FishingFailType.HookFail)
        {
            failText = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_fail_comment_03");
        }
        
        m_resultFailController.SetResultFailText(failText,isShowFailPopup);
    }

    /// <summary>
    /// Hides every icon first so only the ones chosen later show. The root follows showHint.
    /// </summary>
    private void SetHintIcon(bool showHint)
    {
        for(int i = 0; i < m_HintIconList.Count; i++)
        {
            m_HintIconList[i].SetActive(false);
        }
        m_rootHintIcon.SetActive(showHint);
    }

    /// <summary>
    /// For each icon index, decides by HintType whether it applies: boss when the map's boss fish
    /// is this grade's fish, new fish or new record when the flag is above 0, and special when
    /// grade is 5 or more. Shown icons pop from 5x scale to 1x over 0.7 seconds, each 0.1 seconds
    /// after the one before, and fade in 0.2 seconds after their pop starts. All icons are hidden
    /// after DestroyTime seconds.
    /// </summary>
    private IEnumerator ShowHintIcon(FishingThrowData fishingThrowData, float DestroyTime = 3f)
    {
        SetHintIcon(true);
        
        long fishGradeIdx = fishingThrowData.m_fishGradeIdx; 
        long newFish = fishingThrowData.m_new;
        long newRecord = fishingThrowData.m_newRecord;
        long special = fishingThrowData.m_grade;
        
		float tweenDelay = 0f;
		
        for(int i = 0; i < m_HintIconList.Count; i++)
        {
            bool isCheckIconShow = false;
            
            if (i == (int)HintType.Boss)
            {
                TBFishGrade tbFishGrade = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(fishGradeIdx);
                if (tbFishGrade != null)
                {
                    TBMap tbMap = SingletonMonoBehaviour<TableManager>.Instance.GetMap(SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx);
                    if (tbMap != null)
                    {
                        if (tbMap.BossFish == tbFishGrade.FishIdx)
                        {
                            isCheckIconShow = true;
                        }
                    }
                }
            }
            else if (i == (int)HintType.New)
            {
                if (newFish > 0)
                {
                    isCheckIconShow = true;
                }
            }
            else if (i == (int)HintType.NewRecord)
            {
                if (newRecord > 0)
                {
                    isCheckIconShow = true;
                }
            }
            else if (i == (int)HintType.Special)
            {
                if (special >= 5) // common : special Level Limit
                {
                    isCheckIconShow = true;
                }
            }
            
            m_HintIconList[i].SetActive(isCheckIconShow);
            if(isCheckIconShow == true)
            {
                tweenDelay+=0.1f;
                m_HintIconList[i].transform.localScale = Vector3.one * 5f;
                Hashtable ht = new Hashtable();
                ht.Add("scale",Vector3.one );
                ht.Add("time",0.7f );
                ht.Add("delay",tweenDelay );
                ht.Add("easetype",iTween.EaseType.easeInOutExpo  );
                ht.Add("looptype",iTween.LoopType.none  );
                iTween.ScaleTo(m_HintIconList[i],ht);
                
                TweenAlpha tweenAlpha = m_HintIconList[i].GetComponent<TweenAlpha>();
                if(tweenAlpha != null)
                {
	                tweenAlpha.delay = tweenDelay + 0.2f;
                    tweenAlpha.ResetToBeginning();
                    tweenAlpha.PlayForward();
                }
            }
        }
        
        yield return new WaitForSeconds(DestroyTime);
        
        SetHintIcon(false);

        yield return null;
    }
    
    /// <summary>
    /// Callback set in Start and cleared when leaving for the lobby. It refills the auto count to
    /// its maximum and tells both panels to recheck their auto timers.
    /// </summary>
    private void ResetAutoCount()
    {
        SingletonMonoBehaviour<AppController>.Instance.AutoCount = SingletonMonoBehaviour<AppController>.Instance.MaxAutoCount;
        m_readyEquipController.CheckEquipAutoTime();
        m_autoPlayController.CheckEquipAutoTime();
    }

    /// <summary>
    /// Raises the application pause event.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            ViewController topViewController = SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController();
            if (topViewController.GetType() == GetType())
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
                OnGameRootViewPauseClick();
            }
        }
    }
    
    /// <summary>
    /// Escape is also the Android back key, so back opens the same pause flow.
    /// </summary>
    private void Update()
    {
        if( Input.GetKeyDown(KeyCode.Escape) )
        {
            OnGameRootViewPauseClick();
        }
    }

    /// <summary>
    /// Does nothing during the tutorial, while back is blocked, or while a loading, request or
    /// toast overlay is up. With this view on top it freezes time and asks whether to leave. OK
    /// either leaves for the lobby after clearing auto play and its schedule, or, while the caught
    /// fish is being handled, shows GamePauseFishHandling instead. Cancel resumes. With another
    /// view on top that view is closed instead.
    /// </summary>
    public void OnGameRootViewPauseClick()
    {
        SingletonMonoBehaviour<TutorialManager>.Instance.SetCheckTutorial();
        if( SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial )
        {
            return;
        }
        
        if (SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton)
        {
            return;
        }
        
        ViewController viewController = SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController();
        if (viewController == null || SingletonMonoBehaviour<ViewControllerManager>.Instance.LoadingIndicator != null || 
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RequestIndicator != null || SingletonMonoBehaviour<ViewControllerManager>.Instance.ToastController != null)
        {
            return;
        }
        
        if (viewController.GetType() == GetType())
        {
            Time.timeScale = 0f;

            string yesButtonText = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_pause_01");
            string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_pause_02");

            UIMessageBoxController.DelegateOk okAction = () =>
            {
				if(m_resultSuccessController.m_isCheckFishHandling){
					GamePauseFishHandling();
				}else{
					if( m_resultSuccessController.m_isCheckShareRewardSuccess){
						m_resultSuccessController.m_isCheckShareRewardSuccess = false;
					}
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
                    SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckAutoCount = false;
                    SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateAutoCallBack = null;
                    SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
                    Time.timeScale = 1.0f;
                    SingletonMonoBehaviour<AppController>.Instance.LoadLevel("Lobby");
				}
            };

            UIMessageBoxController.DelegateCancel CancelAction = () =>
            {
				SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
				if( SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay ){
                    SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = true;
        		}
				Time.timeScale = 1f;
				if( m_resultSuccessController.m_isCheckShareRewardSuccess){
					m_resultSuccessController.m_isCheckShareRewardSuccess = false;
					string message_01 = SingletonMonoBehaviour<TableManager>.Instance.GetString("share_sns_reward");
					message_01 = message_01 + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_rewardsend_01");
					SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(message_01, Global.ToastType.toast_default);
				}
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(yesButtonText, message, okAction, CancelAction);
        }
        else
        {
            Time.timeScale = 1f;
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(viewController);
        }
    }
	
	/// <summary>
	/// Used when leaving is asked during fish handling on the result screen. Time stays frozen
	/// until OK, which resumes exactly as the pause dialog's Cancel does, including the share
	/// reward toast.
	/// </summary>
	private void GamePauseFishHandling(){
		Time.timeScale = 0f;
        string yesButtonText = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
		string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_result_succes_12");
		
		UIMessageBoxController.DelegateOk okAction = () =>
		{
			SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
			if( SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay ){
				SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = true;
    		}
			Time.timeScale = 1f;
			if( m_resultSuccessController.m_isCheckShareRewardSuccess){
				m_resultSuccessController.m_isCheckShareRewardSuccess = false;
				string message_01 = SingletonMonoBehaviour<TableManager>.Instance.GetString("share_sns_reward");
				message_01 = message_01 + " " + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_rewardsend_01");
				SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(message_01, Global.ToastType.toast_default);
			}
		};
        
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(yesButtonText, message, okAction, null);
	}
}
