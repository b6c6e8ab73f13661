// Stand-in plug point (no Unity counterpart) for the UNet stand-in (see README): the link between players in different processes. With a match service at EngineHost.MatchServiceUrl it is TcpTransport (TCP on 127.0.0.1); without one, none, and only the host's own client connects (in this process).
namespace UnityEngine.Networking {
	internal interface IRemoteTransport {
		/// <summary>Starts taking remote clients for a match this process hosts; each one it accepts is handed to NetworkServer.AddConnection.</summary>
		bool Listen(Match.MatchInfo matchInfo);

		/// <summary>Stops taking remote clients.</summary>
		void StopListening();

		/// <summary>A connection to the host of the match (a NetworkConnection subclass that carries packets both ways), or null if it cannot be reached.</summary>
		NetworkConnection Connect(Match.MatchInfo matchInfo);
	}

	internal static class RemoteTransport {
		private static IRemoteTransport s_override;

		/// <summary>The transport in use; null: none (a client of a match hosted elsewhere cannot connect).</summary>
		internal static IRemoteTransport Current {
			get {
				if (s_override != null) {
					return s_override;
				}
				return string.IsNullOrEmpty(EngineHost.MatchServiceUrl) ? null : TcpTransport.Instance;
			}
			set { s_override = value; }
		}
	}
}
