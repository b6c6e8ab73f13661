// Stand-in for Unity's UnityEngine.Networking.NetworkClient and ClientScene (UNet HLAPI stand-in; see README): a client's link to the server (the host's own client in this process, others through a transport, see TcpTransport), its message handlers, the local players, and on a remote client the copies of the objects the server spawned (made from the player prefab, kept in step by the server's SyncVar changes).
using System.Collections.Generic;

namespace UnityEngine.Networking {
	public class NetworkClient {
		// Clients of one run of the engine (dropped with every object on EngineHost.Reset).
		internal sealed class ClientState {
			public readonly List<NetworkClient> m_clients = new List<NetworkClient>();
			public NetworkClient m_localClient;
			public readonly List<PlayerController> m_localPlayers = new List<PlayerController>();
			/// <summary>On a remote client: the server's objects by net id.</summary>
			public readonly Dictionary<uint, GameObject> m_objects = new Dictionary<uint, GameObject>();
		}

		private readonly Dictionary<short, NetworkMessageDelegate> m_handlers = new Dictionary<short, NetworkMessageDelegate>();
		private NetworkConnection m_connection;

		public NetworkClient() {
			State.m_clients.Add(this);
			m_handlers[SystemMsgType.ObjectSpawn] = OnObjectSpawn;
			m_handlers[SystemMsgType.ObjectDestroy] = OnObjectDestroy;
			m_handlers[SystemMsgType.UpdateVars] = OnUpdateVars;
		}

		/// <summary>What a remote client makes its copies of the server's objects from (the manager's player prefab).</summary>
		internal GameObject SpawnPrefab { get; set; }

		internal static ClientState State {
			get { return EngineServices.State<ClientState>(); }
		}

		/// <summary>True while any client exists (from its start until it is shut down).</summary>
		public static bool active {
			get { return State.m_clients.Count > 0; }
		}

		/// <summary>The host's own client, if this process hosts.</summary>
		internal static NetworkClient LocalClient {
			get { return State.m_localClient; }
		}

		public NetworkConnection connection {
			get { return m_connection; }
		}

		/// <summary>Replaces any handler already registered for that type.</summary>
		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) {
			m_handlers[msgType] = handler;
		}

		/// <summary>Sends the message to the server; false when not connected.</summary>
		public bool Send(short msgType, MessageBase msg) {
			if (m_connection == null) {
				Debug.LogError("NetworkClient Send when not connected to a server");
				return false;
			}
			return m_connection.Send(msgType, msg);
		}

		public void Disconnect() {
			if (m_connection != null) {
				m_connection.Disconnect();
			}
		}

		/// <summary>Disconnects and forgets the client.</summary>
		public void Shutdown() {
			Disconnect();
			ClientState state = State;
			state.m_clients.Remove(this);
			if (state.m_localClient == this) {
				state.m_localClient = null;
			}
		}

		/// <summary>Uses the connection to the server (made by the host's in-process link or a transport); the client hears of it on the next update.</summary>
		internal void Connect(NetworkConnection toServer, bool local) {
			NetworkLoop.Ensure();
			m_connection = toServer;
			toServer.SetHandlers(m_handlers);
			if (local) {
				State.m_localClient = this;
			}
			toServer.QueueSystemMessage(toServer.isConnected ? SystemMsgType.Connect : SystemMsgType.Disconnect);
		}

		/// <summary>A client whose server cannot be reached: it hears of the disconnect on the next update.</summary>
		internal void FailConnect() {
			var dead = new NetworkConnection();
			dead.Disconnect();
			Connect(dead, false);
		}

		// A server's object shown to this client: its copy is made and takes the server's state; the
		// client's own player becomes its local player.
		private void OnObjectSpawn(NetworkMessage netMsg) {
			uint netId = netMsg.reader.ReadPackedUInt32();
			bool isOwner = netMsg.reader.ReadBoolean();
			if (SpawnPrefab == null) {
				Debug.LogError("UNet: no prefab to spawn object " + netId + " from");
				return;
			}
			GameObject go = (GameObject)Object.Instantiate(SpawnPrefab, Vector3.zero, Quaternion.identity);
			State.m_objects[netId] = go;
			NetworkBehaviour[] behaviours = go.GetComponents<NetworkBehaviour>();
			foreach (NetworkBehaviour behaviour in behaviours) {
				behaviour.SetClientIdentity(new NetworkInstanceId(netId), isOwner, m_connection);
				behaviour.OnDeserialize(netMsg.reader, true);
			}
			foreach (NetworkBehaviour behaviour in behaviours) {
				behaviour.OnStartClient();
			}
			if (isOwner) {
				ClientScene.AddLocalPlayer(new PlayerController(go, 0));
				foreach (NetworkBehaviour behaviour in behaviours) {
					behaviour.OnStartLocalPlayer();
				}
			}
		}

		private void OnObjectDestroy(NetworkMessage netMsg) {
			uint netId = netMsg.reader.ReadPackedUInt32();
			GameObject go;
			if (State.m_objects.TryGetValue(netId, out go)) {
				State.m_objects.Remove(netId);
				State.m_localPlayers.RemoveAll(p => p.gameObject == go);
				Object.Destroy(go);
			}
		}

		// The server's SyncVar changes: each NetworkBehaviour reads its own (and calls its hooks).
		private void OnUpdateVars(NetworkMessage netMsg) {
			uint netId = netMsg.reader.ReadPackedUInt32();
			GameObject go;
			if (!State.m_objects.TryGetValue(netId, out go) || go == null) {
				return;
			}
			foreach (NetworkBehaviour behaviour in go.GetComponents<NetworkBehaviour>()) {
				behaviour.OnDeserialize(netMsg.reader, false);
			}
		}

		/// <summary>One network update of every client: handles what each received.</summary>
		internal static void UpdateClients() {
			foreach (NetworkClient client in new List<NetworkClient>(State.m_clients)) {
				if (client.m_connection != null) {
					client.m_connection.Pump();
				}
			}
		}
	}

	public class ClientScene {
		/// <summary>This client's players (on the host: the same objects the server spawned).</summary>
		public static List<PlayerController> localPlayers {
			get { return NetworkClient.State.m_localPlayers; }
		}

		/// <summary>Tells the server this client is ready for the game's objects.</summary>
		public static bool Ready(NetworkConnection conn) {
			if (conn == null) {
				return false;
			}
			conn.isReady = true;
			return conn.Send(SystemMsgType.Ready, new EmptyMessage());
		}

		/// <summary>Asks the server for a player for this client.</summary>
		public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId) {
			if (readyConn == null) {
				return false;
			}
			var msg = new AddPlayerMessage();
			msg.playerControllerId = playerControllerId;
			return readyConn.Send(SystemMsgType.AddPlayer, msg);
		}

		internal static void AddLocalPlayer(PlayerController controller) {
			NetworkClient.State.m_localPlayers.Add(controller);
		}

		/// <summary>Forgets the local players and removes the copies of the server's objects (when the client stops).</summary>
		internal static void Clear() {
			NetworkClient.ClientState state = NetworkClient.State;
			state.m_localPlayers.Clear();
			foreach (GameObject go in state.m_objects.Values) {
				if (go != null) {
					Object.Destroy(go);
				}
			}
			state.m_objects.Clear();
		}
	}
}
