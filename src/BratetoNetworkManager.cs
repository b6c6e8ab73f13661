#if UNITY_5_3_OR_NEWER
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

using MiniJSON;
using UnityEngine.UI;

public class BratetoNetworkManager : NetworkManager
{
    //행동
    public enum States
    {
        Match = 0, //매칭중
        Play = 1, //게임중
        End = 2,
    }

    //상태
    private BratetoNetworkManager.States m_state;
    private MatchInfo m_matchInfo;
    private bool m_isHost;
    private bool m_isCheckDestoryMatchMaker;
    private int m_version = 2;
    private float m_hostWaitTimeOut = 30;
    private float m_hostWaitNextTime = 30;
    private int m_searchLevel = 30;


    public BratetoNetworkManager.States GetState()
    {
        return m_state;
    }

    public void SetState(BratetoNetworkManager.States state)
    {
        m_state = state;
    }

    public bool IsCheckDestoryMatchMaker
    {
        get { return m_isCheckDestoryMatchMaker; }
        set { m_isCheckDestoryMatchMaker = value; }
    }

    public bool IsHost()
    {
        if (m_isHost)
            return true;

        return false;
    }

    private void Awake()
    {
        dontDestroyOnLoad = false;
        matchSize = 2;
    }

    // A host left alone past its wait closes the match and duels the bot.
    void Update()
    {
        if (m_isHost && GetState() == States.Match && numPlayers < 2 && Time.time >= m_hostWaitNextTime)
        {
            ForceDestroy();
            SetState(States.End);
            SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer(true);
            SingletonMonoBehaviour<PvpLocalPlayManager>.Instance.SetPvpLocalPlay();
        }
    }

    public void ForceDestroy()
    {
        IsCheckDestoryMatchMaker = false;

        if (matchMaker != null)
            StopMatchMaker();

        StopHost();
    }

    public override void OnDestroyMatch(bool success, string extendedInfo)
    {
        base.OnDestroyMatch(success, extendedInfo);

        if (success)
        {
            IsCheckDestoryMatchMaker = true;
        }
    }

    public void RequestMatchPlayer(string matchName, int userLevel)
    {
        m_searchLevel = userLevel;
        this.matchName = matchName + m_version + SingletonMonoBehaviour<GameServer>.Instance.ConnectedServerEnvironment.ToString();

        SearchPlayer();
    }

    void CreateMatchMaker()
    {
        StopHost();
        StopMatchMaker();

        if (matchMaker == null)
        {
            StartMatchMaker();
        }
    }

    void CreateMatch(string matchName)
    {
        CreateMatchMaker();
        matchMaker.CreateMatch(this.matchName, 2, true, "", "", "", m_searchLevel, 0, OnMatchCreate);
    }

    //매치 만들기
    public override void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        base.OnMatchCreate(success, extendedInfo, matchInfo);

        if (success)
        {
            m_matchInfo = matchInfo;
            m_isHost = true;
            m_hostWaitNextTime = Time.time + m_hostWaitTimeOut;
        }
        else
        {
            if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer != null)
            {
                SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer(false);
            }

            SearchPlayer();
        }
    }

    //유저를 찾는다
    void SearchPlayer()
    {
        CreateMatchMaker();

        m_isHost = false;
        matchMaker.ListMatches(0, 20, matchName, true, m_searchLevel, 0, OnRecvMatchList); ;
    }

    void OnRecvMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
    {
        if (success)
        {
            bool isFindMatch = false;
            if (matchList.Count > 0)
            {
                foreach (MatchInfoSnapshot p in matchList)
                {
                    if (p.currentSize <= 1)
                    {
                        matchMaker.JoinMatch(p.networkId, "", "", "", 0, 0, OnMatchJoined);
                        isFindMatch = true;
                        break;
                    }
                }
            }

            if (isFindMatch == false)
            {
                CreateMatch(matchName);
            }
        }
        else
        {
            CreateMatch(matchName);
        }
    }

    //내가 다른 매치에 연결될때
    public override void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        base.OnMatchJoined(success, extendedInfo, matchInfo);
        if (success)
        {
            m_matchInfo = matchInfo;
            if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer != null)
            {
                SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer(true);
            }
        }
        else
        {
            CreateMatch(matchName);
        }
    }

    //누군가가 접속 되면 들어옴
    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        base.OnServerAddPlayer(conn, playerControllerId);

        //만약에 2명이 접속하면 그 매치는 없어짐
        if (numPlayers >= 2)
        {
            if (matchMaker != null && m_matchInfo != null)
            {
                this.matchMaker.SetMatchAttributes(m_matchInfo.networkId, false, 0, OnSetMatchAttributes);
            }

            if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer != null)
            {
                SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer(true);
            }
        }
        else if (Time.time >= m_hostWaitNextTime)
        {
            if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchTimeOut != null)
            {
                SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchTimeOut();
            }
        }
    }

    //내가 접속을 끊었을때
    public override void OnClientDisconnect(NetworkConnection conn)
    {
        base.OnClientDisconnect(conn);

        if (GetState() == States.Match)
        {
            if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer != null)
            {
                SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer(false);
            }

            SearchPlayer();
        }
        else if (GetState() == States.Play)
        {
            BratetoNetworkManager manager = (BratetoNetworkManager)BratetoNetworkManager.singleton;
            manager.SetState(BratetoNetworkManager.States.End);

            bool isCheck = false;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                isCheck = false;
            }
            else
            {
                isCheck = true;
            }

            if (isCheck)
            {
                //내가 승리
                string json = JsonGameResultYouWin();
                if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd != null)
                {
                    SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd(json);
                }
            }
            else
            {
                //내 인터넷이 끊겨서 패배
                string json = JsonGameResultYouFail();
                if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd != null)
                {
                    SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd(json);
                }
            }
        }
    }

    //상대가 나갔을때
    public override void OnServerDisconnect(NetworkConnection conn)
    {
        base.OnServerDisconnect(conn);

        if (GetState() == States.Match)
        {
            if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer != null)
            {
                SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayer(false);
            }

            SearchPlayer();
        }
        
        if (GetState() == States.Play)
        {
            BratetoNetworkManager manager = (BratetoNetworkManager)BratetoNetworkManager.singleton;
            manager.SetState(BratetoNetworkManager.States.End);

            bool isCheck = false;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                isCheck = false;
            }
            else
            {
                isCheck = true;
            }

            if (isCheck)
            {
                //내가 승리
                string json = JsonGameResultYouWin();
                if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd != null)
                {
                    SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd(json);
                }
            }
            else
            {
                //내 인터넷이 끊겨서 패배
                string json = JsonGameResultYouFail();
                if (SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd != null)
                {
                    SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd(json);
                }
            }
        }
    }

    public string JsonGameStart(long logIdx)
    {
        Dictionary<string, object> jsonObject = new Dictionary<string, object>();

        int random = UnityEngine.Random.Range(0, 10);
        if (random >= 10)
            random = 9;

        UnityEngine.Random.InitState(UnityEngine.Time.frameCount);
        
        jsonObject.Add("random", random);
        jsonObject.Add("log_idx", logIdx);
        
        string json = Json.Serialize(jsonObject);

        return json;
    }

    public string JsonGameResultSuccess(long uidx, long landingTime)
    {
        string json = Json.Serialize
        (
            new Dictionary<string, object>
            {
                {"result", "win"},
                {"uidx", uidx },
                {"landing_time", landingTime }
            }
        );

        return json;
    }

    public string JsonGameResultDraw()
    {
        string json = Json.Serialize
        (
            new Dictionary<string, object>
            {
                {"result", "draw"},
            }
        );

        return json;
    }

    public string JsonGameResultYouWin()
    {
        string json = Json.Serialize
        (
            new Dictionary<string, object>
            {
                {"result", "youwin"}
            }
        );

        return json;
    }

    public string JsonGameResultYouFail()
    {
        string json = Json.Serialize
        (
            new Dictionary<string, object>
            {
                {"result", "youfail"}
            }
        );

        return json;
    }
}
#endif
