#if UNITY_5_3_OR_NEWER
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using NetworkSystem = UnityEngine.Networking.NetworkSystem;
using MiniJSON;

//Msg Type
public class MyMsgType
{
    public static short NETWORK_READY = 48;
    public static short GAME_READY = 67;
    public static short GAME_START = 68;
    public static short GAME_RESULT = 69;

    public static short USER_STAT = 77;

    public static short FISH_HP = 87;
    public static short FISH_DISTANCE = 88;
    public static short FISH_CONDITION = 89;
}

//데이터 전송
public class BratetoNetworkPacketManager : SingletonMonoBehaviour<BratetoNetworkPacketManager>
{
    public Action OnMatchTimeOut = null;
    public Action<bool> OnMatchPlayer = null;
    public Action<bool> OnMatchPlayerInfoTiming = null;
    public Action<string> OnEnemyUserDataChange = null;
    public Action<float> OnTimeChange = null;
    public Action<string> OnGameStart = null;
    public Action<string> OnGameEnd = null;

    public Action<int> OnEnemyFishHpChange = null;
    public Action<float> OnEnemyFishDistanceChange = null;
    public Action<string> OnEnemyFishConditionChange = null;

    //유저 정보 보내기
    public void SendPacketLocalUser(long uidx, long level, string userName, string imageUrl, long playTime, string userData = "test")
    {
        if (ClientScene.localPlayers.Count > 0)
        {
            for (var i = 0; i < ClientScene.localPlayers.Count; i++)
            {
                BratetoNetworkPlayerController playerController = ClientScene.localPlayers[i].gameObject.GetComponent<BratetoNetworkPlayerController>();

                if (playerController != null)
                {
                    if (playerController.isLocalPlayer)
                    {
                        Dictionary<string, object> jsonObject = new Dictionary<string, object>();
                        jsonObject.Add("netid", playerController.netId.Value);
                        jsonObject.Add("uidx", uidx);
                        jsonObject.Add("level", level);
                        jsonObject.Add("user_name", userName);
                        jsonObject.Add("image_url", imageUrl);
                        jsonObject.Add("play_time", playTime);
                        jsonObject.Add("user_data", userData);

                        string json = Json.Serialize(jsonObject);

                        NetworkSystem.StringMessage msg = new NetworkSystem.StringMessage(json);
                        if (NetworkClient.active && NetworkManager.singleton.client != null)
                        {
                            NetworkManager.singleton.client.Send(MyMsgType.USER_STAT, msg);
                        }
                    }
                }
            }
        }
    }


    //온라인 낚시 - 물고기 Hp 보내기
    public void SendPacketFishHp(int fishHp)
    {
        if (ClientScene.localPlayers.Count > 0)
        {
            for (var i = 0; i < ClientScene.localPlayers.Count; i++)
            {
                BratetoNetworkPlayerController playerController = ClientScene.localPlayers[i].gameObject.GetComponent<BratetoNetworkPlayerController>();

                if (playerController != null)
                {
                    if (playerController.isLocalPlayer)
                    {
                        Dictionary<string, object> jsonObject = new Dictionary<string, object>();
                        jsonObject.Add("netid", playerController.netId.Value);
                        jsonObject.Add("hp", fishHp);

                        string json = Json.Serialize(jsonObject);

                        NetworkSystem.StringMessage msg = new NetworkSystem.StringMessage(json);
                        if (NetworkClient.active && NetworkManager.singleton.client != null)
                        {
                            NetworkManager.singleton.client.Send(MyMsgType.FISH_HP, msg);
                        }
                    }
                }
            }
        }
    }

    //온라인 낚시 - 물고기 거리 보내기
    public void SendPacketFishdistance(int fishDistance)
    {
        if (ClientScene.localPlayers.Count > 0)
        {
            for (var i = 0; i < ClientScene.localPlayers.Count; i++)
            {
                BratetoNetworkPlayerController playerController = ClientScene.localPlayers[i].gameObject.GetComponent<BratetoNetworkPlayerController>();

                if (playerController != null)
                {
                    if (playerController.isLocalPlayer)
                    {
                        Dictionary<string, object> jsonObject = new Dictionary<string, object>();
                        jsonObject.Add("netid", playerController.netId.Value);
                        jsonObject.Add("distance", fishDistance);

                        string json = Json.Serialize(jsonObject);

                        NetworkSystem.StringMessage msg = new NetworkSystem.StringMessage(json);
                        if (NetworkClient.active && NetworkManager.singleton.client != null)
                        {
                            NetworkManager.singleton.client.Send(MyMsgType.FISH_DISTANCE, msg);
                        }
                    }
                }
            }
        }
    }

    //온라인 낚시 - 물고기 상태 보내기
    public void SendPacketFishCondition(string fishCondition)
    {
        if (ClientScene.localPlayers.Count > 0)
        {
            for (var i = 0; i < ClientScene.localPlayers.Count; i++)
            {
                BratetoNetworkPlayerController playerController = ClientScene.localPlayers[i].gameObject.GetComponent<BratetoNetworkPlayerController>();

                if (playerController != null)
                {
                    if (playerController.isLocalPlayer)
                    {
                        Dictionary<string, object> jsonObject = new Dictionary<string, object>();
                        jsonObject.Add("netid", playerController.netId.Value);
                        jsonObject.Add("condition", fishCondition);

                        string json = Json.Serialize(jsonObject);

                        NetworkSystem.StringMessage msg = new NetworkSystem.StringMessage(json);
                        if (NetworkClient.active && NetworkManager.singleton.client != null)
                        {
                            NetworkManager.singleton.client.Send(MyMsgType.FISH_CONDITION, msg);
                        }
                    }
                }
            }
        }
    }


    //결과 보내기
    public void SendPacketLocalResult(long uidx, long landingTime, bool success)
    {
        if (ClientScene.localPlayers.Count > 0)
        {
            for (var i = 0; i < ClientScene.localPlayers.Count; i++)
            {
                BratetoNetworkPlayerController playerController = ClientScene.localPlayers[i].gameObject.GetComponent<BratetoNetworkPlayerController>();

                if (playerController != null)
                {
                    if (playerController.isLocalPlayer)
                    {
                        Dictionary<string, object> jsonObject = new Dictionary<string, object>();
                        jsonObject.Add("netid", playerController.netId.Value);
                        jsonObject.Add("uidx", uidx);
                        jsonObject.Add("landing_time", landingTime);

                        if (success)
                            jsonObject.Add("success", 1);
                        else
                            jsonObject.Add("success", 0);

                        string json = Json.Serialize(jsonObject);

                        NetworkSystem.StringMessage msg = new NetworkSystem.StringMessage(json);
                        if (NetworkClient.active && NetworkManager.singleton.client != null)
                        {
                            NetworkManager.singleton.client.Send(MyMsgType.GAME_RESULT, msg);
                        }
                    }
                }
            }
        }
    }

    //게임 준비
    public void SendPacketGameReady(long log_idx = -1)
    {
        if (ClientScene.localPlayers.Count > 0)
        {
            for (var i = 0; i < ClientScene.localPlayers.Count; i++)
            {
                BratetoNetworkPlayerController playerController = ClientScene.localPlayers[i].gameObject.GetComponent<BratetoNetworkPlayerController>();

                if (playerController != null)
                {
                    if (playerController.isLocalPlayer)
                    {
                        Dictionary<string, object> jsonObject = new Dictionary<string, object>();
                        jsonObject.Add("netid", playerController.netId.Value);
                        if (log_idx != -1)
                            jsonObject.Add("log_idx", log_idx);

                        string json = Json.Serialize(jsonObject);

                        NetworkSystem.StringMessage msg = new NetworkSystem.StringMessage(json);
                        if (NetworkClient.active && NetworkManager.singleton.client != null)
                        {
                            NetworkManager.singleton.client.Send(MyMsgType.GAME_READY, msg);
                        }
                    }
                }
            }
        }
    }
}
#endif
