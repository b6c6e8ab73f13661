// Stand-in for Unity's UnityEngine.Networking.NetworkManager (UNet HLAPI stand-in; see README): runs a match-made game: host (server plus its own client in this process) or client (of a host in another process, through the transport, see TcpTransport), with Unity's virtual callbacks. The network update runs on its own (NetworkLoop).
using System;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking {
	public class NetworkManager : MonoBehaviour {
		public static NetworkManager singleton;

		[NonSerialized] public NetworkClient client;
		[NonSerialized] public NetworkMatch matchMaker;
		[NonSerialized] public MatchInfo matchInfo;
		[NonSerialized] public bool isNetworkActive;
		public string matchName = "default";
		public uint matchSize = 4;

		// Serialized as in Unity, so a scene can name the player prefab: m_PlayerPrefab = <prefab>.
		[SerializeField] private GameObject m_PlayerPrefab;
		[SerializeField] private bool m_DontDestroyOnLoad = true;
		[SerializeField] private bool m_AutoCreatePlayer = true;

		public bool dontDestroyOnLoad {
			get { return m_DontDestroyOnLoad; }
			set { m_DontDestroyOnLoad = value; }
		}

		/// <summary>Players on the server, over all its connections (the host's own included).</summary>
		public int numPlayers {
			get {
				int count = 0;
				foreach (NetworkConnection conn in NetworkServer.connections) {
					foreach (PlayerController controller in conn.playerControllers) {
						if (controller.IsValid) {
							count++;
						}
					}
				}
				return count;
			}
		}

		private void Awake() {
			InitializeSingleton();
		}

		private void InitializeSingleton() {
			if (singleton == this) {
				return;
			}
			if (m_DontDestroyOnLoad) {
				if (singleton != null) {
					// Another manager came through a scene change: this one goes.
					Destroy(gameObject);
					return;
				}
				singleton = this;
				if (transform.parent == null) {
					DontDestroyOnLoad(gameObject);
				}
			} else {
				singleton = this;
			}
		}

		// --- match maker ---

		public void StartMatchMaker() {
			InitializeSingleton();
			if (matchMaker == null) {
				matchMaker = gameObject.AddComponent<NetworkMatch>();
			}
		}

		/// <summary>Leaves the current match and removes the match maker.</summary>
		public void StopMatchMaker() {
			if (matchMaker != null && matchInfo != null) {
				matchMaker.DropConnection(matchInfo);
			}
			if (matchMaker != null) {
				Destroy(matchMaker);
				matchMaker = null;
			}
			matchInfo = null;
		}

		// --- starting and stopping ---

		/// <summary>Starts the server and the host's own client on it.</summary>
		public virtual NetworkClient StartHost(MatchInfo info) {
			OnStartHost();
			matchInfo = info;
			if (!StartServer(info)) {
				return null;
			}
			NetworkClient localClient = ConnectLocalClient();
			OnStartClient(localClient);
			return localClient;
		}

		public bool StartServer(MatchInfo info) {
			InitializeSingleton();
			OnStartServer();
			matchInfo = info;
			if (!NetworkServer.Listen(info)) {
				return false;
			}
			RegisterServerMessages();
			isNetworkActive = true;
			return true;
		}

		/// <summary>Connects a client to the host of the match (needs a transport; without one the client is told it disconnected).</summary>
		public NetworkClient StartClient(MatchInfo info) {
			InitializeSingleton();
			matchInfo = info;
			isNetworkActive = true;
			client = new NetworkClient();
			client.SpawnPrefab = m_PlayerPrefab;
			RegisterClientMessages(client);
			NetworkConnection toServer = TcpTransport.Current != null && info != null ? TcpTransport.Current.Connect(info) : null;
			if (toServer != null) {
				client.Connect(toServer, false);
			} else {
				client.FailConnect();
			}
			OnStartClient(client);
			return client;
		}

		public void StopHost() {
			OnStopHost();
			StopServer();
			StopClient();
		}

		public void StopServer() {
			if (!NetworkServer.active) {
				return;
			}
			OnStopServer();
			NetworkServer.Shutdown();
			isNetworkActive = false;
		}

		public void StopClient() {
			OnStopClient();
			if (client != null) {
				client.Shutdown();
				client = null;
			}
			foreach (PlayerController controller in ClientScene.localPlayers) {
				if (controller.gameObject != null) {
					Destroy(controller.gameObject);
				}
			}
			ClientScene.Clear();
			isNetworkActive = false;
		}

		private NetworkClient ConnectLocalClient() {
			LocalConnection serverEnd;
			LocalConnection clientEnd;
			LocalConnection.MakePair(out serverEnd, out clientEnd);
			client = new NetworkClient();
			RegisterClientMessages(client);
			client.Connect(clientEnd, true);
			NetworkServer.AddConnection(serverEnd);
			return client;
		}

		private void RegisterServerMessages() {
			NetworkServer.RegisterHandler(SystemMsgType.Connect, msg => OnServerConnect(msg.conn));
			NetworkServer.RegisterHandler(SystemMsgType.Disconnect, msg => OnServerDisconnect(msg.conn));
			NetworkServer.RegisterHandler(SystemMsgType.Ready, msg => OnServerReady(msg.conn));
			NetworkServer.RegisterHandler(SystemMsgType.AddPlayer, msg => {
				AddPlayerMessage add = msg.ReadMessage<AddPlayerMessage>();
				OnServerAddPlayer(msg.conn, add.playerControllerId);
			});
		}

		private void RegisterClientMessages(NetworkClient networkClient) {
			networkClient.RegisterHandler(SystemMsgType.Connect, msg => OnClientConnect(msg.conn));
			networkClient.RegisterHandler(SystemMsgType.Disconnect, msg => OnClientDisconnect(msg.conn));
		}

		// --- server callbacks ---

		public virtual void OnServerConnect(NetworkConnection conn) {
		}

		/// <summary>A client left: its players are destroyed.</summary>
		public virtual void OnServerDisconnect(NetworkConnection conn) {
			NetworkServer.DestroyPlayersForConnection(conn);
		}

		public virtual void OnServerReady(NetworkConnection conn) {
			NetworkServer.SetClientReady(conn);
		}

		/// <summary>Spawns the player prefab as the connection's player.</summary>
		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) {
			if (m_PlayerPrefab == null) {
				Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
				return;
			}
			GameObject player = (GameObject)Instantiate(m_PlayerPrefab, Vector3.zero, Quaternion.identity);
			NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
		}

		// --- client callbacks ---

		/// <summary>Connected: the client gets ready and asks for its player.</summary>
		public virtual void OnClientConnect(NetworkConnection conn) {
			ClientScene.Ready(conn);
			if (m_AutoCreatePlayer) {
				ClientScene.AddPlayer(conn, 0);
			}
		}

		/// <summary>Lost the server: the client stops.</summary>
		public virtual void OnClientDisconnect(NetworkConnection conn) {
			StopClient();
		}

		// --- start / stop callbacks ---

		public virtual void OnStartHost() {
		}

		public virtual void OnStartServer() {
		}

		public virtual void OnStartClient(NetworkClient client) {
		}

		public virtual void OnStopServer() {
		}

		public virtual void OnStopClient() {
		}

		public virtual void OnStopHost() {
		}

		// --- match maker callbacks ---

		/// <summary>A created match is hosted here.</summary>
		public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo) {
			if (success) {
				StartHost(matchInfo);
			} else {
				Debug.LogError("Create Failed:" + extendedInfo);
			}
		}

		/// <summary>A joined match is played as its host's client.</summary>
		public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo) {
			if (success) {
				StartClient(matchInfo);
			} else {
				Debug.LogError("Join Failed:" + extendedInfo);
			}
		}

		public virtual void OnDestroyMatch(bool success, string extendedInfo) {
			if (!success) {
				Debug.LogError("Failed to destroy match: " + extendedInfo);
			}
		}

		public virtual void OnSetMatchAttributes(bool success, string extendedInfo) {
			if (!success) {
				Debug.LogError("Failed to set match attributes: " + extendedInfo);
			}
		}
	}
}
