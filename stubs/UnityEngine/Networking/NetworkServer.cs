// Stand-in for Unity's UnityEngine.Networking.NetworkServer (UNet HLAPI stand-in; see README): the host's server in this process: its connections (the host's own client through an in-process link; others through a transport, see TcpTransport), message handlers, and the player objects it spawned, which it shows to its remote clients with their SyncVars.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking {
	public sealed class NetworkServer {
		// State of one run of the engine (dropped with every object on EngineHost.Reset).
		private sealed class ServerState {
			public bool m_active;
			public bool m_localClientActive;
			public readonly List<NetworkConnection> m_connections = new List<NetworkConnection>();
			public readonly Dictionary<short, NetworkMessageDelegate> m_handlers = new Dictionary<short, NetworkMessageDelegate>();
			public readonly Dictionary<uint, GameObject> m_objects = new Dictionary<uint, GameObject>();
			public uint m_nextNetId = 1;
			public int m_nextConnectionId = 1;
		}

		private NetworkServer() {
		}

		private static ServerState State {
			get { return EngineServices.State<ServerState>(); }
		}

		public static bool active {
			get { return State.m_active; }
		}

		/// <summary>True while the host's own client is connected to this server.</summary>
		public static bool localClientActive {
			get { return State.m_localClientActive; }
		}

		public static ReadOnlyCollection<NetworkConnection> connections {
			get { return State.m_connections.AsReadOnly(); }
		}

		/// <summary>Starts the server (and, for a match, lets the transport take remote clients).</summary>
		internal static bool Listen(Match.MatchInfo matchInfo) {
			ServerState state = State;
			if (state.m_active) {
				return true;
			}
			state.m_active = true;
			NetworkLoop.Ensure();
			if (matchInfo != null && TcpTransport.Current != null) {
				return TcpTransport.Current.Listen(matchInfo);
			}
			return true;
		}

		/// <summary>Closes every connection, destroys the objects it spawned and forgets its handlers.</summary>
		public static void Shutdown() {
			ServerState state = State;
			if (!state.m_active) {
				return;
			}
			if (TcpTransport.Current != null) {
				TcpTransport.Current.StopListening();
			}
			foreach (NetworkConnection conn in new List<NetworkConnection>(state.m_connections)) {
				conn.Disconnect();
			}
			foreach (GameObject go in state.m_objects.Values) {
				if (go != null) {
					Object.Destroy(go);
				}
			}
			state.m_connections.Clear();
			state.m_objects.Clear();
			state.m_handlers.Clear();
			state.m_active = false;
			state.m_localClientActive = false;
		}

		/// <summary>Replaces any handler already registered for that type.</summary>
		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) {
			State.m_handlers[msgType] = handler;
		}

		/// <summary>Sends the message to every connection (the host's own client too).</summary>
		public static bool SendToAll(short msgType, MessageBase msg) {
			bool result = true;
			foreach (NetworkConnection conn in State.m_connections) {
				result &= conn.Send(msgType, msg);
			}
			return result;
		}

		/// <summary>The object this server spawned with that id, or null.</summary>
		public static GameObject FindLocalObject(NetworkInstanceId netId) {
			GameObject go;
			if (State.m_objects.TryGetValue(netId.Value, out go) && go != null) {
				return go;
			}
			return null;
		}

		/// <summary>
		/// Makes the object the connection's player: it gets a network id and server role; on the
		/// host's own connection it is also the local player (the host's client shares the object).
		/// </summary>
		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId) {
			if (conn == null || player == null) {
				return false;
			}
			ServerState state = State;
			uint netId = state.m_nextNetId++;
			state.m_objects[netId] = player;
			var controller = new PlayerController(player, playerControllerId);
			conn.playerControllers.Add(controller);

			NetworkBehaviour[] behaviours = player.GetComponents<NetworkBehaviour>();
			foreach (NetworkBehaviour behaviour in behaviours) {
				behaviour.SetServerIdentity(new NetworkInstanceId(netId));
			}
			foreach (NetworkBehaviour behaviour in behaviours) {
				behaviour.OnStartServer();
			}
			if (conn.IsLocalClientEnd) {
				NetworkClient localClient = NetworkClient.LocalClient;
				NetworkConnection toServer = localClient != null ? localClient.connection : null;
				ClientScene.AddLocalPlayer(controller);
				foreach (NetworkBehaviour behaviour in behaviours) {
					behaviour.SetLocalPlayer(toServer);
				}
				foreach (NetworkBehaviour behaviour in behaviours) {
					behaviour.OnStartClient();
				}
				foreach (NetworkBehaviour behaviour in behaviours) {
					behaviour.OnStartLocalPlayer();
				}
			}
			// Remote clients see the new player (their own one as their local player).
			foreach (NetworkConnection remote in state.m_connections) {
				if (!remote.IsLocalClientEnd && remote.isReady) {
					SendSpawn(remote, netId, player, remote == conn);
				}
			}
			return true;
		}

		/// <summary>Destroys the players of a connection that left.</summary>
		public static void DestroyPlayersForConnection(NetworkConnection conn) {
			ServerState state = State;
			foreach (PlayerController controller in conn.playerControllers) {
				if (controller.gameObject == null) {
					continue;
				}
				foreach (KeyValuePair<uint, GameObject> pair in new List<KeyValuePair<uint, GameObject>>(state.m_objects)) {
					if (pair.Value == controller.gameObject) {
						state.m_objects.Remove(pair.Key);
						foreach (NetworkConnection remote in state.m_connections) {
							if (remote != conn && !remote.IsLocalClientEnd && remote.isReady) {
								var destroy = new NetworkWriter();
								destroy.WritePackedUInt32(pair.Key);
								remote.SendPacket(SystemMsgType.ObjectDestroy, destroy);
							}
						}
					}
				}
				Object.Destroy(controller.gameObject);
			}
			conn.playerControllers.Clear();
		}

		/// <summary>The client is ready: a remote one is shown the objects spawned so far.</summary>
		public static void SetClientReady(NetworkConnection conn) {
			if (conn.isReady) {
				return;
			}
			conn.isReady = true;
			if (!conn.IsLocalClientEnd) {
				foreach (KeyValuePair<uint, GameObject> pair in State.m_objects) {
					if (pair.Value != null) {
						SendSpawn(conn, pair.Key, pair.Value, false);
					}
				}
			}
		}

		// ObjectSpawn: net id, whether it is the receiver's own player, and every NetworkBehaviour's full state.
		private static void SendSpawn(NetworkConnection conn, uint netId, GameObject go, bool isOwner) {
			var writer = new NetworkWriter();
			writer.WritePackedUInt32(netId);
			writer.Write(isOwner);
			foreach (NetworkBehaviour behaviour in go.GetComponents<NetworkBehaviour>()) {
				behaviour.OnSerialize(writer, true);
			}
			conn.SendPacket(SystemMsgType.ObjectSpawn, writer);
		}

		/// <summary>Takes a new connection (the host's own client's, or a remote one from the transport); its owner hears of it on the next update.</summary>
		internal static void AddConnection(NetworkConnection conn) {
			ServerState state = State;
			if (conn.IsLocalClientEnd) {
				conn.connectionId = 0;
				state.m_localClientActive = true;
			} else {
				conn.connectionId = state.m_nextConnectionId++;
			}
			conn.SetHandlers(state.m_handlers);
			state.m_connections.Add(conn);
			conn.QueueSystemMessage(SystemMsgType.Connect);
		}

		/// <summary>One network update: handles what each connection received; a closed connection leaves after its disconnect is handled.</summary>
		internal static void Update() {
			ServerState state = State;
			if (!state.m_active) {
				return;
			}
			foreach (NetworkConnection conn in new List<NetworkConnection>(state.m_connections)) {
				conn.Pump();
				if (!conn.isConnected) {
					state.m_connections.Remove(conn);
					if (conn.IsLocalClientEnd) {
						state.m_localClientActive = false;
					}
				}
			}
			// Changed SyncVars reach the remote clients (UpdateVars: net id and every NetworkBehaviour's
			// changes); the host's client shares the objects, so it has them already.
			foreach (KeyValuePair<uint, GameObject> pair in state.m_objects) {
				if (pair.Value == null) {
					continue;
				}
				NetworkBehaviour[] behaviours = pair.Value.GetComponents<NetworkBehaviour>();
				bool dirty = false;
				foreach (NetworkBehaviour behaviour in behaviours) {
					dirty |= behaviour.syncVarDirtyBitsValue != 0u;
				}
				if (!dirty) {
					continue;
				}
				var writer = new NetworkWriter();
				writer.WritePackedUInt32(pair.Key);
				foreach (NetworkBehaviour behaviour in behaviours) {
					behaviour.OnSerialize(writer, false);
					behaviour.ClearAllDirtyBits();
				}
				foreach (NetworkConnection conn in state.m_connections) {
					if (!conn.IsLocalClientEnd && conn.isReady) {
						conn.SendPacket(SystemMsgType.UpdateVars, writer);
					}
				}
			}
		}
	}
}
