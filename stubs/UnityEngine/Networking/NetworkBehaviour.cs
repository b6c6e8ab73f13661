// Stand-in for Unity's UnityEngine.Networking.NetworkBehaviour, NetworkInstanceId and SyncVarAttribute (UNet HLAPI stand-in; see README): a networked script with its object's id and roles (server, local player), and the SyncVar bookkeeping (dirty bits) that OnSerialize reads.
using System;

namespace UnityEngine.Networking {
	[Serializable]
	public struct NetworkInstanceId : IEquatable<NetworkInstanceId> {
		private readonly uint m_value;

		public NetworkInstanceId(uint value) {
			m_value = value;
		}

		public uint Value {
			get { return m_value; }
		}

		public bool Equals(NetworkInstanceId other) {
			return m_value == other.m_value;
		}

		public override bool Equals(object obj) {
			return obj is NetworkInstanceId && Equals((NetworkInstanceId)obj);
		}

		public override int GetHashCode() {
			return (int)m_value;
		}

		public override string ToString() {
			return m_value.ToString();
		}
	}

	/// <summary>Marks a field kept in step from server to clients; hook names the method called with a new value.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute {
		public string hook;
	}

	public class NetworkBehaviour : MonoBehaviour {
		private NetworkInstanceId m_netId;
		private bool m_isServer;
		private bool m_isLocalPlayer;
		private NetworkConnection m_connectionToServer;
		private uint m_syncVarDirtyBits;
		private bool m_syncVarHookGuard;

		public NetworkInstanceId netId {
			get { return m_netId; }
		}

		public bool isServer {
			get { return m_isServer; }
		}

		public bool isLocalPlayer {
			get { return m_isLocalPlayer; }
		}

		/// <summary>On a client: its connection to the server (null on the server's copy of a remote player).</summary>
		public NetworkConnection connectionToServer {
			get { return m_connectionToServer; }
		}

		/// <summary>Set while a SyncVar hook runs on the host, so the hook's own assignment does not call it again.</summary>
		protected bool syncVarHookGuard {
			get { return m_syncVarHookGuard; }
			set { m_syncVarHookGuard = value; }
		}

		/// <summary>One bit per SyncVar changed since the server last sent this object's state.</summary>
		protected uint syncVarDirtyBits {
			get { return m_syncVarDirtyBits; }
		}

		/// <summary>Stores a SyncVar's new value and marks it changed (if it did change).</summary>
		protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit) {
			bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
			if (changed) {
				SetDirtyBit(dirtyBit);
				fieldValue = value;
			}
		}

		internal uint syncVarDirtyBitsValue {
			get { return m_syncVarDirtyBits; }
		}

		public void SetDirtyBit(uint dirtyBit) {
			m_syncVarDirtyBits |= dirtyBit;
		}

		public void ClearAllDirtyBits() {
			m_syncVarDirtyBits = 0u;
		}

		/// <summary>Writes the SyncVars (all of them, or the changed ones after their dirty bits); true if anything was written.</summary>
		public virtual bool OnSerialize(NetworkWriter writer, bool initialState) {
			if (!initialState) {
				writer.WritePackedUInt32(0u);
			}
			return false;
		}

		/// <summary>Reads what OnSerialize wrote.</summary>
		public virtual void OnDeserialize(NetworkReader reader, bool initialState) {
			if (!initialState) {
				reader.ReadPackedUInt32();
			}
		}

		public virtual void OnStartServer() {
		}

		public virtual void OnStartClient() {
		}

		/// <summary>Called on the client whose player this object is.</summary>
		public virtual void OnStartLocalPlayer() {
		}

		internal void SetServerIdentity(NetworkInstanceId netId) {
			m_netId = netId;
			m_isServer = true;
		}

		/// <summary>A remote client's copy of an object the server spawned.</summary>
		internal void SetClientIdentity(NetworkInstanceId netId, bool isLocalPlayer, NetworkConnection toServer) {
			m_netId = netId;
			m_isLocalPlayer = isLocalPlayer;
			m_connectionToServer = toServer;
		}

		internal void SetLocalPlayer(NetworkConnection toServer) {
			m_isLocalPlayer = true;
			m_connectionToServer = toServer;
		}
	}
}
