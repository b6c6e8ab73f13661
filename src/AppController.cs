using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using NorbeRia;
using Brateto.Network;
using System.IO;
using System;

public class AppController : SingletonMonoBehaviour<AppController>
{
    /// <summary>
    /// deviceUniqueIdentifier를 이전 값을 유지하기 위해 저장하는 키
    /// </summary>
    private const string SAVE_DEVICE_UNIQUE_ID = "save_device_unique_id";

    /// <summary>
    /// 공개 스토어 페이지 등록 정보
    /// </summary>
    [SerializeField]
    private string m_storeUrl;
    public string StoreUrl
    {
        get
        {
            return m_storeUrl;
        }
        set
        {
            m_storeUrl = value;
        }
    }

    /// <summary>
    /// 현재 게임 모드
    /// </summary>
    [SerializeField]
    private GameMode m_gameMode = GameMode.Tour;

    /// <summary>
    /// 현재 게임 모드
    /// </summary>
    public GameMode GameMode
    {
        get
        {
            return m_gameMode;
        }
        set
        {
            m_gameMode = value;
        }
    }

    /// <summary>
    /// 자동 낚시인가
    /// </summary>
    [SerializeField]
    private bool m_isAutoPlay;
    public bool IsAutoPlay
    {
        get
        {
            return m_isAutoPlay;
        }
        set
        {
            m_isAutoPlay = value;
        }
    }

    /// <summary>
    /// 게임실행과 함께 패키지 팝업창 호출을 했는지를 체크
    /// </summary>
    [SerializeField]
    private bool m_isStartPackage;
    public bool IsStartPackage
    {
        get
        {
            return m_isStartPackage;
        }
        set
        {
            m_isStartPackage = value;
        }
    }

    /// <summary>
    /// 유저의 인덱스 번호
    /// </summary>
    [SerializeField]
    private long m_uidx;
    public long UIdx
    {
        get
        {
            return m_uidx;
        }
        set
        {
            m_uidx = value;
        }
    }

    /// <summary>
    /// 디바이스의 서버 인증 코드
    /// </summary>
    [SerializeField]
    private string m_admitCode = string.Empty;
    public string AdmitCode
    {
        get
        {
            return m_admitCode;
        }
        set
        {
            m_admitCode = value;
        }
    }

    /// <summary>
    /// 유저 닉네임
    /// </summary>
    [SerializeField]
    private string m_pfName = string.Empty;
    public string PFName
    {
        get
        {
            return m_pfName;
        }
        set
        {
            m_pfName = value;
        }
    }

    /// <summary>
    /// 유저 프로필 이미지
    /// </summary>
    [SerializeField]
    private string m_pfImg = string.Empty;
    public string PFImg
    {
        get
        {
            return m_pfImg;
        }
        set
        {
            m_pfImg = value;
        }
    }

    /// <summary>
    /// 레벨
    /// </summary>
    [SerializeField]
    private long m_level;
    public long Level
    {
        get
        {
            return m_level;
        }
        set
        {
            m_level = value;
        }
    }

    /// <summary>
    /// 경험치
    /// </summary>
    [SerializeField]
    private long m_exp;
    public long Exp
    {
        get
        {
            return m_exp;
        }
        set
        {
            m_exp = value;
        }
    }

    /// <summary>
    /// 최대 경험치
    /// </summary>
    [SerializeField]
    private long m_maxExp;
    public long MaxExp
    {
        get
        {
            return m_maxExp;
        }
        set
        {
            m_maxExp = value;
        }
    }

    /// <summary>
    /// 캐치 게이지
    /// </summary>
    [SerializeField]
    private long m_hook;
    public long Hook
    {
        get
        {
            return m_hook;
        }
        set
        {
            m_hook = value;
        }
    }

    /// <summary>
    /// 최대 캐치 게이지
    /// </summary>
    [SerializeField]
    private long m_maxHook;
    public long MaxHook
    {
        get
        {
            return m_maxHook;
        }
        set
        {
            m_maxHook = value;
        }
    }

    /// <summary>
    /// 코인
    /// </summary>
    [SerializeField]
    private long m_gold;
    public long Gold
    {
        get
        {
            return m_gold;
        }
        set
        {
            m_gold = value;
        }
    }

    /// <summary>
    /// 루비
    /// </summary>
    [SerializeField]
    private long m_cash;
    public long Cash
    {
        get
        {
            return m_cash;
        }
        set
        {
            m_cash = value;
        }
    }

    /// <summary>
    /// 가방 크기
    /// </summary>
    [SerializeField]
    private long m_bagSize;
    public long BagSize
    {
        get
        {
            return m_bagSize;
        }
        set
        {
            m_bagSize = value;
        }
    }

    /// <summary>
    /// VIP 레벨
    /// </summary>
    [SerializeField]
    private long m_vipLevel;
    public long VipLevel
    {
        get
        {
            return m_vipLevel;
        }
        set
        {
            m_vipLevel = value;
        }
    }

    /// <summary>
    /// VIP 경험치
    /// </summary>
    [SerializeField]
    private long m_vipExp;
    public long VipExp
    {
        get
        {
            return m_vipExp;
        }
        set
        {
            m_vipExp = value;
        }
    }

    /// <summary>
    /// VIP 최대 경험치
    /// </summary>
    [SerializeField]
    private long m_vipMaxExp;
    public long VipMaxExp
    {
        get
        {
            return m_vipMaxExp;
        }
        set
        {
            m_vipMaxExp = value;
        }
    }

    /// <summary>
    /// 오토 낚시 횟수
    /// </summary>
    [SerializeField]
    private long m_autoCount;
    public long AutoCount
    {
        get
        {
            return m_autoCount;
        }
        set
        {
            m_autoCount = value;
        }
    }

    /// <summary>
    /// 최대 오토 낚시 횟수
    /// </summary>
    [SerializeField]
    private long m_MaxAutoCount;
    public long MaxAutoCount
    {
        get
        {
            return m_MaxAutoCount;
        }
        set
        {
            m_MaxAutoCount = value;
        }
    }

    /// <summary>
    /// 클리어 티켓 횟수
    /// </summary>
    [SerializeField]
    private long m_clearTicketCount;
    public long ClearTicketCount
    {
        get
        {
            return m_clearTicketCount;
        }
        set
        {
            m_clearTicketCount = value;
        }
    }

    /// <summary>
    /// 재도전 티켓 횟수
    /// </summary>
    [SerializeField]
    private long m_retryCount;
    public long RetryCount
    {
        get
        {
            return m_retryCount;
        }
        set
        {
            m_retryCount = value;
        }
    }

    /// <summary>
    /// 수족관 자유 공간
    /// </summary>
    [SerializeField]
    private long m_aquariumSpace;
    public long AquariumSpace
    {
        get
        {
            return m_aquariumSpace;
        }
        set
        {
            m_aquariumSpace = value;
        }
    }

    /// <summary>
    /// 선물함 개수
    /// </summary>
    [SerializeField]
    private long m_giftCount;
    public long GiftCount
    {
        get
        {
            return m_giftCount;
        }
        set
        {
            m_giftCount = value;
        }
    }

    /// <summary>
    /// 메일 개수
    /// </summary>
    [SerializeField]
    private long m_messageCount;
    public long MessageCount
    {
        get
        {
            return m_messageCount;
        }
        set
        {
            m_messageCount = value;
        }
    }

    /// <summary>
    /// 피쉬북
    /// </summary>
    [SerializeField]
    private List<long> m_fishBookList = new List<long>();
    public List<long> FishBookList
    {
        get
        {
            return m_fishBookList;
        }
        set
        {
            m_fishBookList = value;
        }
    }

    /// <summary>
    /// 패키지 목록
    /// </summary>
    [SerializeField]
    private List<long> m_packageList = new List<long>();
    public List<long> PackageList
    {
        get
        {
            return m_packageList;
        }
        set
        {
            m_packageList = value;
        }
    }

    /// <summary>
    /// 물고기 보유 최대치
    /// </summary>
    [SerializeField]
    private long m_maxFish;
    public long MaxFish
    {
        get
        {
            return m_maxFish;
        }
        set
        {
            m_maxFish = value;
        }
    }

    /// <summary>
    /// 현재 재료 아이템 개수
    /// </summary>
    [SerializeField]
    private long m_userItemCount;
    public long UserItemCount
    {
        get
        {
            return m_userItemCount;
        }
        set
        {
            m_userItemCount = value;
        }
    }

    /// <summary>
    /// 아이템부스트 개수 계산
    /// </summary>
    [SerializeField]
    private long m_userItemBoosterCount = 2;
    public long UserItemBoosterCount
    {
        get
        {
            return m_userItemBoosterCount;
        }
        set
        {
            m_userItemBoosterCount = value;
        }
    }

    /// <summary>
    /// 아이템부스트 최대 슬롯
    /// </summary>
    [SerializeField]
    private long m_itemBoosterMax = 5;
    public long ItemBoosterMax
    {
        get
        {
            return m_itemBoosterMax;
        }
        set
        {
            m_itemBoosterMax = value;
        }
    }

    /// <summary>
    /// 장착 재료 목록
    /// </summary>
    [SerializeField]
    private List<EquipItem> m_equipItems = new List<EquipItem>();

    /// <summary>
    /// 장착 부스터 목록
    /// </summary>
    [SerializeField]
    private List<EquipItem> m_equipItemBoosters = new List<EquipItem>();

    /// <summary>
    /// 장착 도구 목록
    /// </summary>
    [SerializeField]
    private List<EquipTool> m_equipTools = new List<EquipTool>();

    /// <summary>
    /// 현재 맵 인덱스
    /// </summary>
    [SerializeField]
    private long m_playMapIdx = 1;
    public long PlayMapIdx
    {
        get
        {
            return m_playMapIdx;
        }
        set
        {
            m_playMapIdx = value;
        }
    }

    /// <summary>
    /// 현재 맵 배수
    /// </summary>
    [SerializeField]
    private long m_mapMul = 1;
    public long MapMul
    {
        get
        {
            return m_mapMul;
        }
        set
        {
            m_mapMul = value;
        }
    }

    /// <summary>
    /// 조류
    /// </summary>
    [SerializeField]
    private long m_mapTide = 0;
    public long MapTide
    {
        get
        {
            return m_mapTide;
        }
        set
        {
            m_mapTide = value;
        }
    }

    /// <summary>
    /// 현재 대회 그룹 인덱스 선택
    /// </summary>
    [SerializeField]
    private long m_contestGroupIdx;
    public long ContestGroupIdx
    {
        get
        {
            return m_contestGroupIdx;
        }
        set
        {
            m_contestGroupIdx = value;
        }
    }

    /// <summary>
    /// 일반티켓 개수
    /// </summary>
    [SerializeField]
    private long m_contestTicketNormal;
    public long ContestTicketNormal
    {
        get
        {
            return m_contestTicketNormal;
        }
        set
        {
            m_contestTicketNormal = value;
        }
    }

    /// <summary>
    /// 프리미엄티켓 개수
    /// </summary>
    [SerializeField]
    private long m_contestTicketPremium;
    public long ContestTicketPremium
    {
        get
        {
            return m_contestTicketPremium;
        }
        set
        {
            m_contestTicketPremium = value;
        }
    }

    /// <summary>
    /// 현재 디바이스 인덱스
    /// </summary>
    [SerializeField]
    private string m_deviceId = string.Empty;
    public string DeviceId
    {
        get
        {
            return m_deviceId;
        }
    }

    /// <summary>
    /// 승리 횟수
    /// </summary>
    [SerializeField]
    private long m_victoryCount;
    public long VictoryCount
    {
        get
        {
            return m_victoryCount;
        }
        set
        {
            m_victoryCount = value;
        }
    }

    /// <summary>
    /// 튜토리얼 단계
    /// </summary>
    [SerializeField]
    private long m_tutorialStep = 2;
    public long TutorialStep
    {
        get
        {
            return m_tutorialStep;
        }
        set
        {
            m_tutorialStep = value;
        }
    }

    /// <summary>
    /// 장착아이템의 타입별 인덱스에 해당하는 장착 아이템 셋팅
    /// </summary>
    /// <param name="index">문자열로 인덱스 포인팅 변환</param>
    /// <returns></returns>
    public EquipItem GetEquipItem(int index)
    {
        // Any index outside 0..Count-1 returns null instead of throwing.
        if (index < 0 || index > m_equipItems.Count - 1)
        {
            return null;
        }

        return m_equipItems[index];
    }
    public EquipItem GetEquipItem(string itemType)
    {
        // The first slot with a matching type wins. The lists hold one slot per type, except
        // boosters.
        for (int i = 0; i < m_equipItems.Count; i++)
        {
            if (m_equipItems[i].ItemType == itemType)
            {
                return m_equipItems[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 장착도구의 타입별 인덱스에 해당하는 장착 도구 셋팅
    /// </summary>
    /// <param name="index">문자열로 인덱스 포인팅 변환</param>
    /// <returns></returns>
    public EquipTool GetEquipTool(int index)
    {
        if (index < 0 || index > m_equipTools.Count - 1)
        {
            return null;
        }

        return m_equipTools[index];
    }
    public EquipTool GetEquipTool(string itemType)
    {
        for (int i = 0; i < m_equipTools.Count; i++)
        {
            if (m_equipTools[i].ItemType == itemType)
            {
                return m_equipTools[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 장착부스터의 타입별 인덱스에 해당하는 장착 도구 셋팅
    /// </summary>
    /// <param name="index">문자열로 인덱스 포인팅 변환</param>
    /// <returns></returns>
    public EquipItem GetEquipBooster(int index)
    {
        // This returns null for any index outside 0..Count-1, including negatives, the same as the
        // bounds check in GetEquipItem.
        for (int i = 0; i < m_equipItemBoosters.Count; i++)
        {
            if (index == i)
            {
                return m_equipItemBoosters[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 데미지 증가 퍼센트
    /// </summary>
    [SerializeField]
    private float m_rodAddDamagePercent;
    public float RodAddDamagePercent
    {
        get
        {
            return m_rodAddDamagePercent;
        }
    }
    [SerializeField]
    private float m_reelAddDamagePercent;
    public float ReelAddDamagePercent
    {
        get
        {
            return m_reelAddDamagePercent;
        }
    }
    [SerializeField]
    private float m_powerSkillAddDamagePercent;
    public float PowerSkillAddDamagePercent
    {
        get
        {
            return m_powerSkillAddDamagePercent;
        }
    }
    [SerializeField]
    private float m_feverSkillAddDamagePercent;
    public float FeverSkillAddDamagePercent
    {
        get
        {
            return m_feverSkillAddDamagePercent;
        }
    }

    /// <summary>
    /// 서버 시간 문자열
    /// </summary>
    [SerializeField]
    private string m_serverTime = string.Empty;
    public string ServerTime
    {
        get
        {
            return m_serverTime;
        }
        set
        {
            m_serverTime = value;
        }
    }

    /// <summary>
    /// 공유하기 카운트
    /// </summary>
    [SerializeField]
    private long m_shareCount = -1;
    public long ShareCount
    {
        get
        {
            return m_shareCount;
        }
        set
        {
            m_shareCount = value;
        }
    }

    /// <summary>
    /// 공유하기 카운트 최대값
    /// </summary>
    [SerializeField]
    private long m_shareCountMax = -1;
    public long ShareCountMax
    {
        get
        {
            return m_shareCountMax;
        }
        set
        {
            m_shareCountMax = value;
        }
    }

    /// <summary>
    /// 공유하기 보상 목록
    /// </summary>
    [SerializeField]
    private List<IDictionary> m_shareRewards = new List<IDictionary>();
    public List<IDictionary> ShareRewards
    {
        get
        {
            return m_shareRewards;
        }
        set
        {
            m_shareRewards = value;
        }
    }

    /// <summary>
    /// 출석 이벤트 갱신 여부
    /// </summary>
    [SerializeField]
    private long m_attendanceFlag = 1;
    public long AttendanceFlag
    {
        get
        {
            return m_attendanceFlag;
        }
        set
        {
            m_attendanceFlag = value;
        }
    }

    /// <summary>
    /// 대결 인덱스
    /// </summary>
    [SerializeField]
    private long m_pvpIdx = 1;
    public long PvpIdx
    {
        get
        {
            return m_pvpIdx;
        }
        set
        {
            m_pvpIdx = value;
        }
    }

    /// <summary>
    /// 대결 게임 플레이 중인가
    /// </summary>
    [SerializeField]
    private bool m_isPvpGamePlay;
    public bool IsPvpGamePlay
    {
        get
        {
            return m_isPvpGamePlay;
        }
        set
        {
            m_isPvpGamePlay = value;
        }
    }

    /// <summary>
    /// 랭킹변화표시 표현채널 선택 수
    /// </summary>
    [SerializeField]
    private long m_pvpShowChannel = -1;
    public long PvpShowChannel
    {
        get
        {
            return m_pvpShowChannel;
        }
        set
        {
            m_pvpShowChannel = value;
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    void Awake()
    {
        // 재료
        if (m_equipItems.Count == 0)
        {
            m_equipItems.Add(new EquipItem(Global.ItemType.fish_line.ToString(), false));
            m_equipItems.Add(new EquipItem(Global.ItemType.fish_bait.ToString(), false));
            m_equipItems.Add(new EquipItem(Global.ItemType.ground_bait.ToString(), false));
        }

        // 도구
        if (m_equipTools.Count == 0)
        {
            m_equipTools.Add(new EquipTool(Global.ItemType.rod.ToString(), false));
            m_equipTools.Add(new EquipTool(Global.ItemType.reel.ToString(), false));
        }

        // 부스터
        if (m_equipItemBoosters.Count == 0)
        {
            for (int i = 0; i < ItemBoosterMax; i++)
            {
                m_equipItemBoosters.Add(new EquipItem(Global.ItemType.boost.ToString(), false));
            }
        }

        // 디바이스 아이디 고정 처리
        string savedUniqueId = PlayerPrefs.GetString(SAVE_DEVICE_UNIQUE_ID, string.Empty);
        if (savedUniqueId != string.Empty)
        {
            m_deviceId = savedUniqueId;
        }
        else
        {
            m_deviceId = SystemInfo.deviceUniqueIdentifier;
        }

        // The id is written back on every launch, so after the first run the saved value always
        // exists.
        PlayerPrefs.SetString(SAVE_DEVICE_UNIQUE_ID, m_deviceId);
        PlayerPrefs.Save();
        // In debug builds the log shows whether the saved id still equals the current system id.
        if (AppSettings.Instance.IsDebug == true)
        {
            Debug.LogFormat("saved_unique_identifier: {0}", m_deviceId);
            Debug.LogFormat("get_unique_identifier: {0}", SystemInfo.deviceUniqueIdentifier);
            if (m_deviceId == SystemInfo.deviceUniqueIdentifier)
            {
                Debug.Log("check_unique_identifier: equal");
            }
            else
            {
                Debug.Log("check_unique_identifier: not equal");
            }
        }
    }

    /// <summary>
    /// 시작
    /// </summary>
    public void Start()
    {
        // The handlers are attached in Start and detached in OnDestroy. They must stay paired,
        // because the events are static and would otherwise still point at a destroyed instance.
        GameServer.onRequestStartCallBack += RequestStartCallBack;
        GameServer.onRequestEndCallBack += RequestEndCallBack;
        GameServer.onRequestWWWFailCallBack += RequestWWWFailCallBack;
    }

    /// <summary>
    /// 파괴
    /// </summary>
    public void OnDestroy()
    {
        GameServer.onRequestStartCallBack -= RequestStartCallBack;
        GameServer.onRequestEndCallBack -= RequestEndCallBack;
        GameServer.onRequestWWWFailCallBack -= RequestWWWFailCallBack;
    }

    /// <summary>
    /// 서버 요청 시작 콜백
    /// </summary>
    public void RequestStartCallBack(bool showIndicator)
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowRequestIndicator(showIndicator);
    }

    /// <summary>
    /// 서버 요청 끝 콜백
    /// </summary>
    public void RequestEndCallBack()
    {
        SingletonMonoBehaviour<ViewControllerManager>.Instance.StopRequestIndicator();
    }

    /// <summary>
    /// 서버 요청 WWW 실패
    /// </summary>
    /// <param name="error"></param>
    public void RequestWWWFailCallBack(string error)
    {
        UIMessageBoxController.DelegateOk okevent = () =>
        {
            // Ok retries the failed request and cancel quits, so the player cannot continue
            // without the server.
            SingletonMonoBehaviour<GameServer>.Instance.RetryRequest();
        };

        UIMessageBoxController.DelegateCancel cancelevent = () =>
        {
            Application.Quit();
        };

        string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
        string message = string.Empty;
        // 사용자에게 에러 메세지를 보여줄때 굳이 서버와의 연결을 명시적으로 보여줄필요가 없다. 개발자들이 보라고 남겨둔 편의기능이므로 디버그 모드에서만
        // 보여주도록한다.
        if (AppSettings.Instance.IsDebug == true)
        {
            message = error + "\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("common_recontect_01");
        }
        else
        {
            message = SingletonMonoBehaviour<TableManager>.Instance.GetString("common_recontect_01");
        }

        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, message, okevent, cancelevent, Global.MessageBoxType.message_error);
    }

    /// <summary>
    /// 에러핸들러
    /// </summary>
    /// <param name="json">A = code, B = description, C = message</param>
    public void CriticalErrorHandler(IDictionary json)
    {
        // 00. 공통
        long code = (long)json["code"];
        string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
        string key = string.Format("server_error_{0}", code);
        string msg = SingletonMonoBehaviour<TableManager>.Instance.GetString(key);

        // An error code that has no string in the table falls back to the generic server error
        // text.
        if (string.IsNullOrEmpty(msg) == true)
        {
            msg = SingletonMonoBehaviour<TableManager>.Instance.GetString("server_error_default");
        }

        // 01. 쿠폰/프로모션 사용가능 기간 체크
        if (code == 1010)
        {
            string start = (string)json["start"];
            string end = (string)json["end"];

            string strStart = Util.GetDateTimeCheck(start).ToString("yyyy-MM-dd HH:mm:ss tt");
            string strEnd = Util.GetDateTimeCheck(end).ToString("yyyy-MM-dd HH:mm:ss tt");

            string date = strStart + "\n~\n"
                        + strEnd;

            msg += "\n\n" + date;

            UIMessageBoxController.DelegateOk okevent = () =>
            {
                // The flag is set before quitting so that no further dialog content is created
                // while the app shuts down.
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
                Application.Quit();
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, msg, okevent, null, Global.MessageBoxType.message_default);
        }
        else
        {
            // 치명적인 서버 에러
            UIMessageBoxController.DelegateOk okevent = () =>
            {
                // 어플을 재시작 하도록 한다. 데이터가 유실 되었거나 기타등등의 경우가 있으므로 재시작을 요청한다.
                SingletonMonoBehaviour<AppController>.Instance.ApplicationRestart();
            };

            // Cancel quits without restarting. Ok restarts through ApplicationRestart.
            UIMessageBoxController.DelegateCancel cancelevent = () =>
            {
                // 어플을 재시작 하지 않고 종료 할 경우엔 Dialog 객체가 더이상 생성되지 않도록 막아준다.
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
                Application.Quit();
            };

            // In debug builds the table message is kept and the code and restart prompt are added.
            // Release builds replace the message with the restart prompt followed by the code.
            if (AppSettings.Instance.IsDebug == true)
            {
                msg += "\n\n" + ("code : " + code.ToString());
                msg += "\n\n" + SingletonMonoBehaviour<TableManager>.Instance.GetString("system_text_0002");
            }
            else
            {
                msg = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_text_0002");
                msg += "\n\n" + ("code : " + code.ToString());
            }

            // 치명적 에러는 어플을 재시작 하도록 한다.
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, msg, okevent, cancelevent, Global.MessageBoxType.message_error);
        }
    }

    /// <summary>
    /// 비 치명적 에러 핸들러
    /// </summary>
    public void DefaultErrorHandler(IDictionary json)
    {
        // 00. 공통
        // 비치명적 에러 : 해당 에러가 발생해도 어플을 종료하지 않는다.
        long code = (long)json["code"];
        string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("ingame_ui_ready_05");
        string key = string.Format("server_error_{0}", code);
        string msg = SingletonMonoBehaviour<TableManager>.Instance.GetString(key);
        if (string.IsNullOrEmpty(msg) == true)
        {
            msg = SingletonMonoBehaviour<TableManager>.Instance.GetString("server_error_sumdefault");
        }

        // 01. 쿠폰/프로모션 사용가능 기간 체크
        if (code == 1010)
        {
            string start = (string)json["start"];
            string end = (string)json["end"];

            string strStart = Util.GetDateTimeCheck(start).ToString("yyyy-MM-dd HH:mm:ss tt");
            string strEnd = Util.GetDateTimeCheck(end).ToString("yyyy-MM-dd HH:mm:ss tt");

            string date = strStart + "\n~\n"
                        + strEnd;

            msg += "\n\n" + date;

            UIMessageBoxController.DelegateOk okevent = () =>
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
                Application.Quit();
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, msg, okevent, null, Global.MessageBoxType.message_default);
        }
        else
        {
            // 에러코드 2000 미만은 공통 메시지와 코드를 보여준다.
            if (code < 2000)
            {
                msg = SingletonMonoBehaviour<TableManager>.Instance.GetString("server_error_1999");
                msg += "\n\n" + code.ToString();
            }
            else
            {
                if (AppSettings.Instance.IsDebug == true)
                {
                    msg += "\n\n" + ("code : " + code.ToString());
                }
            }

            // Ok only sets the content flag. This handler never quits or restarts the app.
            UIMessageBoxController.DelegateOk okevent = () =>
            {
                SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontCreateContents = true;
            };

            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, msg, okevent, null, Global.MessageBoxType.message_default);
        }
    }

    /// <summary>
    /// 씬 전환
    /// </summary>
    /// <param name="levelName">씬 이름</param>
    public void LoadLevel(string levelName)
    {
        StartCoroutine(coLoadLevel(levelName));
    }

    private IEnumerator coLoadLevel(string levelName)
    {
        // 사운드 매니저 이펙트 중지
        SingletonMonoBehaviour<SoundManager>.Instance.StopAllEffect();

        // 로딩 인디게이터 표시
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowLoadingIndicator();

        // http://docs.unity3d.com/kr/current/ScriptReference/Resources.UnloadUnusedAssets.html
        Resources.UnloadUnusedAssets();
        GC.Collect();

        //
        // 씬 전환 전 Matchmaker 관련 에러를 막기 위해 네트워크 매니저를 먼저 정리한다.
        // http://forum.unity3d.com/threads/matchmaker-initialization-failed-if-in-use.408020/
        //
        if (NetworkManager.singleton != null)
        {
            // Wait at most 5 seconds of game time for the matchmaker to report it is destroyed, so
            // a teardown that never finishes cannot block the scene change forever.
            float timeOut = 5f;
            float breakTime = Time.time + timeOut;

            BratetoNetworkManager net = (BratetoNetworkManager)BratetoNetworkManager.singleton;
            if (net != null)
            {
                // The network manager is torn down before the scene loads. The loop below yields
                // one frame per check until the destroyed flag is set or the deadline passes.
                net.ForceDestroy();
                while (net.IsCheckDestoryMatchMaker == false)
                {
                    yield return null;

                    if (Time.time >= breakTime)
                    {
                        break;
                    }
                }
            }
        }

        // The scene is loaded only after the network wait, so the old matchmaker is gone (or timed
        // out) before the new scene starts.
        AsyncOperation loader = SceneManager.LoadSceneAsync(levelName);
        yield return loader;

        // 한프레임 이상 쉬어줌
        yield return new WaitForSeconds(0.1f);

        // 씬 전환 시 풀에 저장된 GameObject를 모두 해제한다.
        SingletonMonoBehaviour<PoolManager>.Instance.UnloadAllGameObjects();

        // This sweep runs a second time, after the load, to free assets that only the previous
        // scene referenced.
        Resources.UnloadUnusedAssets();
        GC.Collect();

        // 로딩 인디게이터 종료
        SingletonMonoBehaviour<ViewControllerManager>.Instance.StopLoadingIndicator();

        yield return null;
    }

    /// <summary>
    /// 로비 갱신
    /// </summary>
    /// <param name="json">A = game, B = aquariums</param>
    public void RecvLobby(IDictionary dic)
    {
        // 00. 공통 사용자 정보
        IDictionary game = (IDictionary)dic["game"];
        Level = (long)game["level"];
        Exp = (long)game["exp"];
        MaxExp = (long)game["max_exp"];
        Hook = (long)game["hook"];
        MaxHook = (long)game["max_hook"];
        Gold = (long)game["gold"];
        Cash = (long)game["cash"];
        BagSize = (long)game["bag_size"];
        VipLevel = (long)game["vip_level"];
        VipExp = (long)game["vip_exp"];
        VipMaxExp = (long)game["vip_max_exp"];
        AutoCount = (long)game["auto_count"];
        RetryCount = (long)game["retry_count"];

        // vip 레벨에 해당되는 오토 낚시 최대 횟수 체크
        TBVip vipTable = SingletonMonoBehaviour<TableManager>.Instance.GetVip(VipLevel);
        // With no VIP table row for the level, the previous maximum auto count is kept.
        if (vipTable != null)
        {
            MaxAutoCount = vipTable.AutoCount;
        }

        // 물 차오르기 시간 갱신
        SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateHookTime = (long)dic["hook_charge_time"];
        long updateHookTime = SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateHookTime;
        // The hook timer is the charge interval minus the time already elapsed, as reported by the
        // server. Example: a charge time of 300 and a diff_time of 120 leave 180 on the timer.
        SingletonMonoBehaviour<ScheduleManager>.Instance.HookTimer = updateHookTime - (long)game["diff_time"];

        // 로비에서 초기화 해주는게 필요. 서버와 유저의 시간이 다르므로 물차오르기 게근 갱신시간 계산에 필요
        ServerTime = (string)dic["server_time"];
        // The comparison value is reset to 0 and the flag is raised, so the schedule manager
        // starts a new server-time comparison from this lobby reply.
        SingletonMonoBehaviour<ScheduleManager>.Instance.FlowCompareServerTime = 0; // 새로운 객체 생성 분기
        SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckFlowCompareServerTime = true;

        // 00. 공통 수족관 정보  총합한 공간 점수에서 현재 차지하고 있는 만큼 뺀 값
        AquariumSpace = (long)dic["aquarium_space"];
        GiftCount = (long)dic["gift_count"];
        MessageCount = (long)dic["message_count"];
        MaxFish = (long)dic["max_fish"];
        UserItemCount = (long)dic["user_item_count"];

        // 00. 초기화
        InitEquip();

        // 00. 장착 장비 정보 갱신
        IList equippedList = (IList)dic["equipped"];
        for (int i = 0; i < equippedList.Count; i++)
        {
            IDictionary equippedDic = (IDictionary)equippedList[i];
            long idx = (long)equippedDic["idx"];
            long itemIdx = (long)equippedDic["item_idx"];
            long itemCount = (long)equippedDic["item_count"];
            string itemType = (string)equippedDic["item_type"];

            SetEquipItem(idx, itemIdx, itemCount, itemType);
        }

        // 01. 피쉬북
        SetFishBookNew(dic);

        // 패키지 목록
        SetPackage(dic);

        // 02. 아이템부스트 슬롯 갯수 계산
        SetUserItemBoosterCount();

        // 03. 보유 부스터 및 장착 부스터 정보 갱신
        SetEquipItemBooster(dic);
    }

    /// <summary>
    /// 낚시터 - 캐스팅
    /// </summary>
    /// <param name="json">A = equipped, B = fish</param>
    public void RecvFishingThrow(IDictionary dic)
    {
        // 장착중인 도구
        IDictionary equipped = (IDictionary)dic["equipped"];
        AutoCount = (long)equipped["auto_count"];
        RetryCount = (long)equipped["retry_count"];
        long rodDurability = (long)equipped["rod"];
        long reelDurability = (long)equipped["reel"];
        long fish_line = (long)equipped["fish_line"];
        long fish_bait = (long)equipped["fish_bait"];
        long ground_bait = (long)equipped["ground_bait"];

        // 재화 갱신 처리
        RecvCommonCurrency(equipped);

        // 승리시 보상으로 받은 소탕권
        if (equipped.Contains("clear") == true)
        {
            ClearTicketCount = (long)equipped["clear"];
        }

        // 오토 낚시 처리 로비에서 초기화 해주는게 필요. 서버와 유저의 시간이 다르므로 오토 낚시를 게근 갱신시간 계산에 필요
        long updateAutoTime = SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateAutoTime;
        // The auto timer is the auto refresh interval minus the server's used_time, using the
        // interval already held by the schedule manager.
        SingletonMonoBehaviour<ScheduleManager>.Instance.AutoTimer = updateAutoTime - (long)equipped["used_time"];

        // 내구도 및 수량 체크
        EquipTool durabilityRod = GetEquipTool(Global.ItemType.rod.ToString());
        EquipTool durabilityReel = GetEquipTool(Global.ItemType.reel.ToString());
        EquipItem itemFishLine = GetEquipItem(Global.ItemType.fish_line.ToString());
        EquipItem itemFishBait = GetEquipItem(Global.ItemType.fish_bait.ToString());
        EquipItem itemGroundBait = GetEquipItem(Global.ItemType.ground_bait.ToString());
        // Every lookup is null-checked, so a type missing from the equipment lists is skipped
        // instead of throwing.
        if (durabilityRod != null)
        {
            durabilityRod.Durability = rodDurability;
        }

        if (durabilityReel != null)
        {
            durabilityReel.Durability = reelDurability;
        }

        if (itemFishLine != null)
        {
            itemFishLine.ItemCount = fish_line;
        }

        if (itemFishBait != null)
        {
            itemFishBait.ItemCount = fish_bait;
        }

        if (itemGroundBait != null)
        {
            itemGroundBait.ItemCount = ground_bait;
        }

        //
        // 각종 스킬 데미지 및 장비 데미지 추가 퍼센트 증가 반영
        //
        IDictionary equipEffect = (IDictionary)dic["fish"];
        // Power and fever multipliers go back to 1 on every cast when no "fish" data is present.
        // The rod and reel percentages are not reset here and keep their last values.
        m_powerSkillAddDamagePercent = 1f;
        m_feverSkillAddDamagePercent = 1f;
        if (equipEffect != null)
        {
            long powerSkill = (long)equipEffect["power_skill"];
            long feverSkill = (long)equipEffect["fever_skill"];
            long rodDamage = (long)equipEffect["rod_damage"];
            long reelDamage = (long)equipEffect["reel_damage"];
            // Server values are whole percents. Example: a power_skill of 150 becomes 1.5 and a
            // rod_damage of 20 becomes 0.2.
            m_powerSkillAddDamagePercent = powerSkill / 100.0f;
            m_feverSkillAddDamagePercent = feverSkill / 100.0f;
            m_rodAddDamagePercent = rodDamage / 100.0f;
            m_reelAddDamagePercent = reelDamage / 100.0f;
        }

        // 04. 보유 부스터 및 장착 부스터 정보 갱신
        // 서버에서 부스터가 취소된 경우에 대비하여 캐스팅 처리 시에도 부스터 정보를 갱신한다.
        SetEquipItemBooster(dic);
    }

    /// <summary>
    /// 낚시터 - 낚시
    /// </summary>
    /// <param name="json">A = gift_count, B = message_count, C = fish</param>
    public void RecvFishingGo(IDictionary dic)
    {
        // 메일 함, 선물 함 숫자
        if (dic.Contains("gift_count") == true)
        {
            GiftCount = (long)dic["gift_count"];
        }

        if (dic.Contains("message_count") == true)
        {
            MessageCount = (long)dic["message_count"];
        }

        // 물고기 새로 발견
        SetFishBookNew(dic);
    }

    /// <summary>
    /// 낚시터 - 대충 낚시
    /// </summary>
    /// <param name="json">A = cash, B = effect, C = fish</param>
    public void RecvFishingGround(IDictionary dic)
    {
        // 보유 횟수
        if (dic.Contains("auto_count") == true)
        {
            AutoCount = (long)dic["auto_count"];
        }
        if (dic.Contains("retry_count") == true)
        {
            RetryCount = (long)dic["retry_count"];
        }

        // 오토 낚시 처리 로비에서 초기화 해주는게 필요. 서버와 유저의 시간이 다르므로 오토 낚시를 게근 갱신시간 계산에 필요
        if (dic.Contains("used_time") == true)
        {
            long updateAutoTime = SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateAutoTime;
            SingletonMonoBehaviour<ScheduleManager>.Instance.AutoTimer = updateAutoTime - (long)dic["used_time"];
        }
    }

    /// <summary>
    /// 낚시터 - 처리하기
    /// </summary>
    /// <param name="json">A = level, B = exp, C = max_exp, D = hook, E = gold, F = vip_level, G = vip_exp, H = vip_max_exp, I = retry_count</param>
    public void RecvFishingSell(IDictionary dic)
    {
        Level = (long)dic["level"];
        Exp = (long)dic["exp"];
        MaxExp = (long)dic["max_exp"];
        Hook = (long)dic["hook"];
        Gold = (long)dic["gold"];
        Cash = (long)dic["cash"];
        VipLevel = (long)dic["vip_level"];
        VipExp = (long)dic["vip_exp"];
        VipMaxExp = (long)dic["vip_max_exp"];
        AutoCount = (long)dic["auto_count"];
        RetryCount = (long)dic["retry_count"];
    }

    /// <summary>
    /// 낚시터 - 어항 처리
    /// </summary>
    /// <param name="dic"></param>
    public void RecvFishingWaterTank(IDictionary dic)
    {
        Level = (long)dic["level"];
        Exp = (long)dic["exp"];
        MaxExp = (long)dic["max_exp"];
        Hook = (long)dic["hook"];
        Gold = (long)dic["gold"];
        Cash = (long)dic["cash"];
        VipLevel = (long)dic["vip_level"];
        VipExp = (long)dic["vip_exp"];
        VipMaxExp = (long)dic["vip_max_exp"];
        AquariumSpace = (long)dic["aquarium_space"];
        AutoCount = (long)dic["auto_count"];
        RetryCount = (long)dic["retry_count"];
    }

    /// <summary>
    /// 선물함 - 전체 받기
    /// </summary>
    /// <param name="json">A = cash, B = gold, C = hook</param>
    public void RecvGiftReceiveAll(IDictionary dic)
    {
        Cash = (long)dic["cash"];
        Gold = (long)dic["gold"];
        Hook = (long)dic["hook"];
    }

    /// <summary>
    /// 상점 구매
    /// </summary>
    /// <param name="json">A = cash, B = gold, C = hook</param>
    public void RecvShopBuy(IDictionary dic)
    {
        Cash = (long)dic["cash"];
        Gold = (long)dic["gold"];
        Hook = (long)dic["hook"];
        UserItemCount = (long)dic["user_item_count"];

        // 00. 초기화
        InitEquip();

        // 00. 장착 장비 정보 갱신
        IList equippedList = (IList)dic["equipped"];
        for (int i = 0; i < equippedList.Count; i++)
        {
            IDictionary equippedDic = (IDictionary)equippedList[i];
            long idx = (long)equippedDic["idx"];
            long itemIdx = (long)equippedDic["item_idx"];
            long itemCount = (long)equippedDic["item_count"];
            string itemType = (string)equippedDic["item_type"];

            SetEquipItem(idx, itemIdx, itemCount, itemType);
        }

        SetEquipItemBooster(dic);
    }

    /// <summary>
    /// 낚싯대 수리
    /// </summary>
    /// <param name="json">A= cash, B= gold, user_item_idx, item_idx, item_count, item_type</param>
    public void RecvToolRepair(IDictionary dic)
    {
        Cash = (long)dic["cash"];
        Gold = (long)dic["gold"];
        long idx = (long)dic["user_item_idx"];
        long itemIdx = (long)dic["item_idx"];
        long itemCount = (long)dic["item_count"];
        string itemType = (string)dic["item_type"];
        SetEquipItem(idx, itemIdx, itemCount, itemType);
    }

    /// <summary>
    /// 가방 - 아이템 구매
    /// </summary>
    /// <param name="json">A = cash, B = gold</param>
    public void RecvItemBuy(IDictionary dic)
    {
        Cash = (long)dic["cash"];
        Gold = (long)dic["gold"];
        long idx = (long)dic["user_item_idx"];
        long itemIdx = (long)dic["item_idx"];
        long itemCount = (long)dic["item_count"];
        string itemType = (string)dic["item_type"];
        SetEquipItem(idx, itemIdx, itemCount, itemType);
    }

    /// <summary>
    /// 가방 - 아이템 판매
    /// </summary>
    /// <param name="json">A = cash, B = gold</param>
    public void RecvItemSell(IDictionary dic)
    {
        RecvCommonCurrency(dic);
    }

    /// <summary>
    /// 아이템 장착 변경
    /// </summary>
    /// <param name="dic"></param>
    public void RecvItemEquippedChange(IDictionary dic)
    {
        long idx = (long)dic["user_item_idx"];
        long itemIdx = (long)dic["item_idx"];
        long itemCount = (long)dic["item_count"];
        string itemType = (string)dic["item_type"];
        SetEquipItem(idx, itemIdx, itemCount, itemType);
    }

    /// <summary>
    /// 수족관 - 수족관 목록
    /// </summary>
    /// <param name="json">A = aquariums</param>
    public void RecvAquariums(IDictionary dic)
    {
        SetAquariumScale(dic);
    }

    /// <summary>
    /// 수족관 - 대표 수족관 변경
    /// </summary>
    /// <param name="dic"></param>
    public void RecvAquariumChangeMain(IDictionary dic)
    {
        RecvCommonCurrency(dic);

        SetAquariumScale(dic);
    }

    /// <summary>
    /// 수족관 - 수족관 구입
    /// </summary>
    /// <param name="json">A = cash, B = gold, C = aquariums</param>
    public void RecvAquariumBuy(IDictionary dic)
    {
        RecvCommonCurrency(dic);

        SetAquariumScale(dic);
    }

    /// <summary>
    /// 수족관 - 수족관 확장
    /// </summary>
    /// <param name="json">A = cash, B = gold, C = aquariums</param>
    public void RecvAquariumExtend(IDictionary dic)
    {
        RecvCommonCurrency(dic);

        SetAquariumScale(dic);
    }

    /// <summary>
    /// 인척 사용
    /// </summary>
    /// <param name="dic"></param>
    public void RecvItemEquipBooster(IDictionary dic)
    {
        RecvCommonCurrency(dic);

        SetEquipItemBooster(dic);
    }

    /// <summary>
    /// 인척 해제
    /// </summary>
    /// <param name="dic"></param>
    public void RecvItemReleaseBooster(IDictionary dic)
    {
        RecvCommonCurrency(dic);

        SetEquipItemBooster(dic);
    }

    /// <summary>
    /// 경험치의 서 사용
    /// </summary>
    /// <param name="json">A = level, B= exp, C= max_exp, D= vip_level, E= vip_exp, F= vip_max_exp</param>
    public void RecvItemUseExp(IDictionary dic)
    {
        RecvCommonCurrency(dic);

        Level = (long)dic["level"];
        Exp = (long)dic["exp"];
        MaxExp = (long)dic["max_exp"];
        VipLevel = (long)dic["vip_level"];
        VipExp = (long)dic["vip_exp"];
        VipMaxExp = (long)dic["vip_max_exp"];
    }

    /// <summary>
    /// 공유하기 카운트 최대 횟수
    /// </summary>
    /// <param name="dic"></param>
    public void RecvShareCountCallBack(IDictionary dic)
    {
        ShareCount = (long)dic["count"];

        // Rewards are replaced, not merged, on each reply.
        ShareRewards.Clear();

        IList rewards = (IList)dic["rewards"];

        for (int i = 0; i < rewards.Count; i++)
        {
            IDictionary dicReward = (IDictionary)rewards[i];
            ShareRewards.Add(dicReward);
        }

        // The maximum share count is not sent separately. It is taken as the number of reward
        // entries, so three rewards give a max of 3.
        ShareCountMax = ShareRewards.Count;
    }

    /// <summary>
    /// 공통 재화 처리
    /// </summary>
    /// <param name="dic"></param>
    public void RecvCommonCurrency(IDictionary dic)
    {
        // Each currency is updated only when its key is present, so partial replies leave the
        // other balances untouched.
        if (dic.Contains("cash") == true)
        {
            Cash = (long)dic["cash"];
        }
        if (dic.Contains("gold") == true)
        {
            Gold = (long)dic["gold"];
        }
        if (dic.Contains("hook") == true)
        {
            Hook = (long)dic["hook"];
        }
    }

    /// <summary>
    /// 인앱결제
    /// </summary>
    /// <param name="dic"></param>
    public void RecvInappPayment(IDictionary dic)
    {
        RecvCommonCurrency(dic);

        VipLevel = (long)dic["vip_level"];
        VipExp = (long)dic["vip_exp"];
        VipMaxExp = (long)dic["vip_max_exp"];
        AutoCount = (long)dic["auto_count"];
        RetryCount = (long)dic["retry_count"];
    }

    /// <summary>
    /// 전체 수족관 공간 점수와 총 차지하고 있는 공간 점수를 서로 뺀 값을 남은 자유공간으로 체크
    /// </summary>
    /// <param name="dic"></param>
    private void SetAquariumScale(IDictionary dic)
    {
        long totalScale = 0;
        long curScale = 0;
        IList aquariums = (IList)dic["aquariums"];
        for (int i = 0; i < aquariums.Count; i++)
        {
            IDictionary aquariumGatchaDic = (IDictionary)aquariums[i];
            long scale = (long)aquariumGatchaDic["scale"];
            long cur = (long)aquariumGatchaDic["cur_scale"];
            totalScale += scale;
            curScale += cur;
        }
        // Free space is the sum of all capacities minus the sum of what is used. Example: tanks of
        // 10/4 and 20/5 give 30 - 9 = 21. An empty list gives 0.
        AquariumSpace = totalScale - curScale;
    }

    /// <summary>
    /// 타입별 장착 정보 셋팅
    /// </summary>
    /// <param name="idx">대상 유저 아이템 인덱스</param>
    /// <param name="itemIdx">해당 아이템 인덱스</param>
    /// <param name="itemCnt">수량</param>
    /// <param name="type">유형</param>
    public void SetEquipItem(long idx, long itemIdx, long itemCnt, string type)
    {
        // An item is applied only if its index exists in the matching table and a slot of that
        // type exists. Otherwise the call does nothing. Unknown types, including boost, are
        // ignored here.
        if (type == Global.ItemType.rod.ToString())
        {
            TBRodEnchant tableRod = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(itemIdx);
            if (tableRod != null)
            {
                EquipTool rod = GetEquipTool(Global.ItemType.rod.ToString());
                if (rod != null)
                {
                    rod.Idx = idx;
                    rod.ItemIdx = itemIdx;
                    // For tools the count field carries durability.
                    rod.Durability = itemCnt;
                    rod.IsUse = true;
                }
            }
        }
        else if (type == Global.ItemType.reel.ToString())
        {
            TBReelEnchant tableReel = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(itemIdx);
            if (tableReel != null)
            {
                EquipTool reel = GetEquipTool(Global.ItemType.reel.ToString());
                if (reel != null)
                {
                    reel.Idx = idx;
                    reel.ItemIdx = itemIdx;
                    reel.Durability = itemCnt;
                    reel.IsUse = true;
                }
            }
        }
        else if (type == Global.ItemType.fish_line.ToString())
        {
            TBFishLine tableLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(itemIdx);
            if (tableLine != null)
            {
                EquipItem line = GetEquipItem(Global.ItemType.fish_line.ToString());
                if (line != null)
                {
                    line.Idx = idx;
                    line.ItemIdx = itemIdx;
                    line.ItemCount = itemCnt;
                    line.IsUse = true;
                }
            }
        }
        else if (type == Global.ItemType.fish_bait.ToString())
        {
            TBFishBait tableFishbait = SingletonMonoBehaviour<TableManager>.Instance.GetFishBait(itemIdx);
            if (tableFishbait != null)
            {
                EquipItem fishbait = GetEquipItem(Global.ItemType.fish_bait.ToString());
                if (fishbait != null)
                {
                    fishbait.Idx = idx;
                    fishbait.ItemIdx = itemIdx;
                    fishbait.ItemCount = itemCnt;
                    fishbait.IsUse = true;
                }
            }
        }
        else if (type == Global.ItemType.ground_bait.ToString())
        {
            TBGroundBait tableGroundbait = SingletonMonoBehaviour<TableManager>.Instance.GetGroundBait(itemIdx);
            if (tableGroundbait != null)
            {
                EquipItem groundbait = GetEquipItem(Global.ItemType.ground_bait.ToString());
                if (groundbait != null)
                {
                    groundbait.Idx = idx;
                    groundbait.ItemIdx = itemIdx;
                    groundbait.ItemCount = itemCnt;
                    groundbait.IsUse = true;
                }
            }
        }
    }

    /// <summary>
    /// 옷핀 개수 계산
    /// </summary>
    /// <param name="baseBoosterCount">기본 최대치</param>
    public void SetUserItemBoosterCount(long baseBoosterCount = 2)
    {
        UserItemBoosterCount = baseBoosterCount;

        TBVip tableVip = SingletonMonoBehaviour<TableManager>.Instance.GetVip(SingletonMonoBehaviour<AppController>.Instance.VipLevel);
        if (tableVip != null)
        {
            UserItemBoosterCount += tableVip.BoostSlot;
        }
    }

    /// <summary>
    /// 장착 부스터 셋팅
    /// </summary>
    /// <param name="dic"></param>
    private void SetEquipItemBooster(IDictionary dic)
    {
        // Slots are reconciled in two passes. First, each booster the server lists goes into the
        // in-use slot that already has the same user item index. If no slot has it, it goes into
        // the slot at the same position in the list, or the next slot after it not yet taken in
        // this reply. Every slot that neither pass filled is then emptied. Example: slots hold
        // [A, B, -, -, -] and the server sends [B, C]. B stays in slot 1 and C's position slot 1
        // is taken, so C goes into slot 2, and slots 0, 3 and 4 are cleared. The reply must
        // contain a "boosters" list, because casting the missing key throws.
        IList boosters = (IList)dic["boosters"];
        if (boosters.Count > 0)
        {
            List<int> skip = new List<int>();

            for (int i = 0; i < boosters.Count; i++)
            {
                IDictionary dicBooster = (IDictionary)boosters[i];
                long idx = (long)dicBooster["user_item_idx"];
                long itemIdx = (long)dicBooster["item_idx"];
                long itemCount = (long)dicBooster["item_count"];
                string itemType = (string)dicBooster["item_type"];

                bool isSync = true;

                if (itemType == Global.ItemType.boost.ToString())
                {
                    TBBooster tableBooster = SingletonMonoBehaviour<TableManager>.Instance.GetBooster(itemIdx);
                    if (tableBooster != null)
                    {
                        for (int j = 0; j < m_equipItemBoosters.Count; j++)
                        {
                            EquipItem booster = GetEquipBooster(j);
                            if (booster != null)
                            {
                                // The match needs both IsUse and the same Idx, so a cleared slot
                                // (Idx 0) never matches a real user item index.
                                if (booster.IsUse == true
                                    && booster.Idx == idx)
                                {
                                    booster.Idx = idx;
                                    booster.ItemIdx = itemIdx;
                                    booster.ItemCount = itemCount;
                                    booster.IsUse = true;

                                    isSync = false;

                                    skip.Add(j);

                                    break;
                                }
                            }
                        }

                        // The fallback places by the server list position i, moving to the next
                        // slot when that one is already taken in this reply. A position past the
                        // slot count makes GetEquipBooster return null, so that booster is
                        // dropped, but that index is still added to skip.
                        if (isSync == true)
                        {
                            int slot = i;
                            while (skip.Contains(slot) == true)
                            {
                                slot++;
                            }
                            EquipItem booster = GetEquipBooster(slot);
                            if (booster != null)
                            {
                                booster.Idx = idx;
                                booster.ItemIdx = itemIdx;
                                booster.ItemCount = itemCount;
                                booster.IsUse = true;
                            }

                            skip.Add(slot);
                        }
                    }
                }
            }

            // The skip list holds every slot index that was filled or matched in this reply. Only
            // slots outside it are reset. A boosters reply whose entries are all of another type
            // or missing from the table leaves skip empty, and then no slot is cleared.
            if (skip.Count > 0)
            {
                // 위에서 받은 장착 아이템 슬롯을 제외한 나머지 슬롯의 부스터 인덱스, 수량은 초기화
                for (int i = 0; i < m_equipItemBoosters.Count; i++)
                {
                    bool isSync = false;

                    for (int j = 0; j < skip.Count; j++)
                    {
                        if (skip[j] == i)
                        {
                            isSync = true;
                            break;
                        }
                    }

                    if (isSync == false)
                    {
                        EquipItem booster = GetEquipBooster(i);
                        if (booster != null)
                        {
                            booster.Idx = 0;
                            booster.ItemIdx = 0;
                            booster.ItemCount = 0;
                            booster.IsUse = false;
                        }
                    }
                }
            }
        }
        else
        {
            // 받은 부스터가 없으면 모든 슬롯의 부스터 인덱스, 수량은 초기화
            for (int i = 0; i < m_equipItemBoosters.Count; i++)
            {
                EquipItem booster = GetEquipBooster(i);
                if (booster != null)
                {
                    booster.Idx = 0;
                    booster.ItemIdx = 0;
                    booster.ItemCount = 0;
                    booster.IsUse = false;
                }
            }
        }
    }

    /// <summary>
    /// 새로 발견한 물고기를 새 리스트에 셋팅
    /// </summary>
    /// <param name="dic"></param>
    private void SetFishBookNew(IDictionary dic)
    {
        // 00. 초기화
        FishBookList.Clear();

        // 01. 물고기 데이터
        if (dic.Contains("fishBook") == true)
        {
            IList fishbookarray = (IList)dic["fishBook"];
            if (fishbookarray.Count > 0)
            {
                for (int i = 0; i < fishbookarray.Count; i++)
                {
                    long fishbook = (long)fishbookarray[i];
                    FishBookList.Add(fishbook);
                }
            }
        }
    }

    /// <summary>
    /// 새로 획득한 패키지를 새 리스트에 셋팅
    /// </summary>
    /// <param name="dic"></param>
    private void SetPackage(IDictionary dic)
    {
        // 00. 초기화
        PackageList.Clear();

        // 01. 패키지 데이터
        if (dic.Contains("packages") == true)
        {
            IList packagearray = (IList)dic["packages"];
            if (packagearray.Count > 0)
            {
                for (int i = 0; i < packagearray.Count; i++)
                {
                    long fishbook = (long)packagearray[i];
                    PackageList.Add(fishbook);
                }
            }
        }
    }

    /// <summary>
    /// 장착 아이템 속성 단계를 참고하여 장착아이템 데미지를 모두 합한 값
    /// </summary>
    /// <returns></returns>
    public long GetEquipTotalDamage()
    {
        long value = 0;

        // 장비(낚싯대, 릴)
        EquipTool rod = GetEquipTool(Global.ItemType.rod.ToString());
        EquipTool reel = GetEquipTool(Global.ItemType.reel.ToString());
        // This dereferences rod, reel and line without a null check. It relies on InitEquip or
        // Awake having filled the equipment lists.
        if (rod.IsUse == true)
        {
            TBRodEnchant tableRod = SingletonMonoBehaviour<TableManager>.Instance.GetRodEnchant(rod.ItemIdx);
            if (tableRod != null)
            {
                value += tableRod.Damage;
                // 장비 데미지에 대한 퍼센트 증가 계산 추가
                long percentAddDamage = (long)(tableRod.Damage * RodAddDamagePercent);
                value += percentAddDamage;
            }
        }

        if (reel.IsUse == true)
        {
            TBReelEnchant tableReel = SingletonMonoBehaviour<TableManager>.Instance.GetReelEnchant(reel.ItemIdx);
            if (tableReel != null)
            {
                value += tableReel.Damage;
                // 장비 데미지에 대한 퍼센트 증가 계산 추가
                long percentAddDamage = (long)(tableReel.Damage * ReelAddDamagePercent);
                value += percentAddDamage;
            }
        }

        // 재료(낚싯줄)
        EquipItem line = GetEquipItem(Global.ItemType.fish_line.ToString());
        if (line.IsUse == true)
        {
            TBFishLine tableLine = SingletonMonoBehaviour<TableManager>.Instance.GetFishLine(line.ItemIdx);
            if (tableLine != null)
            {
                value += tableLine.Damage;
            }
        }

        return value;
    }

    /// <summary>
    /// 어플리케이션(클라이언트단)을 재시작 하도록 한다.
    /// 클라이언트에서 데이터의 손실이 일어났거나 할시 혹은 필요한 경우에 클라이언트를 재시작 할수 있다.
    /// </summary>
    public void ApplicationRestart()
    {
        string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("system_text_0001");
        SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowToast(title, Global.ToastType.toast_default, 1, 0, null);

        // The half-second delay gives the restart toast time to appear before the scene is
        // replaced.
        StartCoroutine(coApplicationRestart(0.5f));
    }

    public IEnumerator coApplicationRestart(float delay)
    {
        // 장착 정보 초기화
        InitEquip(true);
        yield return new WaitForSeconds(delay);

        // 레지의 데이터 까지 초기화 하고 Title(Intro) 신으로 돌아간다.
        SingletonMonoBehaviour<GameServer>.Instance.ClearAll();
        SceneManager.LoadScene("Intro");
        yield return null;
    }

    /// <summary>
    /// 장착 정보 초기화
    /// </summary>
    /// <param name="deviceIdReset">디바이스 고유 식별자 리셋 여부</param>
    private void InitEquip(bool deviceIdReset = false)
    {
        m_equipItems.Clear();
        m_equipTools.Clear();
        m_equipItemBoosters.Clear();

        // 재료
        m_equipItems.Add(new EquipItem(Global.ItemType.fish_line.ToString(), false));     // 낚싯줄
        m_equipItems.Add(new EquipItem(Global.ItemType.fish_bait.ToString(), false));     // 물고기 미끼
        m_equipItems.Add(new EquipItem(Global.ItemType.ground_bait.ToString(), false));   // 지렁이

        // 도구
        m_equipTools.Add(new EquipTool(Global.ItemType.rod.ToString(), false));     // 낚시대
        m_equipTools.Add(new EquipTool(Global.ItemType.reel.ToString(), false));     // 릴

        // 부스터
        for (int i = 0; i < ItemBoosterMax; i++)
        {
            m_equipItemBoosters.Add(new EquipItem(Global.ItemType.boost.ToString(), false));     // 부스터
        }

        //
        // 클라이언트 재시작 시 갱신 로직이 계속 동작하지 않도록 스케줄 콜백을 해제한다.
        //
        if (deviceIdReset == true)
        {
            if (SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckAutoCount == true)
            {
                SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateAutoCallBack = null;
                SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckAutoCount = false;
            }

            if (SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckFlowCompareServerTime == true)
            {
                SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateLobbyWaterFlowCallBack = null;
                SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckFlowCompareServerTime = false;
            }

            if (SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckEventPackage == true)
            {
                SingletonMonoBehaviour<ScheduleManager>.Instance.UpdateEventPackageCallBack = null;
                SingletonMonoBehaviour<ScheduleManager>.Instance.isCheckEventPackage = false;
            }
        }

        // 자동 낚시 상태 초기화
        if (SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay == true)
        {
            SingletonMonoBehaviour<AppController>.Instance.IsAutoPlay = false;
        }

        //
        // 튜토리얼 진행중이 아니면 DontAndroidBackButton 상태를 해제한다.
        //
        if (SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton == true
            && SingletonMonoBehaviour<TutorialManager>.Instance.IsCheckTutorial == false)
        {
            SingletonMonoBehaviour<ViewControllerManager>.Instance.IsCheckDontAndroidBackButton = false;
        }
    }

    /// <summary>
    /// 계정 연동 해제/연결
    /// </summary>
    /// <param name="json"></param>
    public void LinkPlatformCallBack(IDictionary json)
    {
        long code = (long)json["code"];
        
        // 01. 성공시 재시작
        if (code == 1000)
        {
            ApplicationRestart();
        }
        // 02. 레벨이 낮으면 연동해제 시 넘겨주던 유저 정보를 가져오지 말고 현재 유저정보를 넘겨준다.
        else if (code == 1009)
        {
            long level = (long)json["level"];

            string deviceId = SingletonMonoBehaviour<AppController>.Instance.DeviceId;

            // 02. user 검색
            bool isFriendsConnect = SingletonMonoBehaviour<SocialFriendsManager>.Instance.IsLogin;
            // The user comes from the friends login when it is active, otherwise from the default
            // social manager. The lambdas below read it when a button is pressed.
            User user = null;
            if (isFriendsConnect == true)
            {
                user = SingletonMonoBehaviour<SocialFriendsManager>.Instance.LocalUser;
            }
            else
            {
                user = SingletonMonoBehaviour<SocialDefaultManager>.Instance.LocalUser;
            }

            UIMessageBoxController.DelegateCancel cancelevent = () =>
            {
                Packet.UserUseCur(deviceId, user.SocialType, user.Id, UserUseCurCallBack);
            };

            UIMessageBoxController.DelegateOk okevent = () =>
            {
                Packet.UserUsePrev(deviceId, user.SocialType, user.Id, UserUsePrevCallBack);
            };

            string title = SingletonMonoBehaviour<TableManager>.Instance.GetString("userdate_londing_text_01");
            string line01 = SingletonMonoBehaviour<TableManager>.Instance.GetString("userdate_londing_text_02");
            string line02 = SingletonMonoBehaviour<TableManager>.Instance.GetString("userdate_londing_text_03", level);
            SingletonMonoBehaviour<ViewControllerManager>.Instance.ShowMessageBox(title, line01 + line02, okevent, cancelevent, Global.MessageBoxType.message_default);
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(json);
        }
    }

    private void UserUseCurCallBack(IDictionary dic)
    {
        long code = (long)dic["code"];
        // 1000번 성공
        if (code == 1000)
        {
            SingletonMonoBehaviour<AppController>.Instance.ApplicationRestart();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(dic);
        }
    }

    private void UserUsePrevCallBack(IDictionary dic)
    {
        long code = (long)dic["code"];
        // 1000번 성공
        if (code == 1000)
        {
            SingletonMonoBehaviour<AppController>.Instance.ApplicationRestart();
        }
        else
        {
            SingletonMonoBehaviour<AppController>.Instance.DefaultErrorHandler(dic);
        }
    }

    /// <summary>
    /// 스크린샷 이미지 공유
    /// </summary>
    /// <param name="url">다운로드를 위한 url</param>
    /// <param name="title">메세지 제목</param>
    /// <param name="description">메시지 내용</param>
    /// <param name="captureScreenShotCallBack">공유 처리 후 호출되는 콜백</param>
    public void ShareImage(string url, string title, string description, Action captureScreenShotCallBack)
    {
        // Only one share runs at a time. A call that arrives while a share is in progress is
        // ignored, and its callback is not invoked.
        if (isProcessing == false)
        {
            StartCoroutine(coShareScreenshot(url, title, description, captureScreenShotCallBack));
        }
    }

    bool isProcessing = false;
    private IEnumerator coShareScreenshot(string url, string title, string description, Action captureScreenShotCallBack)
    {
        // 프레임 렌더링이 끝난 뒤 화면을 캡쳐한다.
        // http://docs.unity3d.com/ScriptReference/Application.CaptureScreenshot.html
        yield return new WaitForEndOfFrame();
        isProcessing = true;

        // 게임 플레이 화면만 캡쳐하도록 구현
        string destination = Application.persistentDataPath + "/game_play.png";
        CaptureScreenShot(destination);

        // 만든 이미지를 이미지 공유
        if (File.Exists(destination) == true
           && Application.isEditor == false)
        {
            try
            {
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

                // 제목과 설명, url
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), title);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), description + " " + url);

                intentObject.Call<AndroidJavaObject>("setType", "image/png");

                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("startActivity", intentObject);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        // The flag is cleared before the callback, so the callback can start another share.
        isProcessing = false;

        if (captureScreenShotCallBack != null)
        {
            captureScreenShotCallBack();
        }

        yield return null;
    }

    private void CaptureScreenShot(string fullPathFileName)
    {
        // The whole screen is captured at its current resolution in RGB without alpha. Each share
        // overwrites the same file.
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // ReadPixels는 Texture2D에 Render 이미지 픽셀 데이터를 로드한다.
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        byte[] byteData = texture.EncodeToPNG();
        File.WriteAllBytes(fullPathFileName, byteData);
    }
}
