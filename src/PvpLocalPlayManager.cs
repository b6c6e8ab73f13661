/*
 * Simulates a bot opponent for a PvP fishing match entirely on the client and feeds its progress
 * to the match UI through the BratetoNetworkPacketManager event delegates, as if a remote player
 * were sending it. SetPvpLocalPlay waits one second and then SendBotData rolls the bot's profile,
 * equipment, target time and one possible restart. PacketPvpLocalStart then asks the server for a
 * log index, and its callback picks the bot's fish and raises OnGameStart. While m_isCheckPlayTime
 * is set, Update advances the match clock and runs sendBotPlayDistanceDamageData, which moves the
 * bot's fish and lowers its HP. The match ends in GameEndWin, GameEndLose or GameEndDraw, each of
 * which reports to the server with PacketPvpLocalFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Brateto.Network;

/// <summary>
/// Scene singleton that keeps all of the bot's match state in fields; ResetPvpLocalPlay clears the
/// flow flags and timers between matches.
/// </summary>
public class PvpLocalPlayManager : SingletonMonoBehaviour<PvpLocalPlayManager>
{

    /// <summary>
    /// Set from log_idx in PvpBotStartCallBack and sent back in PacketPvpLocalFinish; -1 means no
    /// start has been acknowledged yet.
    /// </summary>
    private long m_logIdx = -1; //> 패킷 보낼 때 쓸 로그 idx
    /// <summary>
    /// Match length in seconds; SendBotData overwrites it with the table's LimitTime, and Update
    /// ends the match as a draw once the clock reaches it.
    /// </summary>
    private float m_playTime = 90;        //> 전 게임 시간

    /// <summary>
    /// Public and only ever cleared here, so the clock and the bot simulation run only while
    /// something outside this code has set it.
    /// </summary>
    public bool m_isCheckPlayTime;        //> 시간 체크할건지 안할건지 기다림..
    private float m_gameElapsedTime;      //> 게임 경과 시간

    /// <summary>
    /// Collects unscaled time until a full second has passed. SetPvpLocalPlay starts it at -1,
    /// which delays the first clock tick by an extra second.
    /// </summary>
    private float m_checkSecTime;         //> 1초 체크 때 사용하는 변수..

    private long m_botRod = 1;            //> 봇 장대 인챈트 idx
    private long m_botReel = 1;           //> 봇 릴 인챈트 idx
    private long m_botFishLine = 1;       //> 봇 줄 idx
    /// <summary>
    /// Sum of rod, reel and line damage, recomputed by SetBotEquipDamage. It sets both the per-hit
    /// HP damage and, divided by 100, the drift speed.
    /// </summary>
    private long m_botEquipDamage = 321;  //> 장착 장비 총합 데미지

    private Vector3 m_landingPosition;    //> 대결어 랜딩 포지션 임시 룸 안에 있는 로컬 랜딩 포지션.. dummy_tackle 위치랑 동일함..
    /// <summary>
    /// Converts scene units to game distance. One scene unit along z equals 10 distance units.
    /// </summary>
    private float REAL_VIEW_SCALE = 10f;
    private long m_pvpTargetFishGradeIdx = 30001;     //> 봇이 잡을 물고기 pvp 데이터 테이블 idx

    // pvp_fish_grade 대결물고기 대입
    private long m_fishMaxHp = 5000;          //> pvp_fish_grade hp
    private long m_fishHp = 5000;             //> 물고기 hp
    private long m_fishProvocation = 200;     //> pvp_fish_grade provocation
    private long m_fishStateGroupIdx = 10010; //> pvp_fish_group_idx

    //> distance
    private float m_fishStartDistance = 50;    //> 물고기와 보트의 시작 거리
    /// <summary>
    /// Current fish distance that is broadcast to the UI. A value of 0 or less during the final
    /// phase counts as the bot landing the fish.
    /// </summary>
    private float m_fishDistance = 50;         //> 물고기 현재 거리
    /// <summary>
    /// equipDamage / 100 per second. Note that sendBotPlayDistanceDamageData adds this while the
    /// bot is not reeling.
    /// </summary>
    private float m_reelPressSpeed;            //> 계산된 감아당기기 속도
    /// <summary>
    /// provocation / 100 per second, subtracted while the bot is reeling (m_isButtonReel true).
    /// </summary>
    private float m_reelReleaseSpeed;          //> 계산된 도망 속도
    private Vector3 m_fishPosition = new Vector3(0, -0.8f, 6.6f);
    private float m_fishLineLimit = 120;                 //> 줄 한계 길이

    /// <summary>
    /// Fixed to REAL_VIEW_SCALE (10). The bounce limits are clamped around it, so the fish's swing
    /// settles near this distance.
    /// </summary>
    private float m_reelPressWinDistance;                //> 이길수 있는 거리
    /// <summary>
    /// Lower bounce bound. When the distance drops to it, the bot stops reeling.
    /// </summary>
    private float m_distanceMinRangeLimit;               //> 재는 거리 최소값
    /// <summary>
    /// Upper bounce bound. When the distance climbs to it, the bot starts reeling.
    /// </summary>
    private float m_distanceMaxRangeLimit;               //> 재는 거리 최대값

    /// <summary>
    /// Whether the simulated bot is holding the reel. It selects the distance direction and whether
    /// reel time counts toward damage.
    /// </summary>
    private bool m_isButtonReel;                //> 수동 릴 버튼 체크..

    /// <summary>
    /// Set in the final phase so the bot reels continuously and the bounce between the limits
    /// stops.
    /// </summary>
    private bool m_isFullPress;                 //> 끝까지 감았는지
    /// <summary>
    /// Passed to the fish-state table lookup. It cycles 1..10 and then wraps to 0.
    /// </summary>
    private long m_botPlayCount = 0;            //> 상대가 물고기랑 릴 돌리는 횟수 계산 변수 - state 변경에 쓰임..

    private FishController.States m_BotFishStates = FishController.States.Run; //> 상대 현재 물고기 상태.

    private float m_reelButtonElapsedTime;      //> 버튼 누른시간
    private float m_reelButtoncheckSecTime;     //> 버튼 누른시간 체크
    private PvpGameRootViewController m_pvpGameRootViewController;

    /// <summary>
    /// Target landing time in seconds, rolled in SendBotData from the tier limits below plus or
    /// minus 1..10.
    /// </summary>
    private long m_botLimitTime = 30;           //> 상대 검증된 시간
    private long m_highLimitTime = 30;          //> 상위 랭커
    private long m_middleLimitTime = 50;        //> 중위 랭커
    private long m_lowLimitTime = 75;           //> 하위 랭커

    /// <summary>
    /// Continuous reeling time. It is zeroed whenever the bot stops reeling, and reaching 5 s
    /// triggers the bonus hit.
    /// </summary>
    private float m_reelTotalElapsedTime;       //> 릴을 땡긴 시간 합계 체크
    /// <summary>
    /// Reeling time since the last hit. Unlike the total, it is not cleared when reeling stops, so
    /// partial seconds carry over.
    /// </summary>
    private float m_reelAttackElapsedTime;      //> 릴을 땡긴 시간 횟수 1초 기준씩 체크됨 횟수 나눔
    /// <summary>
    /// Lowest HP-ratio threshold seen so far from the fish-state table. Dropping below it restarts
    /// m_botPlayCount.
    /// </summary>
    private float m_oldCheckMaxHp = 1;          //> 이전 state가 어떤건지 체크하는 HP
    private bool m_isPvpLocalPlay;              //> 대결어 로컬대결 타임
    /// <summary>
    /// Number of times the bot's fish may still be reset to the start before the bot can finish.
    /// Rolled as 0 or 1.
    /// </summary>
    private int m_failCount;


    public bool IsPvpLocalPlay
    {
        get
        {
            return m_isPvpLocalPlay;
        }
        set
        {
            m_isPvpLocalPlay = value;
        }
    }



    /// <summary>
    /// Distance in scene units from the tackle to the landing spot along +z. It is also used to
    /// widen the upper bounce bound.
    /// </summary>
    const float LANDING_Z_DISTANCE = 4f;    //> 랜딩 위치 사이즈

    /// <summary>
    /// Uses unscaled time so that changes to Time.timeScale do not slow the bot or the match clock.
    /// </summary>
    void Update()
    {
        if (m_isCheckPlayTime)
        {
            m_checkSecTime += Time.unscaledDeltaTime;

            if (m_checkSecTime >= 1.0f) // 1초
            {
                // Adds the whole accumulated amount, which can be slightly over a second, so the
                // clock does not lose the overshoot.
                m_gameElapsedTime += m_checkSecTime;
                m_checkSecTime = 0;

                if (BratetoNetworkPacketManager.Instance.OnTimeChange != null)
                {
                    BratetoNetworkPacketManager.Instance.OnTimeChange((m_gameElapsedTime));
                }
            }

            m_reelButtoncheckSecTime += Time.unscaledDeltaTime;

            // This counter is only zeroed by the restart branch or by ResetPvpLocalPlay. After it
            // passes 5 s, the simulation step runs every frame until one of those resets it.
            if (m_reelButtoncheckSecTime >= 5.0f) // 5초
            {
                m_reelButtonElapsedTime += m_reelButtoncheckSecTime;
                sendBotPlayDistanceDamageData();
            }

            //> 제한시간 다하면 끝냄..
            if (m_gameElapsedTime >= m_playTime)
            {
                m_isCheckPlayTime = false;

                if (AppSettings.Instance.IsDebug)
                    Debug.Log("LimitTime GameEnd Draw");

                GameEndDraw();
            }
        }
    }


    public void SetPvpLocalPlayRootView(PvpGameRootViewController pvpGameRootViewController)
    {
        m_pvpGameRootViewController = pvpGameRootViewController;
    }

    /// <summary>
    /// Call SetPvpLocalPlayRootView first, because SetBotFish later reads the tackle positions from
    /// that controller.
    /// </summary>
    public void SetPvpLocalPlay()
    {
        IsPvpLocalPlay = true;
        m_checkSecTime = -1.0f;
        StartCoroutine(coStartLocalPlay());
    }

    IEnumerator coStartLocalPlay(float waitTime = 1)
    {
        yield return new WaitForSeconds(waitTime);
        SendBotData();
    }


    /// <summary>
    /// Builds the fake opponent profile and raises OnEnemyUserDataChange. If the Pvp table row is
    /// missing, the event still fires, with level -1, empty name and data, and a play_time of 300.
    /// </summary>
    private void SendBotData()
    {
        long uidx = -1;
        long level = -1;
        string user_name = string.Empty;
        string image_url = string.Empty;
        long limitTime = 300;

        string message = string.Empty;

        // Int Random.Range excludes its max, so this yields 0 or 1.
        m_failCount = Random.Range(0, 2);

        //> 상대 user 정보 셋팅..........................................................
        TBPvp tableVal = TableManager.Instance.GetPvp(AppController.Instance.PvpIdx);

        if (tableVal != null)
        {
            // Excludes MaxLv because of the int overload.
            level = Random.Range((int)tableVal.MinLv, (int)tableVal.MaxLv);

            user_name = "G_190" + Random.Range(2732, 4731).ToString();

            limitTime = tableVal.LimitTime;
            m_playTime = limitTime;

            //> 장착 장비 가져오기
            int randomIdx = 2;
            TBPvpBotSetting pvpBotSetting = TableManager.Instance.GetPvpBotSetting(tableVal.Idx);

            if (pvpBotSetting != null)
            {
                List<TBPvpBotSetting.PvpBotEquip> botEquips = pvpBotSetting.PvpBotEquips;

                if (botEquips.Count > 0)
                {
                    int idx = Random.Range(0, botEquips.Count);
                    randomIdx = idx;
                    m_botRod = botEquips[idx].botRodEnchantIdx;
                    m_botReel = botEquips[idx].botReelEnchantIdx;
                    m_botFishLine = botEquips[idx].botFishLineIdx;
                }
            }

            // Tiers map by row index: 0 low (75), 1 middle (50), 2 high (30). An index of 3 or
            // more leaves m_botLimitTime as it was. Example: index 0, couple 1, delay 4 gives 75 −
            // 4 = 71 s.
            long deplayTime = Random.Range(1, 11);  //> 1부터 10 나옴
            int couple = Random.Range(0, 2);  //> 0 or 1
            // botEquip Idx 들어감 여기서 처리..
            if (randomIdx == 0) // 하위
            {
                m_botLimitTime = m_lowLimitTime;
            }
            else if (randomIdx == 1) // 중위
            {

                m_botLimitTime = m_middleLimitTime;
            }
            else if (randomIdx == 2) // 상위
            {
                m_botLimitTime = m_highLimitTime;
            }

            if (couple == 0)
            {
                m_botLimitTime += deplayTime;
            }
            else
            {
                m_botLimitTime -= deplayTime;
            }


            //> 장착 장비 정보로 데미지 계산.........
            SetBotEquipDamage();

            //> 기록 5초 간격인 data 정보..
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("rod_enchant_idx", m_botRod);
            param.Add("reel_enchant_idx", m_botReel);
            param.Add("fishline_idx", m_botFishLine);
            string best_record_text = PlayerPrefs.GetString("pvp_user_best_record");

            List<long> record_list = new List<long>();

            // One fake record per target fish. For a limit of 30, the start is in 25..29, the end
            // is in 30..34, and the record falls between the two with the end excluded.
            for (int i = 0; i < tableVal.TargetFishes.Count; i++)
            {
                //> 최근 5분의 기록 이런식으로 표시 예정
                int randomStartTime = Random.Range((int)m_botLimitTime - 5, (int)m_botLimitTime);
                int randomEndTime = Random.Range((int)m_botLimitTime, (int)m_botLimitTime + 5);
                long record_time = Random.Range(randomStartTime, randomEndTime);
                record_list.Add(record_time);
            }

            param.Add("record_list", record_list);
            string data = Json.Serialize(param);
            message = data;

        }
        // The profile is pushed only if a listener is attached; otherwise it is dropped.
        if (BratetoNetworkPacketManager.Instance.OnEnemyUserDataChange != null)
        {
            //> 이때 뿌려줌
            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("uidx", uidx);
            param.Add("level", level);
            param.Add("user_name", user_name);
            param.Add("image_url", image_url);
            param.Add("play_time", limitTime);
            param.Add("user_data", message);
            string data = Json.Serialize(param);
            BratetoNetworkPacketManager.Instance.OnEnemyUserDataChange(data);
        }

    }


    public void PacketPvpLocalStart()
    {
        long uidx = AppController.Instance.UIdx;
        string admitCode = AppController.Instance.AdmitCode;
        long fishIdx = AppController.Instance.PvpIdx;
        Packet.PvpBotStart(uidx, admitCode, fishIdx, PvpBotStartCallBack);
    }

    /// <summary>
    /// Code 1000 is treated as success. Any other code leaves the match unstarted and only logs in
    /// debug builds.
    /// </summary>
    void PvpBotStartCallBack(System.Collections.IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            long logIdx = (long)json["log_idx"];
            m_logIdx = logIdx;

            //> 이부분에서 리턴으로 start 명령어 준다.
            long random = Random.Range(0, 2); //> 0 or 1
            // Must run after SendBotData's SetBotEquipDamage, because the speeds it derives read
            // m_botEquipDamage (321 if equipment was never set).
            SetBotFish(random); //> 상대 물고기 셋팅.............

            Dictionary<string, object> param = new Dictionary<string, object>();

            param.Add("random", random);
            param.Add("log_idx", logIdx);
            string startData = Json.Serialize(param);


            if (BratetoNetworkPacketManager.Instance.OnGameStart != null)
            {
                BratetoNetworkPacketManager.Instance.OnGameStart(startData);
            }
        }
        else
        {
            if (AppSettings.Instance.IsDebug)
                Debug.LogError("PvpBotStart resultCode " + resultCode);
        }
    }


    //> 장비 장착으로 생긴 총합 계산
    void SetBotEquipDamage()
    {
        // Equipment rows missing from the tables contribute 0. The fish line also replaces
        // m_fishLineLimit with its length.
        long totalDamage = 0;

        TBRodEnchant rodEnchant = TableManager.Instance.GetRodEnchant(m_botRod);
        if (rodEnchant != null)
        {
            totalDamage += rodEnchant.Damage;
        }

        TBReelEnchant reelEnchant = TableManager.Instance.GetReelEnchant(m_botReel);
        if (reelEnchant != null)
        {
            totalDamage += reelEnchant.Damage;
        }

        TBFishLine fishLine = TableManager.Instance.GetFishLine(m_botFishLine);
        if (fishLine != null)
        {
            totalDamage += fishLine.Damage;
            //>줄 길이 가져옴..
            m_fishLineLimit = fishLine.Length;
        }

        m_botEquipDamage = totalDamage;
    }

    //> 상대 대결 타겟 할 물고기 세팅하는 함수
    void SetBotFish(long pvpFishListIndex)
    {
        TBPvp tableVal = TableManager.Instance.GetPvp(AppController.Instance.PvpIdx);

        if (tableVal != null)
        {
            // Takes the fish grade for the chosen slot. If the Pvp row is missing, the previous or
            // default grade index is kept.
            m_pvpTargetFishGradeIdx = tableVal.TargetFishes[(int)pvpFishListIndex].TargetFishIdx;
        }

        TBFishGrade gradeVal = TableManager.Instance.GetFishGrade(m_pvpTargetFishGradeIdx);


        if (gradeVal != null)
        {
            //> 테이블에서 세팅 그에따른 값
            m_fishMaxHp = gradeVal.Hp;
            m_fishHp = gradeVal.Hp;
            m_fishStateGroupIdx = gradeVal.FishStateGroupIdx;
            m_fishProvocation = gradeVal.Provocation;

            float distance = Random.Range((float)gradeVal.SpawnMin, (float)gradeVal.SpawnMax);

            // Fish spawn point: 4 units forward of the dummy tackle, then spawn distance / 10
            // further forward, then 1 unit down.
            Vector3 fishPos = m_pvpGameRootViewController.m_dummyTacklePosition.position + (LANDING_Z_DISTANCE * Vector3.forward);

            //> 물고기 스폰에서 온 거리에서 스케일.. 
            fishPos = fishPos + ((distance / REAL_VIEW_SCALE) * Vector3.forward);

            float fishMoveYDistance = 1f;

            fishPos += Vector3.down * fishMoveYDistance;

            m_fishPosition = fishPos;

        }

        // The landing spot shares the fish's height, and lies 4 units forward of the tackle
        // controller.
        Vector3 landingPos = new Vector3(m_pvpGameRootViewController.m_tackleController.transform.position.x, m_fishPosition.y, m_pvpGameRootViewController.m_tackleController.transform.position.z + LANDING_Z_DISTANCE);
        m_landingPosition = landingPos;

        //> 거리 계산 스케일은 나누기 10 
        m_fishStartDistance = (m_fishPosition.z - landingPos.z) * REAL_VIEW_SCALE;
        m_fishDistance = m_fishStartDistance;

        m_reelPressSpeed = m_botEquipDamage / 100f;
        m_reelReleaseSpeed = m_fishProvocation / 100f;

        m_reelPressWinDistance = REAL_VIEW_SCALE;

        m_distanceMinRangeLimit = m_fishStartDistance - REAL_VIEW_SCALE;
        m_distanceMaxRangeLimit = m_fishStartDistance + (LANDING_Z_DISTANCE + 1f);

        if (AppSettings.Instance.IsDebug)
        {
            Debug.Log("m_fishStartDistance 물고기 시작 거리 = " + m_fishStartDistance);
            Debug.Log("m_reelPressSpeed 땡길때 = " + m_reelPressSpeed);
            Debug.Log("m_reelReleaseSpeed 도망 = " + m_reelReleaseSpeed);
            Debug.Log("m_reelPressWinDistance win limit 거리 = " + m_reelPressWinDistance);
            Debug.Log("m_distanceMinRangeLimit 물고기 시작거리비례 = " + m_distanceMinRangeLimit);
            Debug.Log("m_distanceMaxRangeLimit 물고기 시작거리비례 = " + m_distanceMaxRangeLimit);
            Debug.Log("m_botLimitTime bot 이기는 시간 = " + m_botLimitTime);
        }
    }

    /// <summary>
    /// One simulation step per frame. It moves the fish, applies reel damage, broadcasts state,
    /// then checks the win and restart conditions. Per-second rates are scaled by this frame's
    /// unscaled delta.
    /// </summary>
    void sendBotPlayDistanceDamageData()
    {
        if (m_isButtonReel)
        {
            m_fishDistance -= m_reelReleaseSpeed * Time.unscaledDeltaTime;
        }
        else
        {
            m_fishDistance += m_reelPressSpeed * Time.unscaledDeltaTime;
        }

        //> full press 안했을때만 체크 함
        if (!m_isFullPress)
        {
            if (m_fishDistance <= m_distanceMinRangeLimit)
            {
                m_isButtonReel = false;
                //> 상대 이기게 함
                m_distanceMaxRangeLimit = m_distanceMaxRangeLimit - 5f;

                if (m_distanceMaxRangeLimit < m_reelPressWinDistance + 5f)
                {
                    m_distanceMaxRangeLimit = m_reelPressWinDistance + 5f;
                }
            }
            else if (m_fishDistance >= m_distanceMaxRangeLimit)
            {
                m_isButtonReel = true;
                m_distanceMinRangeLimit = m_distanceMinRangeLimit - 5f;

                if (m_distanceMinRangeLimit < m_reelPressWinDistance - 5f)
                {
                    m_distanceMinRangeLimit = m_reelPressWinDistance - 5f;
                }
            }
        }

#region Equip Trace....

        if (m_isButtonReel)
        {
            m_reelTotalElapsedTime += Time.unscaledDeltaTime;
            m_reelAttackElapsedTime += Time.unscaledDeltaTime;
        }
        else
        {
            m_reelTotalElapsedTime = 0;
        }

        // The bonus check comes first, so the fifth continuous second deals 1.5× damage instead of
        // the normal hit. Example: 321 damage takes 5000 HP down to (long)(5000 − 481.5) = 4518.
        if (m_reelTotalElapsedTime >= 5f)   //> 5초 보너스++
        {
            m_reelTotalElapsedTime = 0;
            m_reelAttackElapsedTime = 0;
            float damageValue = (m_botEquipDamage * 1.5f);
            m_fishHp = (long)(m_fishHp - damageValue);
            SetPvpLocalFishStateChange();
        }
        else if (m_reelAttackElapsedTime >= 1f) //> 1초 단위..
        {
            m_reelAttackElapsedTime = 0;
            float damageValue = (m_botEquipDamage);
            m_fishHp = (long)(m_fishHp - damageValue);
            SetPvpLocalFishStateChange();
        }
#endregion

        //> 파이트앤Run..
        if (BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange != null)
        {
            BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange(m_BotFishStates.ToString());
        }

        if (BratetoNetworkPacketManager.Instance.OnEnemyFishDistanceChange != null)
        {
            BratetoNetworkPacketManager.Instance.OnEnemyFishDistanceChange(m_fishDistance);
        }

        if (BratetoNetworkPacketManager.Instance.OnEnemyFishHpChange != null)
        {
            BratetoNetworkPacketManager.Instance.OnEnemyFishHpChange((int)m_fishHp);
        }

        //> 이겨야되는 시간 5초 정도.
        // 제한 시간 끝나면 이겨야 됨.
        if (m_botLimitTime - 5 <= (long)m_gameElapsedTime)
        {
            m_isButtonReel = true;
            m_isFullPress = true;
            if (m_fishDistance <= 0)
            {
                // The Groggy state is assigned only inside this listener check, so without a
                // listener m_BotFishStates is left unchanged.
                if (BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange != null)
                {
                    m_BotFishStates = FishController.States.Groggy;
                    BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange(m_BotFishStates.ToString());
                }
                GameEndWin();
            }
            else if (m_fishHp <= 0)
            {
                if (BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange != null)
                {
                    m_BotFishStates = FishController.States.Groggy;
                    //>거리가 0이 되기 전에 몬저 hp가 0이 되면 Result State로 보냄 그러면.. 마지막에 반짝이는 이펙트가 없어짐 그방식을 제거 함.
                    BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange(m_BotFishStates.ToString());
                }
                GameEndWin();
            }
        }
        else if (m_failCount > 0 && m_reelButtoncheckSecTime >= 10.0f)
        {
            m_failCount -= 1;
            m_reelButtonElapsedTime = 0;
            m_reelButtoncheckSecTime = 0;

            m_isButtonReel = false;
            m_isFullPress = false;
            m_fishDistance = m_fishStartDistance;
            m_fishHp = m_fishMaxHp;
            m_BotFishStates = FishController.States.Run;
            m_distanceMinRangeLimit = m_fishStartDistance - REAL_VIEW_SCALE;
            m_distanceMaxRangeLimit = m_fishStartDistance + (LANDING_Z_DISTANCE + 1f);

            if (BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange != null)
            {
                BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange("pvp_ready");
            }
        }
        else if (m_fishHp <= 0)
        {
            if (BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange != null)
            {
                m_BotFishStates = FishController.States.Groggy;
                //> 내가 졌을때..
                BratetoNetworkPacketManager.Instance.OnEnemyFishConditionChange(m_BotFishStates.ToString());
            }
            GameEndWin();
        }
    }


    /// <summary>
    /// Asks the fish-state table for the next Run/Fight-style state, using the current state, the
    /// HP ratio (for example 2500/5000 = 0.5) and the play count. Called only when reel damage is
    /// applied.
    /// </summary>
    private void SetPvpLocalFishStateChange()
    {
        m_botPlayCount++;
        if (m_botPlayCount > 10)
        {
            m_botPlayCount = 0;
        }
        FishStateChangeRet resultObj = TableManager.Instance.GetFishState(m_fishStateGroupIdx, m_BotFishStates, ((float)m_fishHp / (float)m_fishMaxHp), m_botPlayCount);

        // Crossing into a lower HP band resets the play count, so the table's count-based
        // transitions start over for that band.
        if (m_oldCheckMaxHp > resultObj.m_maxCheckHp)
        {
            m_botPlayCount = 0;
            m_oldCheckMaxHp = resultObj.m_maxCheckHp;
        }

        m_BotFishStates = resultObj.m_nextState;
    }

    /// <summary>
    /// Uses the log index from PvpBotStartCallBack. If the start never succeeded, this sends -1.
    /// </summary>
    public void PacketPvpLocalFinish(string result)
    {
        long uidx = AppController.Instance.UIdx;
        string admitCode = AppController.Instance.AdmitCode;
        long logIdx = m_logIdx;
        Packet.PvpBotFinish(uidx, admitCode, logIdx, result, PvpBotFinishCallBack);
    }

    /// <summary>
    /// Only logs the outcome. A failed finish report does not change any match state.
    /// </summary>
    void PvpBotFinishCallBack(System.Collections.IDictionary json)
    {
        long resultCode = (long)json["code"];

        if (resultCode == 1000)
        {
            if (AppSettings.Instance.IsDebug)
                Debug.Log("packet callback success");
        }
        else
        {
            if (AppSettings.Instance.IsDebug)
                Debug.LogError("PvpBotFinish resultCode " + resultCode);
        }
    }

    /// <summary>
    /// Bot victory. uidx -1 marks the bot as the winner in the end payload, and the clock stops
    /// before the event so Update cannot also end the match as a draw.
    /// </summary>
    void GameEndWin()
    {
        m_isCheckPlayTime = false;

        long uidx = -1;

        long landingTime = (long)m_gameElapsedTime;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("result", Global.PvpStateType.win.ToString());
        param.Add("uidx", uidx);
        param.Add("landing_time", landingTime);
        string gameEndData = Json.Serialize(param);

        if (BratetoNetworkPacketManager.Instance.OnGameEnd != null)
        {
            BratetoNetworkPacketManager.Instance.OnGameEnd(gameEndData);
        }
        IsPvpLocalPlay = false;
        //> 대결어 승 - "l" => 운영에서 l로 받아서 승패 계산함..
        PacketPvpLocalFinish("l");
    }

    /// <summary>
    /// Public end for the player landing first. The payload differs from GameEndWin's only in
    /// carrying the player's UIdx instead of -1.
    /// </summary>
    public void GameEndLose()
    {
        m_isCheckPlayTime = false;
        long uidx = AppController.Instance.UIdx;
        long landingTime = (long)m_gameElapsedTime;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("result", Global.PvpStateType.win.ToString());
        param.Add("uidx", uidx);
        param.Add("landing_time", landingTime);
        string gameEndData = Json.Serialize(param);

        if (BratetoNetworkPacketManager.Instance.OnGameEnd != null)
        {
            BratetoNetworkPacketManager.Instance.OnGameEnd(gameEndData);
        }
        IsPvpLocalPlay = false;
        //> 대결어 패 - "w" => 운영에서 w로 받아서 승패 계산함..
        PacketPvpLocalFinish("w");
    }

    /// <summary>
    /// Reached only from Update at the time limit. Unlike the other two ends, it sends no uidx and
    /// leaves IsPvpLocalPlay unchanged.
    /// </summary>
    void GameEndDraw()
    {
        m_isCheckPlayTime = false;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("result", "draw");
        string gameEndData = Json.Serialize(param);

        if (BratetoNetworkPacketManager.Instance.OnGameEnd != null)
        {
            BratetoNetworkPacketManager.Instance.OnGameEnd(gameEndData);
        }

        PacketPvpLocalFinish("d");
    }

    //> 로컬플레이 끝나면 다시 리셋 시켜주는 함수
    public void ResetPvpLocalPlay()
    {
        m_isPvpLocalPlay = false;
        m_isCheckPlayTime = false;
        m_gameElapsedTime = 0;
        m_checkSecTime = 0;
        m_BotFishStates = FishController.States.Run;
        m_isButtonReel = false;
        m_isFullPress = false;
        m_botPlayCount = 0;
        m_logIdx = -1;
        m_reelButtonElapsedTime = 0;
        m_reelButtoncheckSecTime = 0;
    }
}
