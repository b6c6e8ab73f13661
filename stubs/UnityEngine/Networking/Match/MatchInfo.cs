// Stand-in for Unity's UnityEngine.Networking.Match.MatchInfo and MatchInfoSnapshot (UNet HLAPI stand-in; see README): what the match service answers about a match.
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match {
	/// <summary>A match this client created or joined.</summary>
	public class MatchInfo {
		private readonly NetworkID m_networkId;
		private readonly bool m_isHost;
		private readonly string m_address;
		private readonly int m_port;

		internal MatchInfo(NetworkID networkId, bool isHost) : this(networkId, isHost, null, 0) {
		}

		internal MatchInfo(NetworkID networkId, bool isHost, string address, int port) {
			m_networkId = networkId;
			m_isHost = isHost;
			m_address = address;
			m_port = port;
		}

		public NetworkID networkId {
			get { return m_networkId; }
		}

		/// <summary>Where the match's host takes its clients (null for a match of this process only).</summary>
		public string address {
			get { return m_address; }
		}

		public int port {
			get { return m_port; }
		}

		/// <summary>Whether this client created the match (and hosts it).</summary>
		internal bool IsHost {
			get { return m_isHost; }
		}

		public override string ToString() {
			return "NetworkID: " + m_networkId + (m_address != null ? " host: " + m_address + ":" + m_port : string.Empty);
		}
	}

	/// <summary>A listed match, as ListMatches sees it.</summary>
	public class MatchInfoSnapshot {
		private readonly NetworkID m_networkId;
		private readonly int m_currentSize;

		internal MatchInfoSnapshot(NetworkID networkId, int currentSize) {
			m_networkId = networkId;
			m_currentSize = currentSize;
		}

		public NetworkID networkId {
			get { return m_networkId; }
		}

		/// <summary>Players in the match now (the host counts).</summary>
		public int currentSize {
			get { return m_currentSize; }
		}
	}
}
