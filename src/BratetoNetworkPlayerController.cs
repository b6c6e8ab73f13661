/*
 * Runs a two-player networked fishing match on Unity's UNET and keeps each player's fish state in
 * sync. When the local player starts, it registers one server handler and one client handler for
 * eight message types and sends NETWORK_READY. The server relays ready and user-stat messages,
 * counts GAME_READY messages before starting play, and ends the match on a reported catch or when
 * the timer runs out. Fish HP, distance, condition and elapsed time are synced variables whose
 * hand-written setters, hooks and serializer share dirty bits 1, 2, 4 and 8.
 * BratetoNetworkManager's Play/End state stops a start or an end from being handled twice.
 */
using UnityEngine.Networking;
using NetworkSystem = UnityEngine.Networking.NetworkSystem;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each player object carries its own fish values; the server writes them and clients receive them
/// through OnDeserialize.
/// </summary>
public class BratetoNetworkPlayerController : NetworkBehaviour {

	/// <summary>
	/// Match length in seconds; 90 unless a USER_STAT message supplies play_time.
	/// </summary>
	float m_playTime = 90f;

	// 네트워크 게임 준비 명령어 카운트
	int m_readyCount = 0;

	// 게임 진행 시간
	[SyncVar(hook="OnChangeTime")]
	float m_gameElapsedTime = 0f;

	// 게임 진행 시간 체크 타임 (1초에 한번 서버에서 체크함)
	float m_checkSecTime = 0f;

	// 물고기 체력
	[SyncVar(hook="OnChangeFishHp")]
	int m_fishHp = 100;

	// 물고기 거리
	[SyncVar(hook="OnChangeFishDistance")]
	float m_fishDistance = 500f;

	// 물고기 상태
	[SyncVar(hook="OnChangeFishCondition")]
	string m_fishCondition = "none";

	// 게임 로그 아이디 (게임의 유니크키를 가짐 -> 게임 데이타와 연동시 사용됨)
	long m_logIdx = 0;

	/// <summary>
	/// Runs only on the owning client. Handlers must be registered before the NETWORK_READY message
	/// goes out, or the replies could arrive with nothing to receive them.
	/// </summary>
	public override void OnStartLocalPlayer() {
		base.OnStartLocalPlayer();

		// Server handlers are registered here too, so on a host the same object both relays and
		// receives; ServerHandler checks isServer because of this.
		NetworkServer.RegisterHandler(MyMsgType.NETWORK_READY, ServerHandler);
		NetworkServer.RegisterHandler(MyMsgType.GAME_READY, ServerHandler);
		NetworkServer.RegisterHandler(MyMsgType.GAME_START, ServerHandler);
		NetworkServer.RegisterHandler(MyMsgType.GAME_RESULT, ServerHandler);
		NetworkServer.RegisterHandler(MyMsgType.USER_STAT, ServerHandler);
		NetworkServer.RegisterHandler(MyMsgType.FISH_HP, ServerHandler);
		NetworkServer.RegisterHandler(MyMsgType.FISH_DISTANCE, ServerHandler);
		NetworkServer.RegisterHandler(MyMsgType.FISH_CONDITION, ServerHandler);

		// Every type goes to ClientHandler, but that method only acts on NETWORK_READY, USER_STAT,
		// GAME_START and GAME_RESULT.
		NetworkManager.singleton.client.RegisterHandler(MyMsgType.NETWORK_READY, ClientHandler);
		NetworkManager.singleton.client.RegisterHandler(MyMsgType.GAME_READY, ClientHandler);
		NetworkManager.singleton.client.RegisterHandler(MyMsgType.GAME_START, ClientHandler);
		NetworkManager.singleton.client.RegisterHandler(MyMsgType.GAME_RESULT, ClientHandler);
		NetworkManager.singleton.client.RegisterHandler(MyMsgType.USER_STAT, ClientHandler);
		NetworkManager.singleton.client.RegisterHandler(MyMsgType.FISH_HP, ClientHandler);
		NetworkManager.singleton.client.RegisterHandler(MyMsgType.FISH_DISTANCE, ClientHandler);
		NetworkManager.singleton.client.RegisterHandler(MyMsgType.FISH_CONDITION, ClientHandler);

		// The payload is the JSON object {"network":"ready"}; ServerHandler passes this text on
		// unchanged.
		Dictionary<string, object> postHeaders = new Dictionary<string, object>();
		postHeaders.Add("network", "ready");
		var jsonText = Json.Serialize(postHeaders);
		var ready = new NetworkSystem.StringMessage(jsonText);

		BratetoNetworkManager networkManager = (BratetoNetworkManager)NetworkManager.singleton;
		networkManager.client.Send(MyMsgType.NETWORK_READY, ready);
	}

	/// <summary>
	/// Only the server advances the clock and decides a draw; clients see the time through the
	/// OnChangeTime hook.
	/// </summary>
	void Update() {
		BratetoNetworkManager networkManager = (BratetoNetworkManager)NetworkManager.singleton;

		// play상태이면서 서버이면 (서버에서만 진행을 제어한다!)
		if(isServer && networkManager.GetState() == BratetoNetworkManager.States.Play) {
			// 1초씩 체크
			m_checkSecTime = m_checkSecTime + Time.unscaledDeltaTime;
			// Time is added in steps of about one second, so the synced value changes about once a
			// second. For example, frame deltas 0.4, 0.4 and 0.3 give 1.1, which is added before
			// the counter resets. Unscaled time keeps the clock running when Time.timeScale
			// changes.
			if(m_checkSecTime >= 1f) {
				// The setter is used rather than the field so the dirty bit is set and, on a host,
				// the hook runs.
				Networkm_gameElapsedTime = m_gameElapsedTime + m_checkSecTime;
				m_checkSecTime = 0f;
			}

			// 게임경과시간이 총시간 이상이면 무승부로 끝냄
			if(m_gameElapsedTime >= m_playTime) {
				// end state로바꿈
				networkManager.SetState(BratetoNetworkManager.States.End);

				// 결과 데이타
				string json = networkManager.JsonGameResultDraw();

				// 게임 종료 시그널 전송
				if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd != null) {
					// The state was already set to End above, so later frames fail the Play check
					// and the draw fires once. The result reaches clients only inside this branch,
					// when an OnGameEnd listener is set.
					SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd(json);

					// 모두에게 알림
					var resultMessage = new NetworkSystem.StringMessage(json);
					NetworkServer.SendToAll(MyMsgType.GAME_RESULT, resultMessage);
				}
			}
		}
	}

	/// <summary>
	/// The server side of the protocol. Every JSON number is cast to long because MiniJSON parses
	/// integers as long.
	/// </summary>
	void ServerHandler(NetworkMessage netMessage) {
		if(isServer == true) {
			if(netMessage.msgType == MyMsgType.NETWORK_READY) {
				BratetoNetworkManager networkManager = (BratetoNetworkManager)NetworkManager.singleton;
				// A ready message is forwarded to all clients only once two players are connected;
				// one that arrives earlier is not forwarded.
				if(networkManager.numPlayers == 2) {
					// 게임 시작 요청하기 ACE에서 받은 데이타(상대방 정보 포함)
					var ready = netMessage.ReadMessage<NetworkSystem.StringMessage>();									// 전달
					var readyToSend = new NetworkSystem.StringMessage (ready.value);
					NetworkServer.SendToAll (MyMsgType.NETWORK_READY, readyToSend);						// 보내기
				}
			}
			else if(netMessage.msgType == MyMsgType.USER_STAT) {
				// 메시지 읽기
				var jsonString = netMessage.ReadMessage<NetworkSystem.StringMessage>();
				var dict = Json.Deserialize(jsonString.value) as IDictionary<string, object>;

				// 게임 시간 리셋
				long tmpPlayTime = (long)dict["play_time"];
				// Resets the clock through the setter, so clients get zero too, then replaces the
				// match length with the received value.
				Networkm_gameElapsedTime = 0f;
				m_playTime = tmpPlayTime;

				// 유저 데이타를 보낸다
				var signal = new NetworkSystem.StringMessage(jsonString.value);							// 전달
				NetworkServer.SendToAll(MyMsgType.USER_STAT, signal);										// 보내기
			}
			else if(netMessage.msgType == MyMsgType.GAME_READY) {
				// 메시지 읽기
				var log_data = netMessage.ReadMessage<NetworkSystem.StringMessage>();
				// The log index is optional; without "log_idx" the previous value is kept, which
				// starts at 0.
				var dict = Json.Deserialize(log_data.value) as IDictionary<string, object>;

				// 로그 인덱스 설정 (받았으면 받은 로그를 설정한다 안받았으면 0이다)
				if(dict.ContainsKey("log_idx") == true) {
					m_logIdx = (long)dict["log_idx"];
				}

				BratetoNetworkManager networkManager = (BratetoNetworkManager)NetworkManager.singleton;
				// Ready messages count only while two players are connected; the second counted
				// one starts the match.
				if(networkManager.numPlayers == 2) {
					m_readyCount++;
					if(m_readyCount >= 2) {
						// 모두에게 알림
						string gameStartJsonData = networkManager.JsonGameStart(m_logIdx);

						// Play is set before OnGameStart so local listeners already see the Play
						// state. The host's own ClientHandler then skips GAME_START because the
						// state is no longer different from Play.
						if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameStart != null) {
							// 서버에서 준비 완료후 플레이 상태로 바꾸도록 처리한다
							networkManager.SetState(BratetoNetworkManager.States.Play);
							SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameStart(gameStartJsonData);

							// The broadcast is sent only when this object has a connection to the
							// server.
							if(connectionToServer != null) {
								// 모두에게 알림
								var signal = new NetworkSystem.StringMessage(gameStartJsonData);
								NetworkServer.SendToAll(MyMsgType.GAME_START, signal);
							}
						}
					}
				}
			}
			else if(netMessage.msgType == MyMsgType.FISH_HP) {
				var fishHp = netMessage.ReadMessage<NetworkSystem.StringMessage>();
				var dict = Json.Deserialize(fishHp.value) as IDictionary<string, object>;
				// "netid" names the player object whose fish changed, so a message from either
				// client updates the right object's synced value.
				long netId = (long)dict["netid"];
				long hp = (long)dict["hp"];

				var localObject = NetworkServer.FindLocalObject(new NetworkInstanceId((uint)netId));
				BratetoNetworkPlayerController playerController = localObject.GetComponent<BratetoNetworkPlayerController>();
				if(playerController != null) {
					playerController.Networkm_fishHp = (int)hp;
				}
			}
			else if(netMessage.msgType == MyMsgType.FISH_DISTANCE) {
				var fishDistance = netMessage.ReadMessage<NetworkSystem.StringMessage>();
				var dict = Json.Deserialize(fishDistance.value) as IDictionary<string, object>;
				long netId = (long)dict["netid"];
				long distance = (long)dict["distance"];

				var localObject = NetworkServer.FindLocalObject(new NetworkInstanceId((uint)netId));
				BratetoNetworkPlayerController playerController = localObject.GetComponent<BratetoNetworkPlayerController>();
				if(playerController != null) {
					// The distance arrives scaled by 100 as an integer; 12345 becomes 123.45.
					playerController.Networkm_fishDistance = distance / 100f;
				}
			}
			else if(netMessage.msgType == MyMsgType.FISH_CONDITION) {
				var fishCondition = netMessage.ReadMessage<NetworkSystem.StringMessage>();
				var dict = Json.Deserialize(fishCondition.value) as IDictionary<string, object>;
				long netId = (long)dict["netid"];
				string condition = (string)dict["condition"];

				var localObject = NetworkServer.FindLocalObject(new NetworkInstanceId((uint)netId));
				BratetoNetworkPlayerController playerController = localObject.GetComponent<BratetoNetworkPlayerController>();
				if(playerController != null) {
					playerController.Networkm_fishCondition = condition;
				}
			}
			else if(netMessage.msgType == MyMsgType.GAME_RESULT) {
				var winner = netMessage.ReadMessage<NetworkSystem.StringMessage>();
				var dict = Json.Deserialize(winner.value) as IDictionary<string, object>;
				long uidx = (long)dict["uidx"];
				long success = (long)dict["success"];
				long landingTime = (long)dict["landing_time"];

				BratetoNetworkManager networkManager = (BratetoNetworkManager)NetworkManager.singleton;
				// Only a success of 1 during Play ends the match. Moving to End first means a
				// second winner report, or the timer in Update, is ignored afterwards.
				if(success == 1 && networkManager.GetState() == BratetoNetworkManager.States.Play) {
					// end state로바꿈
					networkManager.SetState(BratetoNetworkManager.States.End);

					// 승자 정보
					string json = networkManager.JsonGameResultSuccess(uidx, landingTime);

					// 게임 종료 시그널 전송
					if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd != null) {
						SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd(json);
					}
					
					// 모두에게 알림
					var resultMessage = new NetworkSystem.StringMessage(json);
					NetworkServer.SendToAll(MyMsgType.GAME_RESULT, resultMessage);
				}
			}
		}
	}

	void ClientHandler(NetworkMessage netMessage) {
		// Tells listeners that match player info can now be used; the message body is not read.
		if(netMessage.msgType == MyMsgType.NETWORK_READY) {
			if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayerInfoTiming != null) {
				SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnMatchPlayerInfoTiming(true);
			}
		}
		else if(netMessage.msgType == MyMsgType.USER_STAT) {
			var userJsonData = netMessage.ReadMessage<NetworkSystem.StringMessage>();
			var dict = Json.Deserialize(userJsonData.value) as IDictionary<string, object>;
			long uidx = (long)dict["uidx"];
			// USER_STAT goes to every client, so each one drops its own data by comparing uidx and
			// passes on only the opponent's.
			if(SingletonMonoBehaviour<AppController>.Instance.UIdx != uidx) {
				if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyUserDataChange != null) {
					SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyUserDataChange(userJsonData.value);
				}
			}
		}
		else if(netMessage.msgType == MyMsgType.GAME_START) {
			BratetoNetworkManager networkManager = (BratetoNetworkManager)NetworkManager.singleton;
			// The body is read only when a listener exists, and only the first GAME_START while
			// not in Play is handled.
			if(networkManager.GetState() != BratetoNetworkManager.States.Play) {
				// 서버에서 준비 완료후 플레이 상태로 바꾸도록 처리한다
				networkManager.SetState(BratetoNetworkManager.States.Play);

				// 게임시작됨 시그널 전송
				if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameStart != null) {
					// 게임시작됨 시그널 전송
					var signalStateChange = netMessage.ReadMessage<NetworkSystem.StringMessage>();
					SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameStart(signalStateChange.value);
					
					if(AppSettings.Instance.IsDebug == true) {
						Debug.Log("network: client game start: " + signalStateChange.value.ToString());
					}
				}
			}
		}
		else if(netMessage.msgType == MyMsgType.GAME_RESULT) {
			var signalStateChange = netMessage.ReadMessage<NetworkSystem.StringMessage>();

			BratetoNetworkManager networkManager = (BratetoNetworkManager)NetworkManager.singleton;
			// The message is read before the state check, and any result that arrives after End is
			// ignored.
			if(networkManager.GetState() == BratetoNetworkManager.States.Play) {
				// end state로바꿈
				networkManager.SetState(BratetoNetworkManager.States.End);

				// 게임 종료 시그널 전송
				if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd != null) {
					SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnGameEnd(signalStateChange.value);
				}
			}
		}
	}

	/// <summary>
	/// Hook for elapsed time, called from OnDeserialize on clients and from the setter on a host.
	/// It stores the value through the setter; syncVarHookGuard is already true when called from
	/// the setter, so that nested call only does SetSyncVar and does not loop.
	/// </summary>
	void OnChangeTime(float gameElaspedTime) {
		Networkm_gameElapsedTime = gameElaspedTime;

		// 시간 변하면
		if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnTimeChange != null) {
			SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnTimeChange(m_gameElapsedTime);
		}
	}

	/// <summary>
	/// Fish hooks notify only for objects that are not the local player, so the UI hears about the
	/// opponent's fish and not its own.
	/// </summary>
	void OnChangeFishHp(int fishHp) {
		Networkm_fishHp = fishHp;

		// 로컬 플레이어에는 적용하지 않는다
		if(isLocalPlayer != true) {
			if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyFishHpChange != null) {
				SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyFishHpChange(fishHp);
			}
		}
	}

	void OnChangeFishDistance(float fishDistance) {
		Networkm_fishDistance = fishDistance;

		// 로컬 플레이어에는 적용하지 않는다
		if(isLocalPlayer != true) {
			if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyFishDistanceChange != null) {
				SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyFishDistanceChange(fishDistance);
			}
		}
	}

	void OnChangeFishCondition(string fishCondition) {
		Networkm_fishCondition = fishCondition;
		
		// 로컬 플레이어에는 적용하지 않는다
		if(isLocalPlayer != true) {
			if(SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyFishConditionChange != null) {
				SingletonMonoBehaviour<BratetoNetworkPacketManager>.Instance.OnEnemyFishConditionChange(fishCondition);
			}
		}
	}

	void UNetVersion () {}

	/// <summary>
	/// Setter for the synced elapsed time; the fish setters below follow the same pattern with the
	/// next bit.
	/// </summary>
	public float Networkm_gameElapsedTime {								// SyncVar 쓰기 함수
		set {
			// Bits 1, 2, 4 and 8 must match the masks in OnSerialize and OnDeserialize; changing
			// one without the others breaks sync.
			uint syncVarDirtyBit = 1u << 0; 							// 32비트 쉬프트 연산

			// On a host the local client gets no OnDeserialize, so the hook is called here
			// directly. The guard stops the hook's own call back into this setter from running the
			// hook again.
			if(NetworkServer.localClientActive && !syncVarHookGuard) {	// 서버
				syncVarHookGuard = true;
				OnChangeTime(value);									// 변화가 있으면 hook함수 실행
				syncVarHookGuard = false;
			}
			// SetSyncVar stores the value and marks the bit dirty when it differs, so it goes out
			// in the next OnSerialize.
			SetSyncVar(value, ref m_gameElapsedTime, syncVarDirtyBit);	// 변화가 있는 변수 갱신
		}
		get { return m_gameElapsedTime; }
	}

	public int Networkm_fishHp {
		set {
			uint syncVarDirtyBit = 1u << 1;								// 32비트 쉬프트 연산

			if(NetworkServer.localClientActive && !syncVarHookGuard) {	// 서버
				syncVarHookGuard = true;
				OnChangeFishHp(value);									// 변화가 있으면 hook함수 실행
				syncVarHookGuard = false;
			}
			SetSyncVar(value, ref m_fishHp, syncVarDirtyBit);			// 변화가 있는 변수 갱신
		}
		get { return m_fishHp; }
	}

	public float Networkm_fishDistance {
		set {
			uint syncVarDirtyBit = 1u << 2;								// 32비트 쉬프트 연산

			if(NetworkServer.localClientActive && !syncVarHookGuard) {	// 서버
				syncVarHookGuard = true;
				OnChangeFishDistance(value);							// 변화가 있으면 hook함수 실행
				syncVarHookGuard = false;
			}
			SetSyncVar(value, ref m_fishDistance, syncVarDirtyBit);		// 변화가 있는 변수 갱신
		}
		get { return m_fishDistance; }
	}

	public string Networkm_fishCondition {
		set {
			uint syncVarDirtyBit = 1u << 3;								// 32비트 쉬프트 연산
			
			if(NetworkServer.localClientActive && !syncVarHookGuard) {	// 서버
				syncVarHookGuard = true;
				OnChangeFishCondition(value);							// 변화가 있으면 hook함수 실행
				syncVarHookGuard = false;
			}
			SetSyncVar(value, ref m_fishCondition, syncVarDirtyBit);	// 변화가 있는 변수 갱신
		}
		get { return m_fishCondition; }
	}
	
	#region Serialize/Deserialize
	// 우선 기능을 찾기위해 UNetWeaver를 참조해서 Serialize/Deserialize를 참조해서 나만의 코드를 만들 수 있다
	// 순서와 데이타형을 동일하게 만들지만 사용되는 지역변수는 달라도 된다
	public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
		// Initial or full state writes all four fields in a fixed order with no mask;
		// OnDeserialize's initialState branch must read the same order and types.
		if(forceAll) {
			writer.Write(m_gameElapsedTime);
			writer.WritePackedUInt32((uint)m_fishHp);
			writer.Write(m_fishDistance);
			writer.Write(m_fishCondition);
			return true;
		} else {
			// The dirty mask is written once, just before the first dirty field. With bits 0b0110
			// it writes mask 6, then the packed HP, then the distance.
			bool writeTData = false;
			if((base.syncVarDirtyBits & 1u) != 0u) {
				if(!writeTData) {
					writer.WritePackedUInt32(base.syncVarDirtyBits);
					writeTData = true;
				}
				writer.Write(m_gameElapsedTime);
			}
			if((base.syncVarDirtyBits & 2u) != 0u) {
				if(!writeTData) {
					writer.WritePackedUInt32(base.syncVarDirtyBits);
					writeTData = true;
				}
				writer.WritePackedUInt32((uint)m_fishHp);
			}
			if((base.syncVarDirtyBits & 4u) != 0u) {
				if(!writeTData) {
					writer.WritePackedUInt32(base.syncVarDirtyBits);
					writeTData = true;
				}
				writer.Write(m_fishDistance);
			}
			if((base.syncVarDirtyBits & 8u) != 0u) {
				if(!writeTData) {
					writer.WritePackedUInt32(base.syncVarDirtyBits);
					writeTData = true;
				}
				writer.Write(m_fishCondition);
			}

			// With nothing dirty, a zero mask is still written so the reader always finds one.
			if(!writeTData) {
				writer.WritePackedUInt32(base.syncVarDirtyBits);
			}
			// Returns whether any field was written.
			return writeTData;
		}
	}

	/// <summary>
	/// Initial state is assigned straight to the fields without hooks, so listeners get no change
	/// events for the first snapshot.
	/// </summary>
	public override void OnDeserialize(NetworkReader reader, bool initialState) {
		if(initialState) {
			m_gameElapsedTime = reader.ReadSingle();
			m_fishHp = (int) reader.ReadPackedUInt32();
			m_fishDistance = reader.ReadSingle();
			m_fishCondition = reader.ReadString();
		} else {
			// Reads the mask, then only the flagged fields in bit order, passing each to its hook,
			// which both stores it and notifies listeners.
			int num = (int)reader.ReadPackedUInt32();
			if((num & 1) != 0) { 
				OnChangeTime(reader.ReadSingle()); 
			}
			if((num & 2) != 0) {
				OnChangeFishHp((int) reader.ReadPackedUInt32()); 
			}
			if((num & 4) != 0) { 
				OnChangeFishDistance(reader.ReadSingle()); 
			}
			if((num & 8) != 0) { 
				OnChangeFishCondition(reader.ReadString()); 
			}
		}
	}
	#endregion
}
