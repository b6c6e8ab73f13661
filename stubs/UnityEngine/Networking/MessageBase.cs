// Stand-in for Unity's UnityEngine.Networking.MessageBase, NetworkMessage and NetworkMessageDelegate (UNet HLAPI stand-in; see README): a message writes itself into a NetworkWriter; the receiver gets its type, connection and a reader over its bytes.
namespace UnityEngine.Networking {
	public abstract class MessageBase {
		public virtual void Serialize(NetworkWriter writer) {
		}

		public virtual void Deserialize(NetworkReader reader) {
		}
	}

	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	public class NetworkMessage {
		public short msgType;
		public NetworkConnection conn;
		public NetworkReader reader;

		/// <summary>Reads the message body as a TMsg.</summary>
		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new() {
			TMsg msg = new TMsg();
			msg.Deserialize(reader);
			return msg;
		}
	}

	/// <summary>The engine's own message types (below the first free one, 48, where the game's start).</summary>
	internal static class SystemMsgType {
		internal const short Connect = 32;
		internal const short Disconnect = 33;
		internal const short Ready = 35;
		internal const short AddPlayer = 37;
		/// <summary>Server to remote client: an object to make (net id, own player?, full state).</summary>
		internal const short ObjectSpawn = 38;
		/// <summary>Server to remote client: an object to remove (net id).</summary>
		internal const short ObjectDestroy = 39;
		/// <summary>Server to remote client: changed SyncVars of an object (net id, changes).</summary>
		internal const short UpdateVars = 40;
	}

	/// <summary>Body of SystemMsgType.AddPlayer.</summary>
	internal sealed class AddPlayerMessage : MessageBase {
		public short playerControllerId;

		public override void Serialize(NetworkWriter writer) {
			writer.Write(playerControllerId);
		}

		public override void Deserialize(NetworkReader reader) {
			playerControllerId = reader.ReadInt16();
		}
	}

	/// <summary>A message with no body (connect, disconnect, ready).</summary>
	internal sealed class EmptyMessage : MessageBase {
	}
}
