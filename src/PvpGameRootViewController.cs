/*
 * Runs one player-versus-player fishing round as a state machine over States: it loads the scene
 * and tackle, waits in Idle for the start press, plays a swinging-pin casting game, waits a random
 * bite delay and opens a short hook window. It then fights with tension, fever and damage until
 * the fish lands, the line breaks or the opponent's result arrives. Player input comes through the
 * public On...Event handlers, most acting only in the states they test. Fight_Update, the fish
 * state callback and the drag handler share the tension, fever and skill fields. Opponent outcomes
 * either switch state at once or set flags that later states check.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BratetoUnity.Network.Packet;
using BratetoUnity.Jarvis;

/// <summary>
/// Handlers are named after each States value with _Enter, _Update and _Exit suffixes. The
/// coroutine _Enter handlers run timed sequences with WaitForSeconds, which counts scaled time, so
/// changes to Time.timeScale stretch them.
/// </summary>
public class PvpGameRootViewController : ViewStateController {
    /// <summary>
    /// Normal flow runs Load, Idle, CastingUserInput, CastingShoot, SendPacketThrow (skipped in
    /// Local mode), HookDelay, Hook and Fight. It ends in PvpGameEndCallBackWait on landing or in
    /// ResultFail on breakage. ResultFail goes back to Load for another throw unless a match result
    /// is pending.
    /// </summary>
    public enum States
    {
        Load,
        Idle,
        CastingUserInput,
        CastingShoot,
        SendPacketThrow,
        HookDelay,
        Hook,
        Fight,
        PvpResultSuccess,
        PvpResultLose,
        ResultFail,
        pvpResultDisconnectWin,
        PvpGameEndCallBackWait,
    }

    /// <summary>
    /// Grade of the casting tap as judged by GetScoreCasting; SendPacketThrow_Enter reduces it to a
    /// one-letter code.
    /// </summary>
    public enum Score
    {
        Miss,
        Good,
        Perfect,
    }

    /// <summary>
    /// Side of the swipe arrow being asked for, shared by the power skill prompt and the steal-hook
    /// prompt; None means no prompt is active.
    /// </summary>
    public enum PowerSkillType
    {
        None,
        Right,
        Left,
    }

    /// <summary>
    /// Converts world units to displayed metres: a z gap of 1.5 units reads as 15.0m, and fish
    /// speed is divided by it when the fish is moved.
    /// </summary>
    private const float REAL_VIEW_SCALE = 10f;
    /// <summary>
    /// Offset in z ahead of the tackle where the landing line sits; displayed distance is measured
    /// from that line, and fish spawn beyond it.
    /// </summary>
    private const float LANDING_Z_DISTANCE = 4f;

    public GameObject m_uiRootLevel;
    public UILabel m_uiLevel;
    public UISprite m_uiExp;
    public UILabel m_uiGaugePercent;

    public GameObject m_uiRootStart;
    public GameObject m_uiRootReel;
    public GameObject m_uiRootReelButton;
    public GameObject m_uiReelTapText;

    public GameObject m_uiRootGroundBaitSpoon;
    public GameObject m_uiRootCastingZone;
    public GameObject m_uiRootCastingPin;
    public GameObject m_uiRootThrowBaitZone;
    public GameObject m_uiRootThrowBaitPin;
    public GameObject m_uiRootFishTackleGauage;
    public TweenPosition m_uiTweenPositionFishTackle;
    public TweenPosition m_uiTweenPositionShakeXDummy;
    public TweenPosition m_uiTweenPositionShakeYDummy;
    public UITexture m_uiTensionGauage;
    public GameObject m_uiTensionGauageShakeDummy;

    public UITexture m_uiFeverGauage;
    public GameObject m_uiRootFeverEndPoint;
    public GameObject m_uiFeverAddEffect;

    public UITexture m_uiDiveNormal;
    public UITexture m_uiDiveInvert;

    public GameObject m_uiRootSplashWater;
    public GameObject m_uiRootHardSplashWater;

    public UITexture m_uiFeverSkillSlide;
    public UITexture m_uiPowerSkillSlideLeft;
    public UITexture m_uiPowerSkillSlideRight;

    public GameObject m_rootHookMark;
    public TweenRotation m_hookMarkTweenRotation01;
    public TweenRotation m_hookMarkTweenRotation02;

    public GameObject m_uiRootMissText;
    public GameObject m_uiRootGoodText;
    public GameObject m_uiRootPerfectText;

    public Transform m_dummyCastingPosition;
    public Transform m_dummySuccessFishPosition;
    public Transform m_dummyTacklePosition;
    public Transform m_dummyGroundBaitPosition;
    public Transform m_dummyFishRunPosition;

    public GameObject m_floatRootTextureCamera;
    public GameObject m_floatRootUI;

    /// <summary>
    /// Range in degrees for the random casting zone angle. The pin reverses at this range widened
    /// by the Good band, so with the defaults it swings between -25.5 and 25.5 degrees.
    /// </summary>
    public Vector2 m_castingZoneSpawnMinMax = new Vector2(-16f, 16f);
    /// <summary>
    /// Pin sweep speed in degrees per second; at 60, one pass from -25.5 to 25.5 takes 0.85
    /// seconds.
    /// </summary>
    public float m_castingPinSpeed = 60f;

    private float m_castingZoneAngle = 0f;
    private float m_castingPinAngle = 0f;
    private bool m_castingPinClockWise = false;

    public Vector2 m_throwBaitZoneSpawnMinMax = new Vector2(-16f, 16f);
    public float m_throwBaitPinSpeed = 60f;
    private float m_throwBaitZoneAngle = 0f;
    private float m_throwBaitPinAngle = 0f;
    private bool m_throwBaitPinClockWise = false;

    /// <summary>
    /// Offsets around the zone angle: within ±2 degrees is Perfect, within ±9.5 is Good, anything
    /// else is Miss. GetScoreCasting treats both bounds as exclusive.
    /// </summary>
    private Vector2 m_castingPerfectMinMax = new Vector2(-2f, 2f);
    private Vector2 m_castingGoodMinMax = new Vector2(-9.5f, 9.5f);

    private Vector2 m_throwBaitPerfectMinMax = new Vector2(-2f, 2f);
    private Vector2 m_throwBaitGoodMinMax = new Vector2(-9.5f, 9.5f);

    private float m_hookElapsedTime = 0f;
    /// <summary>
    /// Hook window in seconds. Hook_Update requests the warning from half of it (1 second) and
    /// fails the hook at the full value.
    /// </summary>
    private float m_hookLimitTime = 2f;

    private float m_tensionOldAmount = 0f;
    private float m_tensionCurAmount = 0f; // 현재 텐션
    private float m_tensionShakeSavedAmount = 0f;
    /// <summary>
    /// Raw tension range, which is also the range of the gauge fill. Fight_Update clamps raw
    /// tension into it, and the normalized helpers map it onto 0..1, so raw 0.5 is normalized 0.5
    /// and raw 0.8 is 1.
    /// </summary>
    private Vector2 m_tensionMinMax = new Vector2(0.2f, 0.8f);
    private float m_tensionStartAmount = 0.5f; // 시작 텐션량
    /// <summary>
    /// Normalized failure bounds: in Fight_Update, reaching the min or the max breaks the line.
    /// Dive states move them inward (max to 0.6, min to 0.4), and Fight_Exit restores 0 and 1.
    /// </summary>
    private float m_tensionNormalizedMin = 0f; // 실패 지점
    /// <summary>
    /// Normalized tension at or above this, but below 1, fills the fever gauge in Fight_Update.
    /// </summary>
    private float m_tensionNormalizedFever = 0.9f; // 피버게이지 참조
    private float m_tensionNormalizedMax = 1f; // 성공 지점

    // 피버 스킬
    private float m_feverCurAmount = 0f; // 현재 피버량(0.228f <-> 0.772f)
    /// <summary>
    /// The fever amount is kept in the gauge's own fill units. Filling from 0.228 to 0.772 at 0.15
    /// per second therefore takes about 3.6 seconds.
    /// </summary>
    private Vector2 m_feverGauageMinMax = new Vector2(0.228f, 0.772f); // 피버게이지 최소최대
    /// <summary>
    /// One-shot damage flag set by OnDragOutEvent. The next Fight_Update deals the skill damage and
    /// clears it; m_isPowerDamage works the same way.
    /// </summary>
    private bool m_isFeverDamage = false;
    private float m_feverAddAmount = 0.15f; // 1초당 피버게이지 증가치

    // 파워 스킬
    private PowerSkillType m_powerSkillType = PowerSkillType.None;
    /// <summary>
    /// Seconds the power skill arrow stays up after a jump; Fight_Update drops the prompt once the
    /// elapsed time exceeds it.
    /// </summary>
    private float m_powerSkillLimitedTime = 1f;
    private float m_powerSkillElapsedTime = 0f;
    private bool m_isPowerDamage = false;

    // 훔쳐가기
    private PowerSkillType m_fishStealHookType = PowerSkillType.None;
    /// <summary>
    /// Same timing for the steal-hook prompt. Running out here sets m_fishStealHookFail, which
    /// Fight_Update turns into a line break.
    /// </summary>
    private float m_fishStealHookLimitedTime = 1f;
    private float m_fishStealHookElapsedTime = 0f;
    private bool m_fishStealHookFail = false;

    private bool m_isThrowRetry = false;

    /// <summary>
    /// Seconds between low vibrations while reeling; Fight_Update sets 0.2 while fever is filling
    /// and 0.5 otherwise.
    /// </summary>
    private float m_reelVibrationTimeStep = 0.5f;

    /// <summary>
    /// Last fish state seen by FishStateChangedCallBack. It is used to undo that state's gauge
    /// limits and overlays before the new state's are applied.
    /// </summary>
    private FishController.States m_fishOldState = FishController.States.Idle;

    // 전투용
    private float m_reelTotalElapsedTime = 0f;
    /// <summary>
    /// Reel timers that advance only while the reel is held. The total timer drives the 5-second
    /// critical hit and resets whenever the reel is released; the attack timer drives the 1-second
    /// normal hit.
    /// </summary>
    private float m_reelAttackElapsedTime = 0f;
    private float m_reelVibrationElapsedTime = 0f;
    /// <summary>
    /// Set by a tap press in Hook or Fight and cleared by a tap release in Fight. It selects every
    /// reel-dependent branch of Fight_Update.
    /// </summary>
    private bool m_isReel = false;

    /// <summary>
    /// Damage per normal hit. Fight_Enter overwrites it with the equipped gear's total before any
    /// Fight_Update uses it.
    /// </summary>
    [SerializeField]
    private float m_tackleTotalDamage = 10000f;
    public TackleController m_tackleController = null;
    private GroundBaitController m_groundBaitController = null;
    private FishController m_fishController = null;
    public FishTargetController m_fishTargetController = null;
    public EnvironmentController m_environmentController = null;
    public EffectController m_effectController = null;
    public PvpMatchUserController m_pvpMatchUserController = null;
    public PvpReadyEquipController m_pvpReadyEquipController = null;
    public PvpResultSuccessController m_pvpResultSuccessController = null;
    public PvpUserFishStateController m_pvpUserFishStateController = null;

    // 현재 게임 처리용 데이터
    public FishingThrowData m_fishingThrowData = new FishingThrowData();
    /// <summary>
    /// Per-round data handed to the result screen: the fishing and pvp sets in Pvp mode, the test
    /// and pvp sets in Local mode. CreateFish reads the fish grade index from the fishing set or
    /// the test set.
    /// </summary>
    public PvpThrowData m_pvpThrowData = new PvpThrowData();
    public TestThrowData m_testThrowData = new TestThrowData();

    /// <summary>
    /// State that was active when the opponent's lose or win notice arrived; the result states use
    /// it to decide which objects to reset.
    /// </summary>
    private States m_pvpLosePrevState = States.Idle;
    private States m_pvpWinPrevState = States.Idle;

    // 상대방의 강제 종료 패킷을 받았을 경우 
    private bool m_isCheckLoseCurrentState = false;
    /// <summary>
    /// Pending opponent outcome flags, set by CheckMatchedUserLose and CheckMatchedUserWin.
    /// HookDelay, Hook and ResultFail, which are not cut short, test them at their own checkpoints,
    /// lose before win.
    /// </summary>
    private bool m_isCheckWinCurrentState = false;

    /// <summary>
    /// Tension profile for the fish's current state, looked up in m_fishStateTensions by
    /// FishStateChangedCallBack. While it is null, Fight_Update leaves tension where it is.
    /// </summary>
    [SerializeField]
    private FishStateTension m_curFishStateTension = null;
    //그룹테이블에 기록된(해당어종의 상황별구분값/밀당되는속도/압박량).
    [SerializeField]
    public List<FishStateTension> m_fishStateTensions = new List<FishStateTension>();

    /// <summary>
    /// Reset to Miss in SendPacketThrow_Enter once they have been encoded.
    /// </summary>
    private Score m_scoreCasting = Score.Miss;
    private Score m_scoreThrowGroundBait = Score.Miss;

    /// <summary>
    /// Unscaled-time accumulator for the distance packet that Fight_Update sends every 0.1 seconds.
    /// </summary>
    private float m_checkFishDistanceTime = 0f;

    // pvp 결과
    public UILabel m_pvpWinMessage;
    public ParticleSystem m_pvpWinMessageEffect;
    public UILabel m_pvpLoseMessage;
    public ParticleSystem m_pvpLoseMessageEffect;
    public UILabel m_pvpDrawMessage;
    //-----------------------------------------------------------------------------------//

    public float TensionNormalizedMax
    {
        // Current upper failure bound in normalized tension: 1 normally, and 0.6 during a dive.
        get
        {
            return m_tensionNormalizedMax;
        }
    }

    public FishController FishController
    {
        get
        {
            // Null until HookDelay creates the fish for the round.
            return m_fishController;
        }
    }

    // Initialize
    void Start() 
    {
        // Keeps the screen awake for the whole match; OnDestroy restores the system setting.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        // The state machine is set up over States before the first ChangeState, which starts the
        // round at Load. The view then registers with the view manager and the local play manager.
        this.Initialize<States>();
        this.ChangeState(States.Load);
        SingletonMonoBehaviour<ViewControllerManager>.Instance.PushBackViewController(this);
        SingletonMonoBehaviour<PvpLocalPlayManager>.Instance.SetPvpLocalPlayRootView(this);
    }

    void OnDestroy()
    {
        Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;
    }

    public override void CreateContents()
    {
        // Refreshes music, top bar and level gauge. Only in Idle does it also rebuild the equip
        // panel and replace the tackle, so a newly equipped rod, reel or line is used for the next
        // cast.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_start");
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(false);
        SingletonMonoBehaviour<ViewControllerManager>.Instance.UpdateLevelGauage(m_uiLevel, m_uiExp, m_uiGaugePercent, null, null, null);

        // 던지기 미션 초기화
        if((States)this.GetState() == States.Idle)
        {
            if (m_pvpReadyEquipController != null)
            {
                m_pvpReadyEquipController.CreateContents(null, null);
            }

            if (m_tackleController != null)
            {
                m_tackleController.Unload();
                m_tackleController = CreateTackle();
            }
        }
    }

    #region Load
    void Load_Enter()
    {
        // Tears down the fish, tackle and bait left from the previous attempt before rebuilding.
        // Load is entered at start and again after ResultFail, so this is where a failed attempt
        // is cleared.
        if (m_fishController != null)
        {
            m_fishController.UnLoad();
        }

        if (m_tackleController != null)
        {
            m_tackleController.Unload();
        }

        if (m_groundBaitController != null)
        {
            m_groundBaitController.UnLoad();
        }

        if (m_pvpReadyEquipController != null)
        {
            m_pvpReadyEquipController.CreateContents(null, null);
        }

        if (m_pvpMatchUserController != null)
        {
            // 매치된 유저가 없으면 보여준다.
            if (m_pvpMatchUserController.IsCheckOnMatchPlayer == false)
            {
                m_pvpMatchUserController.CreateContents(null, PvpMatchUserCallBack);
            }
            else
            {
                // 상대방의 데이터 정보를 보여준다.
                m_pvpUserFishStateController.ShowBottomFishState();
            }
        }

        m_uiRootStart.SetActive(false);
        m_uiRootReelButton.SetActive(false);

        m_uiRootFishTackleGauage.SetActive(false);
        m_uiRootCastingZone.SetActive(true);
        m_uiRootCastingPin.SetActive(true);

        // The environment is built before the tackle, which is placed at m_dummyTacklePosition.
        // The effect controller is then created for this view, and Load moves straight on to Idle.
        CreateEnvironment();
        m_tackleController = CreateTackle();
        m_effectController.Create(this);

        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_start");
        ChangeState(States.Idle);
    }

    void PvpMatchUserCallBack(Dictionary<string, object> dic)
    {
        // Acts only when the dictionary holds both the matched key and the opponent's throw data;
        // any other call is ignored. The data is stored, recorded on the equip panel and passed to
        // the opponent bar in a fresh dictionary under the same key.
        if (dic != null && dic.ContainsKey("matched") && dic.ContainsKey("pvp_throw_data"))
        {
            m_pvpThrowData = (PvpThrowData)dic["pvp_throw_data"];
            m_pvpReadyEquipController.SetPrevRecord(m_pvpThrowData);

            Dictionary<string, object> tempPvpThrowData = new Dictionary<string, object>();
            tempPvpThrowData.Add("pvp_throw_data", m_pvpThrowData);
            m_pvpUserFishStateController.CreateContents(tempPvpThrowData, null);
            m_pvpUserFishStateController.ShowBottomFishState();

            string openMessage = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_25");
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(openMessage, Global.ToastType.pvp_start, 1.5f);

            m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);
        }
    }
    #endregion

    #region Idle
    void Idle_Enter()
    { 
        // Returns the reel UI to its ready look: start button and tap text shown, reel button
        // hidden, tension gauge empty, bail spin stopped and fever gauge back at its minimum fill
        // of 0.228.
        m_uiRootReel.SetActive(true);
        m_uiRootReelButton.SetActive(false);
        m_uiReelTapText.SetActive(true);
       
        m_uiRootStart.SetActive(true);

        m_uiRootFishTackleGauage.SetActive(false);

        m_uiTensionGauage.fillAmount = 0f;

        m_effectController.CameraAnimation(EffectController.AnimationName.Start, null);	//Camera Motion 적용해두었습니다
        m_effectController.StopBlurEffect();

        m_pvpReadyEquipController.EnableToggle(true);
        m_pvpReadyEquipController.UpdateToggle(true);

        StopBail();

        m_feverCurAmount = m_feverGauageMinMax.x;
        m_uiFeverGauage.fillAmount = m_feverCurAmount;
        m_uiRootFeverEndPoint.SetActive(false);
    }
    void Idle_Update()
    {
    }
    void Idle_Exit()
    {
        // Leaving Idle hides the start and level UI and moves the opponent bar to the top position
        // for the throw.
        m_uiRootStart.SetActive(false);

        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowTopController(false);
        m_pvpUserFishStateController.ShowTopFishState();
        m_uiRootLevel.SetActive(false);
    }

    public void OnStartPressEvent()
    {
        CheckWhetherGamePlay();
    }

    // 낚시하러 감(결과용, 낚시하러 감 연출 아님)
    public bool CheckWhetherGamePlay()
    {
        // Starts casting with no check first; the returned value is false in every case.
        bool result = false;

        ChangeState(States.CastingUserInput);
        
        return result;
    }
    #endregion
 
    #region CastingUserInput
    void CastingUserInput_Enter()
    {
        // PVP Casting 토글 변경
        m_pvpReadyEquipController.EnableToggle(false);
        // The equip toggles are disabled and set off, so the gear panel cannot be used once
        // casting begins.
        m_pvpReadyEquipController.UpdateToggle(false);

        m_uiRootFishTackleGauage.SetActive(true);
        m_uiRootCastingZone.SetActive(true);
        m_uiRootCastingPin.SetActive(true);
        m_uiRootThrowBaitZone.SetActive(false);
        m_uiRootThrowBaitPin.SetActive(false);

        m_uiRootReelButton.SetActive(true);

        // The zone angle is drawn in [-16, 16] degrees. The zone is rotated by its negative, as
        // the pin is, so both share one sign convention.
        m_castingZoneAngle = UnityEngine.Random.Range(m_castingZoneSpawnMinMax.x, m_castingZoneSpawnMinMax.y);
        m_uiRootCastingZone.transform.localEulerAngles = new Vector3(0f, 0f, -m_castingZoneAngle);

        // Range(0, 100) yields 0..99, so values 51..99 (49 of 100) start the pin clockwise and
        // 0..50 (51 of 100) start it counter-clockwise.
        int rand = UnityEngine.Random.Range(0, 100);
        if (rand > 50)
        {
            m_castingPinClockWise = true;
        }
        else
        {
            m_castingPinClockWise = false;
        }

        // The pin starts at angle 0, which lies inside the Good band whenever the zone angle is
        // within ±9.5 degrees.
        m_uiRootCastingPin.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        m_castingPinAngle = 0f;
    }

    void CastingUserInput_Update()
    {
        // Ping-pong sweep: the angle grows until it passes 16 + 9.5 = 25.5, then shrinks until it
        // passes -25.5. It reverses only after crossing, so it can overshoot by one frame's step,
        // 1 degree at 60 fps.
        if (m_castingPinClockWise == true)
        {
            m_castingPinAngle += m_castingPinSpeed * Time.deltaTime;
            m_uiRootCastingPin.transform.localEulerAngles = new Vector3(0f, 0f, -m_castingPinAngle);

            float limitedZoneAngle = m_castingZoneSpawnMinMax.y + m_castingGoodMinMax.y;
            if (m_castingPinAngle > limitedZoneAngle)
            {
                m_castingPinClockWise = false;
            }
        }
        else
        {
            m_castingPinAngle -= m_castingPinSpeed * Time.deltaTime;
            m_uiRootCastingPin.transform.localEulerAngles = new Vector3(0f, 0f, -m_castingPinAngle);

            float limitedZoneAngle = m_castingZoneSpawnMinMax.x + m_castingGoodMinMax.x;
            if (m_castingPinAngle < limitedZoneAngle)
            {
                m_castingPinClockWise = true;
            }
        }
    }

    public void OnTapPressEvent()
    {
        // One tap handler for three states. In CastingUserInput it scores the cast and throws; in
        // Hook it starts reeling and begins the fight; in Fight it resumes reeling.
        if ((States)this.GetState() == States.CastingUserInput)
        {
            m_scoreCasting = GetScoreCasting();

            // The message is a table string followed by the global bonus value for the scored
            // grade and a percent sign; the sound is the same for every grade.
            string message = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_text_09") + " ";
            if (m_scoreCasting == Score.Miss)
            {
                message += SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("casting_miss").ToString()+ "%";
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting");
            }
            else if (m_scoreCasting == Score.Good)
            {
                message += SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("casting_good").ToString() + "%";
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting");
            }
            else if (m_scoreCasting == Score.Perfect)
            {
                message += SingletonMonoBehaviour<TableManager>.Instance.GetGlobal("casting_perfect").ToString() + "%";
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting");
            }

            // The score popup runs as its own coroutine, so it plays on while CastingShoot starts.
            StartScoreText(m_scoreCasting, message);
            ChangeState(States.CastingShoot);
        }
        else if((States)this.GetState() == States.Hook)
        {
            // The reel is set before entering Fight, so the first Fight_Update already treats the
            // reel as held.
            m_isReel = true;

            if ((States)this.GetState() == States.Hook)
            {
                ChangeState(States.Fight);
            }
        }
        else if((States)this.GetState() == States.Fight)
        {
            m_isReel = true;
        }
    }

    public void OnTapReleaseEvent()
    {
        // A release only clears the reel in Fight; a release during Hook leaves m_isReel as the
        // press set it.
        if ((States)this.GetState() == States.Fight)
        {
            m_isReel = false;
        }
    }
    #endregion
    
    #region CastingShoot
    IEnumerator CastingShoot_Enter()
    {
        // Throws the line, spins the bail, starts the casting vibrations and points the camera at
        // the line end; the focus effect follows after 0.5 seconds. FishLineFlyEndEvent, not this
        // coroutine, leaves the state.
        m_uiReelTapText.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);

        m_tackleController.ThrowFishLineEvent();

        PlayBail(true);

        // 진동 시작. 던질때 
        StartCoroutine(coCastingVibration());

        // 카메라 연출
        m_effectController.CameraAnimation(EffectController.AnimationName.Casting, m_tackleController.GetFishLineEnd());
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting_fly");

        yield return new WaitForSeconds(0.5f);

        // 먼 산 흐리게. 낚싯줄 던질때
        m_effectController.StartFocus();

        yield return null;
    }

    IEnumerator coCastingVibration()
    {
        // Fires a low vibration at once and then every 0.3 seconds, six in all over about 1.8
        // seconds, whatever the state does meanwhile.
        int count = 0;
        while (count < 6)
        {
            m_effectController.StartVibration(EffectController.VibrationIntensity.Low);
            yield return new WaitForSeconds(0.3f);
            count++;
        }

        yield return null;
    }

    public void FishLineFlyEndEvent()
    {
        // Landing event from the thrown line, ignored outside CastingShoot. The float camera and
        // its UI shown here stay up until Hook_Exit hides them.
        if ((States)this.GetState() == States.CastingShoot)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_casting_fall");
            
            StopBail();

            // 줄의 끝이 착수됨.
            m_floatRootTextureCamera.SetActive(true);
            m_floatRootUI.SetActive(true);

			// Local mode skips the throw packet state and goes straight to the bite delay.
			if (SingletonMonoBehaviour<AppController>.Instance.GameMode != GameMode.Local)
			{
                ChangeState(States.SendPacketThrow);
			}
            else
            {
                ChangeState(States.HookDelay);
            }
        }
    } 
    #endregion

    #region SendPacketThrow
    void SendPacketThrow_Enter()
    {
        // Encodes each score as m, g or p with Miss as the default, then resets both scores so the
        // next throw starts from Miss, and moves on to HookDelay within the same call.
        long uidx = SingletonMonoBehaviour<AppController>.Instance.UIdx;
        string admitCode = SingletonMonoBehaviour<AppController>.Instance.AdmitCode;
        string score = "m";
        string scoreBait = "m";

        if (m_scoreCasting == Score.Good)
        {
            score = "g";
        }
        else if (m_scoreCasting == Score.Perfect)
        {
            score = "p";
        }

        if (m_scoreThrowGroundBait == Score.Good)
        {
            scoreBait = "g";
        }
        else if (m_scoreThrowGroundBait == Score.Perfect)
        {
            scoreBait = "p";
        }

        m_scoreCasting = Score.Miss;
        m_scoreThrowGroundBait = Score.Miss;

        this.ChangeState(States.HookDelay);
    }
    #endregion

    #region HookDelay
    IEnumerator HookDelay_Enter()
    {
        // Restores the reel panel's opacity and hides the bait-throw widgets for the wait.
        m_uiRootReel.GetComponent<UIPanel>().alpha = 1f;

        m_uiRootThrowBaitPin.SetActive(false);
        m_uiRootThrowBaitZone.SetActive(false);
        m_uiRootGroundBaitSpoon.SetActive(false);

        // The bite delay is drawn between 2 and 4 seconds; in Pvp mode it is drawn again from the
        // same range.
        float biteTime = UnityEngine.Random.Range(2f, 4f);
        if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Pvp)
        {
            biteTime = UnityEngine.Random.Range(2f, 4f);
        }
        
        yield return new WaitForSeconds(biteTime);
        // The fish is created only after the wait, at the line end. Its initial state is recorded
        // so the first state callback in Fight knows what to undo.
        m_fishController = CreateFish();
        m_fishOldState = (FishController.States)m_fishController.GetState();

        // 상대방이랑 종료 체크.
        if(m_isCheckLoseCurrentState)
        {
            this.ChangeState(States.PvpResultLose);
        }
        else if(m_isCheckWinCurrentState)
        {
            this.ChangeState(States.pvpResultDisconnectWin);
        }
        else
        {
            this.ChangeState(States.Hook);
        }
    } 
    #endregion

    #region Hook
    IEnumerator Hook_Enter()
    {
        // Tension restarts at raw 0.5 (normalized 0.5) and the hook timer is zeroed. Short waits
        // of 0.02 and 0.05 seconds then space out the hook events for fish and tackle and the
        // vibration after the hook mark appears.
        m_tensionCurAmount = m_tensionStartAmount;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_hook_voice");

        // 먼 산 흐리게. 낚시꾼 입질 메시지
        m_effectController.StartFocus();

        InitHookMark();
        m_rootHookMark.SetActive(true);
        m_uiReelTapText.SetActive(true);

        m_hookElapsedTime = 0f;

        yield return new WaitForSeconds(0.02f);
        m_fishController.HookStartEvent();
        m_tackleController.HookStartEvent();


        yield return new WaitForSeconds(0.05f);
        m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);

        yield return null;
    }

    void Hook_Update()
    {
        // From 1 second on, the warning effect is requested every frame. At 2 seconds the hook
        // mark is hidden, the tackle plays its hook failure and the state moves to ResultFail.
        m_hookElapsedTime += Time.deltaTime;

        if(m_hookElapsedTime >= m_hookLimitTime / 2f)
        {
            m_effectController.StartWarning();
        }
        if (m_hookElapsedTime >= m_hookLimitTime)
        {
            m_rootHookMark.SetActive(false);
            m_tackleController.HookFailEvent();
            ChangeState(States.ResultFail);
        }

        // 상대방이랑 종료 체크
        if(m_isCheckLoseCurrentState)
        {
            this.ChangeState(States.PvpResultLose);
        }
        else if(m_isCheckWinCurrentState)
        {
            this.ChangeState(States.pvpResultDisconnectWin);
        }
    }

    void Hook_Exit()
    {
        // Hides the hook mark, tap text and the float camera and UI that were shown when the line
        // landed.
        m_rootHookMark.SetActive(false);
        m_floatRootTextureCamera.SetActive(false);
        m_floatRootUI.SetActive(false);
        m_uiReelTapText.SetActive(false);
    }

    public void HookMarkTweenFinshed()
    {
        // Restarts the hook mark spin after a 0.5-second pause at zero rotation, so the mark keeps
        // pulsing while it stays active.
        StartCoroutine(coSetHookMarkTween());
    }

    void InitHookMark()
    {
        // Zeroes both ring rotations and restarts their tweens from the start, so every hook
        // begins with the same animation.
        m_hookMarkTweenRotation01.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_hookMarkTweenRotation02.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        m_hookMarkTweenRotation01.ResetToBeginning();
        m_hookMarkTweenRotation02.ResetToBeginning();

        m_hookMarkTweenRotation01.PlayForward();
        m_hookMarkTweenRotation02.PlayForward();
    }

    IEnumerator coSetHookMarkTween()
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

    IEnumerator coFishJumpShowPowerSkill()
    {
        // After the jump sound and a 0.4-second delay, the prompt shows only if the fight is still
        // on. A line end left of x = -2 asks for a right swipe; any other position asks for a left
        // one. The timer restarts, giving 1 second to swipe.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fish_jump");

        yield return new WaitForSeconds(0.4f);

        if ((States)this.GetState() == States.Fight)
        {
            {
                if (m_tackleController.GetFishLineEnd().position.x < -2f)
                {
                    m_powerSkillElapsedTime = 0f;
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
                    m_powerSkillElapsedTime = 0f;
                    m_powerSkillType = PowerSkillType.Left;
                    m_uiPowerSkillSlideLeft.gameObject.SetActive(true);
                    UITexture uiArrow = m_uiPowerSkillSlideLeft.GetComponent<UITexture>();
                    if (uiArrow != null)
                    {
                        uiArrow.color = Color.white;
                    }
                }
            }

        }

        yield return null;
    }

    // 훔쳐가기
    IEnumerator coFishStrealHookJump()
    {
        // Same timing and side rule as the power skill prompt, but the arrow is tinted red and the
        // steal-hook timer is armed instead; missing the swipe in time fails the fight.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fish_jump");

        yield return new WaitForSeconds(0.4f);

        if ((States)this.GetState() == States.Fight)
        {
            if (m_tackleController.GetFishLineEnd().position.x < -2f)
            {
                m_fishStealHookElapsedTime = 0f;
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
                m_fishStealHookElapsedTime = 0f;
                m_fishStealHookType = PowerSkillType.Left;
                m_uiPowerSkillSlideLeft.gameObject.SetActive(true);
                UITexture uiArrow = m_uiPowerSkillSlideLeft.GetComponent<UITexture>();
                if (uiArrow != null)
                {
                    uiArrow.color = new Color(1f, 0.25f, 0.25f);
                }
            }
        }

        yield return null;
    }

    public void OnDragOutEvent()
    {
        // Acts only during Fight. Its three tests are independent, so one drag can trigger the
        // fever skill and a side swipe together.
        if ((States)this.GetState() == States.Fight)
        {
            // The fever skill needs a full gauge (0.772) and a last event position above y = -0.4.
            // The amount is set to 0, and the next Fight_Update clamps it back up to the 0.228
            // minimum.
            if (m_feverCurAmount >= m_feverGauageMinMax.y)
            {
                if (UICamera.lastEventPosition.y > -0.4f)
                {
                    m_feverCurAmount = 0f;
                    m_uiFeverSkillSlide.gameObject.SetActive(false);
                    m_isFeverDamage = true;
                }
            }

            // A power swipe counts once the drag's world x passes 0.07 on the requested side. It
            // only sets the damage flag; Fight_Update applies the damage and clears the prompt
            // type.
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

            // 훔쳐가기
            if (m_fishStealHookType != PowerSkillType.None)
            {
                // A matching steal-hook swipe clears the prompt, so its timeout can no longer fail
                // the fight; it deals no damage.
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

    FishStateTension GetFishStateTension(FishController.States curState)
    {
        // Linear search that returns the first profile with a matching FishState. Later duplicates
        // are ignored, and a state with no profile yields null.
        for (int i = 0; i < m_fishStateTensions.Count; ++i)
        {
            if (m_fishStateTensions[i].FishState == curState)
            {
                return m_fishStateTensions[i];
            }
        }

        return null;
    }

    void FishStateChangedCallBack(Enum state)
    {
        // Attached to the fish's state machine in Fight_Enter and active only during Fight. It
        // finds the new tension profile, undoes the previous state's limits and overlays, then
        // applies the new state's. Without a profile nothing else changes, m_fishOldState
        // included, and tension stops moving.
        if ((States)this.GetState() == States.Fight)
        {
            m_curFishStateTension = GetFishStateTension((FishController.States)state);
            if (m_curFishStateTension != null)
            {
                // Shake profiles save the current tension as a base. Fight_Update then adds the
                // shake dummy's x position to that base, so the gauge jitters around the saved
                // value.
                if (m_curFishStateTension.TensionUpShake == true)
                {
                    m_uiTensionGauageShakeDummy.SetActive(true);
                    UITweener tweener = m_uiTensionGauageShakeDummy.GetComponent<UITweener>();
                    if (tweener != null)
                    {
                        tweener.enabled = true;
                        tweener.ResetToBeginning();
                        tweener.PlayForward();
                    }
                    m_tensionShakeSavedAmount = m_tensionCurAmount;
                }
                else
                {
                    m_uiTensionGauageShakeDummy.SetActive(false);
                }

                // Undo step: dives put the upper bound back to 1, reverse dives put the lower
                // bound back to 0, and the splash overlays are hidden.
                if (m_fishOldState == FishController.States.Dive)
                {
                    m_tensionNormalizedMax = 1f;
                    m_uiDiveInvert.gameObject.SetActive(false);
                }
                else if (m_fishOldState == FishController.States.HardDive)
                {
                    m_tensionNormalizedMax = 1f;
                    m_uiDiveInvert.gameObject.SetActive(false);
                }
                else if (m_fishOldState == FishController.States.ReverseDive)
                {
                    m_tensionNormalizedMin = 0f;
                    m_uiDiveNormal.gameObject.SetActive(false);
                }
                else if (m_fishOldState == FishController.States.DiveAndReverseDive)
                {
                    m_tensionNormalizedMin = 0f;
                    m_tensionNormalizedMax = 1f;
                    m_uiDiveNormal.gameObject.SetActive(false);
                    m_uiDiveInvert.gameObject.SetActive(false);
                }
                else if (m_fishOldState == FishController.States.SplashWater)
                {
                    m_uiRootSplashWater.SetActive(false);
                }
                else if (m_fishOldState == FishController.States.HardSplashWater)
                {
                    m_uiRootHardSplashWater.SetActive(false);
                }

                if ((FishController.States)state == FishController.States.Jump)
                {
                    StartCoroutine(coFishJumpShowPowerSkill());
                }
                // 훔쳐가기
                else if ((FishController.States)state == FishController.States.StealHook)
                {
                    StartCoroutine(coFishStrealHookJump());
                }
                else if ((FishController.States)state == FishController.States.Dive)
                {
                    // Dive worked through: tension jumps to normalized 0.3 (raw 0.38) and the
                    // upper bound drops to 0.6. The blocked top is drawn by filling 1 - 0.56 =
                    // 0.44 of the inverted overlay, 0.56 being 0.6 mapped back to raw.
                    SetTensionNormalizedAmount(0.3f);
                    m_tensionNormalizedMax = 0.6f;
                    m_uiDiveInvert.fillAmount = 1f - GetTensionNormalizedAmountToUI(m_tensionNormalizedMax);
                    m_uiDiveInvert.gameObject.SetActive(true);
                    UITweener[] tweeners = m_uiDiveInvert.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < tweeners.Length; ++i)
                    {
                        tweeners[i].ResetToBeginning();
                        tweeners[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.HardDive)
                {
                    SetTensionNormalizedAmount(0.3f);
                    m_tensionNormalizedMax = 0.6f;
                    m_uiDiveInvert.fillAmount = 1f - GetTensionNormalizedAmountToUI(m_tensionNormalizedMax);
                    m_uiDiveInvert.gameObject.SetActive(true);
                    UITweener[] tweeners = m_uiDiveInvert.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < tweeners.Length; ++i)
                    {
                        tweeners[i].ResetToBeginning();
                        tweeners[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.ReverseDive)
                {
                    // Reverse dive mirrors it: tension moves to normalized 0.7 (raw 0.62), the
                    // lower bound rises to 0.4 and the normal overlay fills 0.44 from the bottom.
                    SetTensionNormalizedAmount(0.7f);
                    m_tensionNormalizedMin = 0.4f;
                    m_uiDiveNormal.fillAmount = GetTensionNormalizedAmountToUI(m_tensionNormalizedMin);
                    m_uiDiveNormal.gameObject.SetActive(true);
                    UITweener[] tweeners = m_uiDiveNormal.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < tweeners.Length; ++i)
                    {
                        tweeners[i].ResetToBeginning();
                        tweeners[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.DiveAndReverseDive)
                {
                    // Both bounds close in together, leaving a 0.4..0.6 window with tension placed
                    // at normalized 0.5, which is raw 0.5.
                    SetTensionNormalizedAmount(0.5f);
                    m_tensionNormalizedMin = 0.4f;
                    m_tensionNormalizedMax = 0.6f;
                    m_uiDiveNormal.fillAmount = GetTensionNormalizedAmountToUI(m_tensionNormalizedMin);
                    m_uiDiveNormal.gameObject.SetActive(true);
                    UITweener[] tweeners = m_uiDiveNormal.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < tweeners.Length; ++i)
                    {
                        tweeners[i].ResetToBeginning();
                        tweeners[i].PlayForward();
                    }

                    m_uiDiveInvert.fillAmount = 1f - GetTensionNormalizedAmountToUI(m_tensionNormalizedMax);
                    m_uiDiveInvert.gameObject.SetActive(true);
                    tweeners = m_uiDiveInvert.gameObject.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < tweeners.Length; ++i)
                    {
                        tweeners[i].ResetToBeginning();
                        tweeners[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.SplashWater)
                {
                    // 수면 걸기
                    m_uiRootSplashWater.SetActive(true);
                    UITweener[] tweeners = m_uiRootSplashWater.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < tweeners.Length; ++i)
                    {
                        tweeners[i].ResetToBeginning();
                        tweeners[i].PlayForward();
                    }
                }
                else if ((FishController.States)state == FishController.States.HardSplashWater)
                {
                    // 빡센 수면 걸기
                    m_uiRootHardSplashWater.SetActive(true);
                    UITweener[] tweeners = m_uiRootHardSplashWater.GetComponentsInChildren<UITweener>();
                    for (int i = 0; i < tweeners.Length; ++i)
                    {
                        tweeners[i].ResetToBeginning();
                        tweeners[i].PlayForward();
                    }
                }

                // Recorded only after a profile was found, so the undo step always refers to the
                // last state that had one.
                m_fishOldState = (FishController.States)state;
            }
        }
    }

    #endregion

    #region Fight
    void Fight_Enter()
    {
        // Clears skill and steal-hook state left from any earlier fight before fish and tackle are
        // told the fight has begun.
        m_fishStealHookFail = false;
        m_fishStealHookType = PowerSkillType.None;
        m_fishStealHookElapsedTime = 0f;
        m_powerSkillType = PowerSkillType.None;

        m_fishTargetController.Create(m_fishController, m_tackleController.GetFishLineLength());
        m_tackleController.FightStartEvent();
        m_fishController.FightStartEvent();

        m_uiRootFishTackleGauage.SetActive(true);
        m_uiRootCastingZone.SetActive(false);
        m_uiRootCastingPin.SetActive(false);

        m_tensionCurAmount = m_tensionStartAmount; // 텐션 값을 가운데로 위치
        m_uiTensionGauage.fillAmount = m_tensionCurAmount;

        m_tensionOldAmount = m_tensionCurAmount; // 상승 운동용

        m_feverCurAmount = m_feverGauageMinMax.x;
        m_uiFeverGauage.fillAmount = m_feverCurAmount;

        // The callback is attached each time a fight begins. It is the only place
        // m_curFishStateTension gets a profile, so tension holds still until the fish first
        // changes state.
        m_fishController.stateMachine.Changed += new System.Action<Enum>(FishStateChangedCallBack);

        // 추격 시작
        m_effectController.ChaseStartEvent(m_fishController.transform);
        m_uiTweenPositionFishTackle.enabled = true;
        m_uiRootFeverEndPoint.SetActive(true);


        // Normal, critical and skill hits and the fish slowdown in Fight_Update all scale from
        // this gear total.
        m_tackleTotalDamage = SingletonMonoBehaviour<AppController>.Instance.GetEquipTotalDamage();
        if (m_fishController != null)
        {
            // Music is chosen by rarity: 3 or more, exactly 2, or below 2.
            if(m_fishController.Rare >= 3)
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


        // Starting distance for the opponent bar, measured as in Fight_Update: (fish z minus
        // landing line z) × 10, so a fish 2.5 units past the line reads 25m.
        Vector3 fishPosition = m_fishController.transform.position;
        Vector3 startPosition = new Vector3(m_tackleController.transform.position.x, fishPosition.y, m_tackleController.transform.position.z + PvpGameRootViewController.LANDING_Z_DISTANCE);
        float distance = (fishPosition.z - startPosition.z) * PvpGameRootViewController.REAL_VIEW_SCALE;

        m_pvpUserFishStateController.SetFightFishState(m_fishController, distance);
    }

    void Fight_Update()
    {
        // 텐션 1 ~ 0
        m_tensionCurAmount = Mathf.Clamp(m_tensionCurAmount, m_tensionMinMax.x, m_tensionMinMax.y);
        // Both amounts are clamped before use. This raises a fever amount of 0 left by the fever
        // skill back to 0.228, and keeps raw tension within 0.2..0.8 so its normalized value stays
        // within 0..1.
        m_feverCurAmount = Mathf.Clamp(m_feverCurAmount, m_feverGauageMinMax.x, m_feverGauageMinMax.y);
        m_uiTensionGauage.fillAmount = m_tensionCurAmount;
        m_uiFeverGauage.fillAmount = m_feverCurAmount;

        // fa is the fever fill as 0..1; the end marker turns from +32.8 degrees when empty to
        // -32.8 when full, passing 0 at half.
        float fa = (m_feverCurAmount - m_feverGauageMinMax.x) / (m_feverGauageMinMax.y - m_feverGauageMinMax.x);
        m_uiRootFeverEndPoint.transform.eulerAngles = new Vector3(m_uiRootFeverEndPoint.transform.eulerAngles.x, m_uiRootFeverEndPoint.transform.eulerAngles.y, 32.8f - (fa * 32.8f * 2f));

        // While reeling, the tackle gauge tween plays forward over 3 seconds, adding Y shake past
        // 60% and X shake past 80% of its progress. On release it rewinds in 0.3 seconds and both
        // shakes stop.
        if (m_isReel == true)
        {
            float torqueAmount = GetTensionNormalizedAmount();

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
        else
        {
            m_uiTweenPositionShakeYDummy.enabled = false;
            m_uiTweenPositionShakeXDummy.enabled = false;
            m_uiTweenPositionFishTackle.duration = 0.3f;
            m_uiTweenPositionFishTackle.PlayReverse();
        }

        // When the power prompt expires, both arrows are hidden, since either one may be showing.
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

        // 훔쳐가기
        if (m_fishStealHookType != PowerSkillType.None)
        {
            m_fishStealHookElapsedTime += Time.deltaTime;
            if (m_fishStealHookElapsedTime > m_fishStealHookLimitedTime)
            {
                m_fishStealHookType = PowerSkillType.None;
                m_uiPowerSkillSlideLeft.gameObject.SetActive(false);
                m_uiPowerSkillSlideRight.gameObject.SetActive(false);

                m_fishStealHookFail = true;
            }
        }


        // Tension moves by speed × deltaTime × 0.6, 0.6 being the raw gauge width, so a speed of
        // 0.5 shifts normalized tension by 0.5 per second. Up speed applies while reeling and down
        // speed otherwise; each is added as given, so its sign sets the direction.
        if (m_curFishStateTension != null)
        {
            if (m_curFishStateTension.TensionUpShake == true)
            {
                // 스턴 상태일때는 올라간다 
                if (m_isReel == true)
                {
                    // Shown tension is the saved base plus the shake offset, while the base drifts
                    // at the profile speed. A Groggy fish gets no normal attack event from the
                    // tackle.
                    m_tensionCurAmount = m_tensionShakeSavedAmount + m_uiTensionGauageShakeDummy.transform.position.x;
                    m_tensionShakeSavedAmount += Time.deltaTime * m_curFishStateTension.TensionUpSpeed * GetTensionValueToUIRatio();
                    if ((FishController.States)m_fishController.GetState() != FishController.States.Groggy)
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
                if (m_isReel == true)
                {
                    m_tensionCurAmount += Time.deltaTime * m_curFishStateTension.TensionUpSpeed * GetTensionValueToUIRatio();
                    if ((FishController.States)m_fishController.GetState() != FishController.States.Groggy)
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

        FishController.States curState = (FishController.States)m_fishController.GetState();

        // Reeling swaps the down loop for the up loop, except in Crazy; releasing does the
        // reverse. The crazy loop is handled separately below.
        if (m_isReel == true)
        {
            PlayBail(true);
            m_reelTotalElapsedTime += Time.deltaTime;
            m_reelAttackElapsedTime += Time.deltaTime;
            m_reelVibrationElapsedTime += Time.deltaTime;

            if (curState != FishController.States.Crazy)
            {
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

        if (curState == FishController.States.Crazy || curState == FishController.States.HardCrazy)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayLoopEffect("game_reel_fish_crazy");
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.StopLoopEffect("game_reel_fish_crazy");
        }

        // Vibration timing only advances in the reeling branch, so no reel vibrations fire while
        // the reel is released.
        if (m_reelVibrationElapsedTime >= m_reelVibrationTimeStep)
        {
            m_reelVibrationElapsedTime = 0f;
            // 당기면 진동 동작. 기본 공격시
            m_effectController.StartVibration(EffectController.VibrationIntensity.Low);
        }

        // A critical needs 5 unbroken seconds of reeling, because a release resets the total
        // timer. It also resets the 1-second timer and so replaces that second's normal hit: with
        // 100 damage, hits of 100 land at 1 to 4 seconds and 150 at 5.
        if (m_reelTotalElapsedTime >= 5f)
        {
            m_reelTotalElapsedTime = 0f;
            m_reelAttackElapsedTime = 0f;

            // 데미지 크리티컬  
            {
                float atkValue = m_tackleTotalDamage * 1.5f;
                m_fishController.DamagedEvent(Global.DamageType.Critical, (long)(atkValue));
                m_fishTargetController.SetDamage("-" + ((int)(atkValue)).ToString() + " Critical");
            }
        }
        else if (m_reelAttackElapsedTime >= 1f)
        {
            m_reelAttackElapsedTime = 0f;

            // 데미지 일반
            {
                float atkValue = m_tackleTotalDamage;
                m_fishController.DamagedEvent(Global.DamageType.Normal, (long)(atkValue));
                m_fishTargetController.SetDamage("-" + ((int)(atkValue)).ToString());
            }
        }

        // Fever hit: double damage plus that amount times FeverSkillAddDamagePercent, applied as a
        // plain multiplier, so 100 damage with 0.2 gives 240. Clearing the flag makes it fire once
        // per swipe.
        if (m_isFeverDamage == true)
        {
            float atkValue = m_tackleTotalDamage * 2f;
            atkValue += (atkValue * SingletonMonoBehaviour<AppController>.Instance.FeverSkillAddDamagePercent);
            m_fishController.DamagedEvent(Global.DamageType.Fever, (long)(atkValue));
            m_fishTargetController.SetDamage("-" + ((int)(atkValue)).ToString() + " Fever");

            m_isFeverDamage = false;

            m_effectController.CameraAnimation(EffectController.AnimationName.FeverSkillShake, null);
            m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);
            m_effectController.StartFocus();

            SingletonMonoBehaviour<ResourceManager>.Instance.SpawnPoolEffect("skill_fever", new Vector3(0f, 0f, 5f), Quaternion.identity);
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_skill_fever");
        }

        if (m_isPowerDamage == true)
        {
            // Power hit uses the same formula with PowerSkillAddDamagePercent, also stuns the fish
            // and clears the prompt type, so one prompt yields one hit.
            float atkValue = m_tackleTotalDamage * 2f;
            atkValue += (atkValue * SingletonMonoBehaviour<AppController>.Instance.PowerSkillAddDamagePercent);
            m_fishController.DamagedEvent(Global.DamageType.Power, (long)(atkValue));
            m_fishController.StunEvent();
            m_fishTargetController.SetDamage("-" + ((int)(atkValue)).ToString() + " Power");

            m_isPowerDamage = false;

            m_effectController.CameraAnimation(EffectController.AnimationName.PowerSkillShake, null);
            m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);
            m_effectController.StartFocus();

            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_skill_power");

            m_powerSkillType = PowerSkillType.None;
        }

        if (m_isReel == true)
        {
            m_fishController.Speed = Mathf.Clamp(m_fishController.Speed, m_fishController.Speed, 0.0f);
            if ((FishController.States)m_fishController.GetState() == FishController.States.Groggy)
            {
                {
                    // Groggy fish are pulled in at (damage / MaxProvocation) × deltaTime × 100 per
                    // frame, with no lower clamp here.
                    m_fishController.Speed -= (((m_tackleTotalDamage / m_fishController.MaxProvocation) * Time.deltaTime) * 100f);
                }
            }
            else
            {
                {
                    // Otherwise Speed drops by (damage / MaxProvocation) × deltaTime × (1.04 +
                    // damage / 500) and is kept within -(damage / 100)..0: with 100 damage and
                    // MaxProvocation 50 it falls 2.48 per second to a floor of -1.
                    float atkTimeDownValue = 1.04f + (m_tackleTotalDamage / 500f);
                    m_fishController.Speed -= (((m_tackleTotalDamage / m_fishController.MaxProvocation) * Time.deltaTime) * atkTimeDownValue);
                    m_fishController.Speed = Mathf.Clamp(m_fishController.Speed, -(m_tackleTotalDamage/100f), 0f);
                }
            }
        }
        else
        {
            // Without reeling, Speed is set to MaxProvocation / 100, a positive value that carries
            // the fish away from the tackle.
            m_fishController.Speed = m_fishController.MaxProvocation / 100f;
        }

        // 위치 계산 해서 타겟에 표시해줌
        Vector3 fishPosition = m_fishController.transform.position;
        // Only z matters here, since the start point takes the fish's own y and distance uses the
        // z difference: distance = (fish z - tackle z - 4) × 10.
        Vector3 startPosition = new Vector3(m_tackleController.transform.position.x, fishPosition.y, m_tackleController.transform.position.z + PvpGameRootViewController.LANDING_Z_DISTANCE);
        float distance = (fishPosition.z - startPosition.z) * PvpGameRootViewController.REAL_VIEW_SCALE;
        string distanceText = distance.ToString("F1") + "m";
        float fishLineAddableLength = 12f;

        // The distance label turns to its alert form, with the warning effect, once distance comes
        // within 12 of the line length, e.g. from 38m on a 50m line.
        if (distance < m_tackleController.GetFishLineLength()- fishLineAddableLength)
        {
            m_fishTargetController.SetDistance(distanceText, false);
        }
        else
        {
            m_fishTargetController.SetDistance(distanceText, true);
            m_effectController.StartWarning();
        }

        // The warning also runs near either tension edge: normalized 0.06 or less, or within 0.06
        // of the current upper bound (0.94 normally, 0.54 in a dive).
        if (GetTensionNormalizedAmount() <= 0.06f || GetTensionNormalizedAmount() >= (TensionNormalizedMax - 0.06f))
        {
            m_effectController.StartWarning();
        }

        // A full gauge shows the fever slide, starts the gauge's alpha pulse if it is not already
        // running and plays the max sound unless it is still playing; below full the pulse stops
        // and the gauge turns opaque white.
        if (m_feverCurAmount >= m_feverGauageMinMax.y)
        {
            m_uiFeverSkillSlide.gameObject.SetActive(true);
            TweenAlpha alphaTween = m_uiFeverGauage.gameObject.GetComponent<TweenAlpha>();
            if (alphaTween != null && alphaTween.enabled == false)
            {
                alphaTween.enabled = true;
                alphaTween.Play(true);
            }
            
            if(SingletonMonoBehaviour<SoundManager>.Instance.IsPlayOneShot("game_fever_max") == false)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fever_max");
            }
        }
        else
        {
            TweenAlpha alphaTween = m_uiFeverGauage.gameObject.GetComponent<TweenAlpha>();
            if (alphaTween != null)
            {
                alphaTween.enabled = false;
                m_uiFeverGauage.color = new Color(1f, 1f, 1f, 1f);
            }
        }

        // 텐션이 fever보다 높고 최고치가 아니면 
        if (GetTensionNormalizedAmount() >= m_tensionNormalizedFever && GetTensionNormalizedAmount() < 1f && m_feverCurAmount < m_feverGauageMinMax.y)
        {
            // Fever fills only while normalized tension is within [0.9, 1) and the gauge is not
            // full, at 0.15 fill units per second, and vibration steps shorten to 0.2 seconds
            // meanwhile.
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

        // 텐션의 포스트 이팩트 처리
        // 캐릭터 흔들림 등등 텐션이 60%이상의 경우
        if (m_tensionCurAmount >= 0.6f)
        {
            // Raw 0.6 equals normalized 0.667; at or above it the tackle receives the tension
            // event as true.
            m_tackleController.TensionEvent(true);
        }
        else
        {
            m_tackleController.TensionEvent(false);
        }

        // 상대방이랑 종료 체크
        if(m_isCheckLoseCurrentState)
        {
            // On a pending loss, a distance of 0 is sent before switching to the lose result.
            SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketFishdistance(0);
            this.ChangeState(States.PvpResultLose);
        }
        else
        {
            // 0.1초에 한번씩 물고기의 거리를 보낸다.
            m_checkFishDistanceTime += Time.unscaledDeltaTime;
            // Distance is sent every 0.1 seconds of unscaled time as whole centimetres: 20.5m goes
            // out as 2050.
            if (m_checkFishDistanceTime >= 0.1f)
            {
                m_checkFishDistanceTime = 0f;
                SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.SendPacketFishdistance((int)(distance * 100));
            }

            // A fish beyond world z 4 keeps fighting; at or inside it, the fish counts as landed.
            if (m_fishController.transform.position.z > PvpGameRootViewController.LANDING_Z_DISTANCE)
            {
                // 물고기의 이동량 속도 * 전체배율(10) * 시간계산(1초)
                Vector3 move = m_fishController.transform.position - new Vector3(m_tackleController.transform.position.x, m_fishController.transform.position.y, m_tackleController.transform.position.z);
                // The fish moves along the horizontal line from tackle to fish: positive Speed
                // moves it away, negative pulls it in, scaled by 1/10 into world units, so Speed
                // -1 covers 1m of displayed distance per second.
                Vector3 moveDir = move.normalized * (m_fishController.Speed / PvpGameRootViewController.REAL_VIEW_SCALE * Time.deltaTime);
                m_fishController.transform.position += moveDir;

                // The line breaks when tension reaches either bound, the distance exceeds the line
                // length or a steal-hook swipe was missed. Each path resets the opponent bar to
                // its ready state with the fish's HP and distance. These tests run only while the
                // fish is outside the landing line.
                if (GetTensionNormalizedAmount() <= m_tensionNormalizedMin)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fishline_broken");
                    m_pvpUserFishStateController.InitFightFishState((int)m_fishController.Hp, distance, "pvp_ready");
                    ChangeState(States.ResultFail);
                }
                else if (GetTensionNormalizedAmount() >= m_tensionNormalizedMax)
                {
                    // 낚싯줄 끊어짐 연출
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fishline_broken");
                    m_pvpUserFishStateController.InitFightFishState((int)m_fishController.Hp, distance, "pvp_ready");
                    ChangeState(States.ResultFail);
                }
                else if (m_tackleController.GetFishLineLength() < distance || m_fishStealHookFail)
                {
                    // 낚시줄 끊어짐 연출(실패)
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fishline_broken");
                    m_pvpUserFishStateController.InitFightFishState((int)m_fishController.Hp, distance, "pvp_ready");
                    ChangeState(States.ResultFail);
                }
            }
            else
            {
                // Crossing the landing line counts as a catch. The result screen then waits for
                // the match-end callback instead of showing the result here (the bot's comes at once,
                // so the wait starts first).
                m_fishTargetController.SetDistance("0.0m", false);
                // 배에 닿았으면 성공(성공)
                ChangeState(States.PvpGameEndCallBackWait);
                m_pvpUserFishStateController.NotShowFishState();
                m_pvpUserFishStateController.PvpSuccessGameEnd();
            }
        }
    }

    void Fight_Exit()
    {
        // Clears every fight overlay, loop sound, skill prompt and tween, and restores the tension
        // bounds to 0 and 1, so no dive limit carries into a later fight. Dropping the profile
        // leaves tension still until the next fish state change.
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

        m_uiTweenPositionFishTackle.Sample(0.0f, true);
        m_uiTweenPositionFishTackle.enabled = false;
        m_uiTweenPositionShakeYDummy.enabled = false;
        m_uiTweenPositionShakeXDummy.enabled = false;

        m_uiTweenPositionFishTackle.Sample(0.0f, true);
        m_uiTweenPositionFishTackle.enabled = false;

        m_tensionNormalizedMax = 1f;
        m_tensionNormalizedMin = 0f;
    }
    #endregion

    #region ResultFail
    IEnumerator ResultFail_Enter()
    {
        // Plays the failure camera with two vibrations 2 seconds apart. After 4 seconds in all, it
        // shows the level UI and opponent bar, then goes to a pending result or back to Load for
        // another throw.
        m_uiRootReel.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);

        m_fishTargetController.StopChaseEvent();
        m_tackleController.ResultFailEvent();
        m_fishController.ResultFailEvent();

        m_effectController.CameraAnimation(EffectController.AnimationName.Normal_failed, null);	//Camera Motion 적용해두었습니다

        m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);
        yield return new WaitForSeconds(2f);
        m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);
        yield return new WaitForSeconds(2f);

        Dictionary<string, object> matchUserParam = new Dictionary<string, object>();
        matchUserParam.Add("fish_run_transform", m_dummyFishRunPosition);

        m_uiRootLevel.SetActive(true);
        m_pvpUserFishStateController.ShowBottomFishState();

        // 상대방이랑 종료 체크
        if(m_isCheckLoseCurrentState == true)
        {
            this.ChangeState(States.PvpResultLose);
        }
        else if(m_isCheckWinCurrentState)
        {
            this.ChangeState(States.pvpResultDisconnectWin);
        }
        else
        {
            ChangeState(States.Load);
        } 

        yield return null;
    }
    #endregion

    #region PvpGameEndCallBackWait
    void PvpGameEndCallBackWait_Enter()
    {
        // Holding state after a landing: only the reel and gauge UI are hidden here. Either
        // CheckMatchedUserWin or CheckMatchedUserLose moves the round on from this state.
        m_uiRootReel.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);
    }
    #endregion

    #region pvpResultDisconnectWin
    public void CheckMatchedUserWin()
    {
        // Records the win and the current state. In Fight or the landing wait, the full landing
        // result plays. In HookDelay, Hook or ResultFail nothing switches now, as those states
        // test the flag. Any other state shows the disconnect win at once.
        if (AppSettings.Instance.IsDebug == true)
        {
            Debug.Log("CheckMatchedUserWin (States)GetState() = " + ((States)GetState()));
        }

        m_isCheckWinCurrentState = true;
        m_pvpWinPrevState = (States)GetState();

        if (m_pvpWinPrevState == States.Fight || m_pvpWinPrevState == States.PvpGameEndCallBackWait)
        {
            this.ChangeState(States.PvpResultSuccess);
        }
        else if (m_pvpWinPrevState != States.HookDelay && m_pvpWinPrevState != States.Hook && m_pvpWinPrevState != States.ResultFail)
        {
            this.ChangeState(States.pvpResultDisconnectWin);
        }
    }

    IEnumerator pvpResultDisconnectWin_Enter()
    {
        // Win shown without a landing: play UI is hidden, then objects are reset according to
        // where play was cut off. After HookDelay, the casting states or ResultFail the tackle is
        // rebuilt; after Hook both tackle and fish are rebuilt.
        m_pvpUserFishStateController.NotShowFishState();
        m_uiRootStart.SetActive(false);
        m_uiRootLevel.SetActive(false);
        m_pvpReadyEquipController.EnableToggle(false);
        m_pvpReadyEquipController.UpdateToggle(false);
        m_uiRootReel.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);
        m_fishTargetController.StopChaseEvent();

        if (m_pvpWinPrevState == States.HookDelay)
        {
            m_rootHookMark.SetActive(false);
            m_floatRootTextureCamera.SetActive(false);
            m_floatRootUI.SetActive(false);
            m_uiReelTapText.SetActive(false);
            if (m_tackleController != null)
            {
                m_tackleController.Unload();
                m_tackleController = CreateTackle();
            }
        }
        else if (m_pvpWinPrevState == States.Hook)
        {
            if (m_tackleController != null)
            {
                m_tackleController.Unload();
                m_tackleController = CreateTackle();
            }

            if (m_fishController != null)
            {
                m_fishController.UnLoad();
                m_fishController = CreateFish();
            }
        }
        else if (m_pvpWinPrevState == States.Load || m_pvpWinPrevState == States.Idle || m_pvpWinPrevState == States.CastingUserInput 
            || m_pvpWinPrevState == States.CastingShoot || m_pvpWinPrevState == States.ResultFail)
        {
            if (m_tackleController != null)
            {
                m_tackleController.Unload();
                m_tackleController = CreateTackle();
            }
        }

        m_pvpWinMessage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_02");
        m_pvpWinMessage.gameObject.SetActive(true);
        m_pvpWinMessage.gameObject.transform.localScale = Vector3.one * 0.7f;
        // The message pops from 70% to full scale over 1.5 seconds with a bounce, ignoring time
        // scale.
        Hashtable ht = new Hashtable();
        ht.Add("scale", Vector3.one);
        ht.Add("time", 1.5f);
        ht.Add("easetype", iTween.EaseType.easeOutBounce);
        ht.Add("looptype", iTween.LoopType.none);
        ht.Add("ignoretimescale", true);
        iTween.ScaleTo(m_pvpWinMessage.gameObject, ht);

        // The rarity sound plays after 0.6 seconds and the result screen opens 2.5 seconds later,
        // 3.1 seconds after entry.
        yield return new WaitForSeconds(0.6f);
        if (m_fishController != null)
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

        yield return new WaitForSeconds(2.5f);

        m_pvpWinMessage.gameObject.SetActive(false);
        // Result data depends on the mode; a mode other than Pvp or Local passes an empty
        // dictionary.
        Dictionary<string, object> dic = new Dictionary<string, object>();

        if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Pvp)
        {
            dic.Add("fishing_throw_data", m_fishingThrowData);
            dic.Add("pvp_throw_data", m_pvpThrowData);
        }
        else if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Local)
        {
            dic.Add("test_throw_data", m_testThrowData);
            dic.Add("pvp_throw_data", m_pvpThrowData);
        }

        m_pvpResultSuccessController.CreateContents(dic, null);

        m_uiRootLevel.SetActive(true);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_start");

        yield return null;
    }
    #endregion

    #region PvpResultSuccess
    IEnumerator PvpResultSuccess_Enter()
    {
        // Landing sequence: splash effect, strong vibration, landing events for tackle and fish
        // and the win message popup, then the rarity sound after 0.7 seconds.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("game_fish_jump");

        m_effectController.StartScreenWaterEffect();
        m_effectController.StartVibration(EffectController.VibrationIntensity.High);

        m_uiRootReel.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);
        m_fishTargetController.StopChaseEvent();

        m_tackleController.LandingEvent();
        m_fishController.LandingStartEvent();

        m_pvpWinMessage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_02");
        m_pvpWinMessage.gameObject.SetActive(true);
        m_pvpWinMessage.gameObject.transform.localScale = Vector3.one * 0.7f;
        Hashtable ht = new Hashtable();
        ht.Add("scale", Vector3.one);
        ht.Add("time", 1.5f);
        ht.Add("easetype", iTween.EaseType.easeOutBounce);
        ht.Add("looptype", iTween.LoopType.none);
        ht.Add("ignoretimescale", true);
        iTween.ScaleTo(m_pvpWinMessage.gameObject, ht);

        yield return new WaitForSeconds(0.7f);
        if (m_fishController != null)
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

        // 카메라가 줌으로 땡겨옴
        m_effectController.CameraAnimation(EffectController.AnimationName.Landing, m_fishController.GetMouth());
        // At time scale 0.1, the 0.4-second scaled wait lasts about 4 real seconds of slow motion
        // before normal speed returns.
        Time.timeScale = 0.1f;
        yield return new WaitForSeconds(0.4f);
        Time.timeScale = 1f;

        // 흰색 연출(페이드인) 
        m_effectController.StartWhiteFadeIn();
        // One frame passes between the white fade starting and the tackle body being hidden and
        // the fish moved to the display position.
        yield return new WaitForEndOfFrame();

        m_pvpWinMessage.gameObject.SetActive(false);
        m_tackleController.HideBody();
        // The line is redrawn from 2 units above the display position so it still meets the
        // presented fish.
        m_tackleController.FishLineStartPosition = m_dummySuccessFishPosition.position + Vector3.up * 2f;

        m_effectController.StopScreenWaterEffect();
        m_effectController.CameraAnimation(EffectController.AnimationName.ResultSuccess, null);
        m_tackleController.ResultSuccessEvent();
        m_fishController.ResultSuccessEvent(m_dummySuccessFishPosition);

        yield return new WaitForSeconds(0.2f);

        Dictionary<string, object> dic = new Dictionary<string, object>();

        if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Pvp)
        {
            dic.Add("fishing_throw_data", m_fishingThrowData);
            dic.Add("pvp_throw_data", m_pvpThrowData);
        }
        else if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Local)
        {
            dic.Add("test_throw_data", m_testThrowData);
            dic.Add("pvp_throw_data", m_pvpThrowData);
        }

        m_pvpResultSuccessController.CreateContents(dic, null);

        m_effectController.StartBlurEffect();

        m_uiRootLevel.SetActive(true);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_game_start");

        yield return null;
    }
    #endregion

    #region PvpResultLose
    public void CheckMatchedUserLose()
    {
        // Records the loss and the current state. It switches at once from every state except
        // HookDelay, Hook and ResultFail, which test the flag themselves; this includes Fight and
        // the landing wait, so a landed fish can still end in a loss or draw.
        if (AppSettings.Instance.IsDebug == true)
        {
            Debug.Log("CheckMatchedUserLose (States)GetState() = " + ((States)GetState()));
        }

        m_isCheckLoseCurrentState = true;
        m_pvpLosePrevState = (States)GetState();

        if (m_pvpLosePrevState != States.ResultFail && m_pvpLosePrevState != States.HookDelay && m_pvpLosePrevState != States.Hook)
        {
            this.ChangeState(States.PvpResultLose);
        }
    }

    IEnumerator PvpResultLose_Enter()
    {
        // Hides play UI, then cleans up by previous state: the hook fails and the tackle is
        // rebuilt after HookDelay, only the hook fails after Hook, the tackle is rebuilt after the
        // casting states, and the lose events play after Fight or the landing wait.
        m_pvpUserFishStateController.NotShowFishState();
        m_uiRootStart.SetActive(false);
        m_uiRootLevel.SetActive(false);
        m_pvpReadyEquipController.EnableToggle(false);
        m_pvpReadyEquipController.UpdateToggle(false);
        m_uiRootReel.SetActive(false);
        m_uiRootFishTackleGauage.SetActive(false);
        m_fishTargetController.StopChaseEvent();

        if (m_pvpLosePrevState == States.HookDelay)
        {
            m_tackleController.HookFailEvent();

            m_rootHookMark.SetActive(false);
            m_floatRootTextureCamera.SetActive(false);
            m_floatRootUI.SetActive(false);
            m_uiReelTapText.SetActive(false);
            if (m_tackleController != null)
            {
                m_tackleController.Unload();
                m_tackleController = CreateTackle();
            }
        }
        else if (m_pvpLosePrevState == States.Hook)
        {
            m_tackleController.HookFailEvent();
        }
        else if (m_pvpLosePrevState == States.Load || m_pvpLosePrevState == States.Idle || m_pvpLosePrevState == States.CastingUserInput 
            || m_pvpLosePrevState == States.CastingShoot || m_pvpLosePrevState == States.ResultFail)
        {
            m_tackleController.Unload();
            m_tackleController = CreateTackle();
        }
        else if (m_pvpLosePrevState == States.Fight || m_pvpLosePrevState == States.PvpGameEndCallBackWait)
        {
            m_fishTargetController.StopChaseEvent();
            m_tackleController.PvpResultLoseEvent();
            m_fishController.PvpResultLoseEvent();
        }

        m_effectController.CameraAnimation(EffectController.AnimationName.Normal_failed, null);	//Camera Motion 적용해두었습니다

        m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);

        GameObject tempMessageObject = null;

        // A draw is recognised by comparing the opponent data's result state with the draw type's
        // name; anything else shows the lose text. The popup then animates like the win message.
        if (m_pvpThrowData.m_pvpResultState == Global.PvpStateType.draw.ToString())
        {
            m_pvpDrawMessage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_08");
            tempMessageObject = m_pvpDrawMessage.gameObject;
        }
        else
        {
            m_pvpLoseMessage.text = SingletonMonoBehaviour<TableManager>.Instance.GetString("pvpsystem_04");
            tempMessageObject = m_pvpLoseMessage.gameObject;
        }

        if(tempMessageObject != null)
        {
            tempMessageObject.SetActive(true);
            tempMessageObject.transform.localScale = Vector3.one * 0.7f;
            Hashtable ht = new Hashtable();
            ht.Add("scale", Vector3.one);
            ht.Add("time", 1.5f);
            ht.Add("easetype", iTween.EaseType.easeOutBounce);
            ht.Add("looptype", iTween.LoopType.none);
            ht.Add("ignoretimescale", true);
            iTween.ScaleTo(tempMessageObject, ht);
        }

        // Two vibrations 2 seconds apart, then after 4 seconds in all the message hides and the
        // result screen opens.
        yield return new WaitForSeconds(2f);
        m_effectController.StartVibration(EffectController.VibrationIntensity.Mid);
        yield return new WaitForSeconds(2f);

        tempMessageObject.SetActive(false);
        m_uiRootLevel.SetActive(true);

        Dictionary<string, object> dic = new Dictionary<string, object>();

        if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Pvp)
        {
            dic.Add("fishing_throw_data", m_fishingThrowData);
            dic.Add("pvp_throw_data", m_pvpThrowData);
        }
        else if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Local)
        {
            dic.Add("test_throw_data", m_testThrowData);
            dic.Add("pvp_throw_data", m_pvpThrowData);
        }

        m_pvpResultSuccessController.CreateContents(dic, null);

        yield return null;
    }
    #endregion

    public float GetTensionNormalizedAmount()
    {
        // (raw - 0.2) / 0.6, clamped to 0..1: raw 0.5 gives 0.5, raw 0.65 gives 0.75, raw 0.1
        // gives 0.
        float tensionNomalized = (m_tensionCurAmount - m_tensionMinMax.x) / (m_tensionMinMax.y - m_tensionMinMax.x);
        tensionNomalized = Mathf.Clamp(tensionNomalized, 0f, 1f);
        return tensionNomalized;
    }

    public void SetTensionNormalizedAmount(float normalizedAmount)
    {
        // Inverse mapping without a clamp: 0.3 becomes raw 0.38. Inputs outside 0..1 give raw
        // values outside 0.2..0.8 until Fight_Update clamps them.
        m_tensionCurAmount = (normalizedAmount * (m_tensionMinMax.y - m_tensionMinMax.x)) + m_tensionMinMax.x;
    }

    public float GetTensionNormalizedAmountToUI(float normalizedAmount)
    {
        // Same mapping as SetTensionNormalizedAmount but only returned, for placing the dive
        // overlay fills: 0.6 gives 0.56.
        return (normalizedAmount * (m_tensionMinMax.y - m_tensionMinMax.x)) + m_tensionMinMax.x;
    }

    public float GetTensionValueToUIRatio()
    {
        // Width of the raw tension range, 0.6 with the defaults; Fight_Update multiplies profile
        // speeds by it.
        float ratio = (m_tensionMinMax.y - m_tensionMinMax.x) / 1f;
        return ratio;
    }

    void PlayBail(bool forward)
    {
        // Looks up the RootBail child on each call. When found, its rotation tween loops toward
        // position z minus 360 when forward is true and plus 720 otherwise; when absent, nothing
        // happens.
        GameObject bail = Util.GetGameObjectInChildren(m_uiRootReel, "RootBail");
        if (bail != null)
        {
            TweenRotation tr = bail.GetComponent<TweenRotation>();
            tr.enabled = true;
            tr.PlayForward();
            if (forward)
            {
                tr.to.z = bail.transform.position.z - 360;
            }
            else
            {
                tr.to.z = bail.transform.position.z + (360 * 2);
            }

            tr.style = UITweener.Style.Loop;
        }
    }

    void StopBail()
    {
        // Switches the bail tween to ping-pong toward position z + 20 without disabling it.
        GameObject bail = Util.GetGameObjectInChildren(m_uiRootReel, "RootBail");
        if (bail != null)
        {
            TweenRotation tr = bail.GetComponent<TweenRotation>();
            tr.to.z = bail.transform.position.z + 20;
            tr.style = UITweener.Style.PingPong;
        }
    }

    public Score GetScoreCasting()
    {
        // 던질때 포인트가 3개의 존에 속해 있는지 확인
        float perfectMin = m_castingZoneAngle + m_castingPerfectMinMax.x;
        float perfectMax = m_castingZoneAngle + m_castingPerfectMinMax.y;

        // Example with the zone at 10 degrees: a pin in (8, 12) is Perfect and in (0.5, 19.5)
        // Good, anything else Miss. An exact bound such as 8 or 19.5 falls to the next lower
        // grade.
        if (m_castingPinAngle > perfectMin && m_castingPinAngle < perfectMax)
        {
            return Score.Perfect;
        }
        else
        {
            float goodMin = m_castingZoneAngle + m_castingGoodMinMax.x;
            float goodMax = m_castingZoneAngle + m_castingGoodMinMax.y;

            if (m_castingPinAngle > goodMin && m_castingPinAngle < goodMax)
            {
                return Score.Good;
            }
            else
            {
                return Score.Miss;
            }
        }
    }

    void CreateEnvironment()
    {
        // Pvp builds from the map table row for the play map index and builds nothing if that row
        // is missing; other modes use fixed boat and scenery names.
        if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Pvp)
        {
            TBMap tableMapData = SingletonMonoBehaviour<TableManager>.Instance.GetMap(SingletonMonoBehaviour<AppController>.Instance.PlayMapIdx);
            if (tableMapData != null)
            {
                m_environmentController.Create(tableMapData.MapLand, tableMapData.MapFaraway);
            }
        }
        else
        {
            m_environmentController.Create("boat_03", "map_obj_01");
        }
    }

    TackleController CreateTackle()
    {
        // Builds a tackle only when rod, reel and line are all equipped and the rod table row
        // exists; otherwise it returns null, and callers store that as is.
        EquipTool rod = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.rod.ToString());
        EquipTool reel = SingletonMonoBehaviour<AppController>.Instance.GetEquipTool(Global.ItemType.reel.ToString());
        EquipItem fishLine = SingletonMonoBehaviour<AppController>.Instance.GetEquipItem(Global.ItemType.fish_line.ToString());

        if (rod != null 
            && reel != null
            && fishLine != null)
        {
            TBRodEnchant tableRodEnchantData = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(rod.ItemIdx);
            TBReelEnchant tableReelEnchantData = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(reel.ItemIdx);
            TBRod tableRodData = SingletonMonoBehaviour<TableManager>.Instance.GetRod(tableRodEnchantData.RodIdx);
            TBReel tableReelData = SingletonMonoBehaviour<TableManager>.Instance.GetReel(tableReelEnchantData.ReelIdx);
            TBFishLine tableFishLineData = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(fishLine.ItemIdx);

            if (tableRodData != null)
            {
                string resourcePath = "Rod/" + tableRodData.UnityFileRod;
                
                // A bait-type reel loads the rod variant with an _r suffix, so file X becomes
                // Rod/X_r.
                if(tableReelData.ReelType == "bait")
                {
                    resourcePath += "_r";
                }

                {
                    // Spawned at Vector3.one and then moved to m_dummyTacklePosition. A new
                    // TackleController is added and created with the casting transform, rod and
                    // reel parts and the line length.
                    GameObject tackle = (GameObject)Instantiate(SingletonMonoBehaviour<ResourceManager>.Instance.Load(resourcePath), Vector3.one, Quaternion.identity);
                    tackle.transform.position = m_dummyTacklePosition.position;
                    TackleController tc = tackle.AddComponent<TackleController>();
                    tc.Create(this, m_dummyCastingPosition, tableRodData.UnityTextureRod, tableRodData.UnityFileGrip, tableRodData.UnityTextureGrip, tableReelData.ReelType, tableReelData.UnityFileReel, tableReelData.UnityTextureReelBody, tableReelData.UnityTextureReelHandle, tableFishLineData.Length);

                    return tc;
                }
            }
        }

        return null;
    }

    #region ScoreEffect
    void StartScoreText(Score score, string message)
    {
        StartCoroutine(coStartScoreText(score, message));
    }

    IEnumerator coStartScoreText(Score score, string text)
    {
        // Picks the popup for the grade (Perfect is the fallback branch), sets its message and
        // restarts its tweens. After 0.5 seconds the message's own tweens play, and both hide
        // after 2 seconds in all.
        UITweener[] tweeners = null;
        GameObject target = null;
        UILabel message = null;

        if (score == Score.Miss)
        {
            target = m_uiRootMissText;
            tweeners = target.GetComponents<UITweener>();
            message = Util.GetComponentInChildren<UILabel>(target, "Label(Message)");
        }
        else if (score == Score.Good)
        {
            target = m_uiRootGoodText;
            tweeners = target.GetComponents<UITweener>();
            message = Util.GetComponentInChildren<UILabel>(target, "Label(Message)");
        }
        else
        {
            target = m_uiRootPerfectText;
            tweeners = target.GetComponents<UITweener>();
            message = Util.GetComponentInChildren<UILabel>(target, "Label(Message)");
        }

        if(message != null)
        {
            message.text = text;
        }

        for (int i = 0; i < tweeners.Length; ++i)
        {
            tweeners[i].ResetToBeginning();
            tweeners[i].PlayForward();
        }

        target.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        message.gameObject.SetActive(true);
        tweeners = message.gameObject.GetComponents<UITweener>();
        for (int i = 0; i < tweeners.Length; ++i)
        {
            tweeners[i].ResetToBeginning();
            tweeners[i].PlayForward();
        }

        yield return new WaitForSeconds(1.5f);

        target.SetActive(false);
        message.gameObject.SetActive(false);

        yield return null;
    }
    #endregion

    FishController CreateFish()
    {
        // The grade index comes from the fishing data in Pvp and from the test data in Local,
        // defaulting to 1 otherwise. The lookup chains grade row, fish row and resource, returning
        // null if any link is missing.
        long idx = 1;

        if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Pvp)
        {
            idx = m_fishingThrowData.m_fishGradeIdx;
        }
        else if (SingletonMonoBehaviour<AppController>.Instance.GameMode == GameMode.Local)
        {
            idx = m_testThrowData.m_fishGradeIdx;
        }
        TBFishGrade tableFishGradeData = SingletonMonoBehaviour<TableManager>.Instance.GetFishGrade(idx);
        if (tableFishGradeData != null)
        {
            TBFish tableFishData = SingletonMonoBehaviour<TableManager>.Instance.GetFish(tableFishGradeData.FishIdx);
            if (tableFishData != null)
            {
                string resourcePath = "Fish/" + tableFishData.UnityFile;
                UnityEngine.Object resource = SingletonMonoBehaviour<ResourceManager>.Instance.Load(resourcePath);
                if (resource != null)
                {
                    GameObject fish = Instantiate(resource, m_tackleController.GetFishLineEnd().position, Quaternion.identity) as GameObject;

                    // UnityScale is a percentage: 150 gives a uniform scale of 1.5.
                    float scale = tableFishData.UnityScale / 100f;
                    fish.transform.localScale = new Vector3(scale, scale, scale);
                    fish.layer = LayerMask.NameToLayer("Fish");

                    // GetComponentsInChildren includes the root, so the whole hierarchy ends up on
                    // the Fish layer.
                    Transform[] childern = fish.GetComponentsInChildren<Transform>();
                    for (int i = 0; i <= childern.Length - 1; ++i)
                    {
                        childern[i].gameObject.layer = LayerMask.NameToLayer("Fish");
                    }

                    if (fish != null)
                    {
                        // A controller is added when the prefab lacks one, then fetched again, so
                        // fc is set in both cases.
                        FishController fc = fish.GetComponent<FishController>();
                        if (fc == null)
                        {
                            fish.AddComponent<FishController>();
                        }

                        fc = fish.GetComponent<FishController>();
                        if (fc != null)
                        {
                            // Spawn z = tackle z + 4 + offset / 10, one unit below the tackle: an
                            // offset of 30 starts the fish 3 units past the landing line, which
                            // Fight shows as 30.0m.
                            float offset = UnityEngine.Random.Range((float)tableFishGradeData.SpawnMin, (float)tableFishGradeData.SpawnMax);

                            Vector3 spawnPos = m_dummyTacklePosition.position + (Vector3.forward * LANDING_Z_DISTANCE) + (offset / REAL_VIEW_SCALE * Vector3.forward);
                            spawnPos += Vector3.down * 1f;
                     
                            fc.Create(this, m_tackleController.GetFishLineEnd(), spawnPos, tableFishData.Rare, tableFishGradeData.Hp, tableFishGradeData.Provocation, tableFishGradeData.FishStateGroupIdx); // 희귀도, 체력, 분노지수
                        }

                        return fc;
                    }
                }
            }
        }

        return null;
    }


    // PVP 결과창
    public void OnFishShakePressEvent()
    {
        // Works during the landing result or the landing wait, and only while a fish exists.
        if ((States)this.GetState() == States.PvpResultSuccess || (States)this.GetState() == States.PvpGameEndCallBackWait)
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

    public void OnPvpGameRootViewPauseClick()
    {
        // 토스트가 없을때만 클릭하게 해준다
        ViewController topController = SingletonMonoBehaviour<ViewControllerManager>.Instance.GetTopViewController();
        // Pause is refused while a loading indicator, request indicator or toast exists, or when
        // there is no view on top.
        if (topController == null || SingletonMonoBehaviour<ViewControllerManager>.Instance.LoadingIndicator != null
            || SingletonMonoBehaviour<ViewControllerManager>.Instance.RequestIndicator != null
            || SingletonMonoBehaviour<ViewControllerManager>.Instance.ToastController != null) return;

        // With this view on top, time freezes and a confirmation box opens: OK resets local play,
        // restores time and loads the Lobby scene; Cancel sets IsCheckDontCreateContents and
        // restores time. With another view on top, that view is removed and time restored instead.
        if (topController.GetType() == this.GetType())
        {
            Time.timeScale = 0f;

            string back_title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_pause_01");
            string back_desc_pvp = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_pause_02");

            UIMessageBoxController.DelegateOk DelegateOkProcess = () =>
            {
                SingletonMonoBehaviour<PvpLocalPlayManager>.Instance.ResetPvpLocalPlay();
                Time.timeScale = 1;
                SingletonMonoBehaviour<AppController>.Instance.LoadLevel("Lobby");
            };

            UIMessageBoxController.DelegateCancel DelegateCancleProcess = () =>
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
                Time.timeScale = 1f;
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(back_title, back_desc_pvp, DelegateOkProcess, DelegateCancleProcess);
        }
        else
        {
            Time.timeScale = 1;
            SingletonMonoBehaviour<ViewControllerManager>.Instance.RemoveViewController(topController);
        }
    }
}
