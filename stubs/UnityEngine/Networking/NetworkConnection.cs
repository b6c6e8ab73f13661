// Stand-in for Unity's UnityEngine.Networking.NetworkConnection and PlayerController (UNet HLAPI stand-in; see README): one end of a link; packets (message type + body) it receives wait in a queue until the next network update hands them to the owner's handlers.
using System.Collections.Generic;

namespace UnityEngine.Networking {
	public class NetworkConnection {
		public int hostId = -1;
		public int connectionId = -1;
		public bool isReady;

		private readonly List<PlayerController> m_playerControllers = new List<PlayerController>();
		private readonly Queue<byte[]> m_incoming = new Queue<byte[]>();
		private Dictionary<short, NetworkMessageDelegate> m_handlers = new Dictionary<short, NetworkMessageDelegate>();
		private bool m_connected = true;

		public List<PlayerController> playerControllers {
			get { return m_playerControllers; }
		}

		public bool isConnected {
			get { return m_connected; }
		}

		/// <summary>Sends the message to the other end (it is handled there on its next network update).</summary>
		public virtual bool Send(short msgType, MessageBase msg) {
			var body = new NetworkWriter();
			if (msg != null) {
				msg.Serialize(body);
			}
			return SendPacket(msgType, body);
		}

		/// <summary>Sends an engine message whose body is already written.</summary>
		internal bool SendPacket(short msgType, NetworkWriter body) {
			if (!m_connected) {
				return false;
			}
			var writer = new NetworkWriter();
			writer.Write(msgType);
			byte[] bytes = body.ToArray();
			foreach (byte b in bytes) {
				writer.Write(b);
			}
			return SendBytes(writer.ToArray());
		}

		/// <summary>Closes the link; the other end is told (its disconnect handler runs on its next update).</summary>
		public virtual void Disconnect() {
			if (!m_connected) {
				return;
			}
			m_connected = false;
			CloseLink();
		}

		/// <summary>Runs the handler registered for the message's type; false if there is none.</summary>
		public bool InvokeHandler(NetworkMessage netMsg) {
			NetworkMessageDelegate handler;
			if (!m_handlers.TryGetValue(netMsg.msgType, out handler) || handler == null) {
				return false;
			}
			handler(netMsg);
			return true;
		}

		public override string ToString() {
			return "hostId: " + hostId + " connectionId: " + connectionId + " isReady: " + isReady;
		}

		// --- the link; a transport between processes subclasses NetworkConnection and overrides these ---

		/// <summary>Hands one packet to the other end. A connection without a link drops it.</summary>
		protected virtual bool SendBytes(byte[] packet) {
			return false;
		}

		/// <summary>Tells the other end that this end closed.</summary>
		protected virtual void CloseLink() {
		}

		/// <summary>Whether this is the server's end of the host's own (in-process) client.</summary>
		internal virtual bool IsLocalClientEnd {
			get { return false; }
		}

		/// <summary>A packet from the other end; handled on the next update.</summary>
		internal void Receive(byte[] packet) {
			m_incoming.Enqueue(packet);
		}

		/// <summary>The other end closed: this end closes too, and its owner's disconnect handler runs on the next update.</summary>
		internal void ReceiveDisconnect() {
			m_connected = false;
			QueueSystemMessage(SystemMsgType.Disconnect);
		}

		internal void QueueSystemMessage(short msgType) {
			var writer = new NetworkWriter();
			writer.Write(msgType);
			m_incoming.Enqueue(writer.ToArray());
		}

		/// <summary>The owner's (server's or client's) handler table.</summary>
		internal void SetHandlers(Dictionary<short, NetworkMessageDelegate> handlers) {
			m_handlers = handlers;
		}

		/// <summary>Handles the packets queued before this call (those queued meanwhile wait for the next update).</summary>
		internal void Pump() {
			int count = m_incoming.Count;
			for (int i = 0; i < count && m_incoming.Count > 0; i++) {
				byte[] packet = m_incoming.Dequeue();
				var reader = new NetworkReader(packet);
				var netMsg = new NetworkMessage();
				netMsg.msgType = reader.ReadInt16();
				netMsg.conn = this;
				netMsg.reader = reader;
				if (!InvokeHandler(netMsg) && netMsg.msgType >= 48) {
					Debug.LogError("Unknown message ID " + netMsg.msgType + " connId:" + connectionId);
				}
			}
		}
	}

	/// <summary>One end of the host's link to its own client, inside this process.</summary>
	internal sealed class LocalConnection : NetworkConnection {
		private readonly bool m_serverEnd;
		private LocalConnection m_peer;

		private LocalConnection(bool serverEnd) {
			m_serverEnd = serverEnd;
			connectionId = 0;
			hostId = -1;
		}

		/// <summary>A linked pair: the server's end and the client's end.</summary>
		internal static void MakePair(out LocalConnection serverEnd, out LocalConnection clientEnd) {
			serverEnd = new LocalConnection(true);
			clientEnd = new LocalConnection(false);
			serverEnd.m_peer = clientEnd;
			clientEnd.m_peer = serverEnd;
		}

		internal override bool IsLocalClientEnd {
			get { return m_serverEnd; }
		}

		protected override bool SendBytes(byte[] packet) {
			if (m_peer == null || !m_peer.isConnected) {
				return false;
			}
			m_peer.Receive(packet);
			return true;
		}

		protected override void CloseLink() {
			if (m_peer != null && m_peer.isConnected) {
				m_peer.ReceiveDisconnect();
			}
		}
	}

	public class PlayerController {
		public short playerControllerId = -1;
		public GameObject gameObject;

		internal PlayerController(GameObject go, short playerControllerId) {
			gameObject = go;
			this.playerControllerId = playerControllerId;
		}

		public bool IsValid {
			get { return playerControllerId != -1; }
		}
	}
}
