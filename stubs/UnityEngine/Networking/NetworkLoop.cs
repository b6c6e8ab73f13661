// Stand-in helper (no Unity counterpart) for the UNet stand-in (see README): the network update, run once a frame by a hidden object kept across scenes (as the engine itself runs UNet's update, so a NetworkManager subclass may have an Update of its own): the transport takes in what arrived, then the server, then the clients handle it.
namespace UnityEngine.Networking {
	internal sealed class NetworkLoop : MonoBehaviour {
		private static NetworkLoop s_loop;
		// The transport the loop polled last, closed when the engine is reset.
		private static TcpTransport s_transport;

		/// <summary>Makes sure the loop runs (from the first server or client on).</summary>
		internal static void Ensure() {
			if (s_loop != null) {
				return;
			}
			var go = new GameObject("UNet");
			DontDestroyOnLoad(go);
			s_loop = go.AddComponent<NetworkLoop>();
		}

		private void Update() {
			s_transport = TcpTransport.Current;
			if (s_transport != null) {
				s_transport.Poll();
			}
			NetworkServer.Update();
			NetworkClient.UpdateClients();
		}

		/// <summary>The engine is reset (the app ends): its links to other Players close.</summary>
		internal static void Shutdown() {
			if (s_transport != null) {
				s_transport.Close();
				s_transport = null;
			}
		}
	}
}
