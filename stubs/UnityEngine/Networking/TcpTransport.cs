// Stand-in (no Unity counterpart) for the relay behind UNet's matches (UNet stand-in; see README): the link between the Players of this machine, over TCP on 127.0.0.1. The host takes clients on the port its match records (bound when the match is created); a packet travels as its length (4 bytes) and its bytes; a client's first packet names the match it joins. The network loop polls it once a frame, so everything runs on the frame thread.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking {
	internal sealed class TcpTransport {
		private TcpListener m_listener;
		private int m_port;
		private bool m_listening;
		private ulong m_matchId;
		private readonly List<TcpConnection> m_links = new List<TcpConnection>();

		/// <summary>The transport of this run of the engine.</summary>
		internal static TcpTransport Instance {
			get { return EngineServices.State<TcpTransport>(); }
		}

		/// <summary>The transport in use: with a match service at EngineHost.MatchServiceUrl, this run's; without one, none (only the host's own client connects, in this process).</summary>
		internal static TcpTransport Current {
			get { return string.IsNullOrEmpty(EngineHost.MatchServiceUrl) ? null : Instance; }
		}

		/// <summary>Binds the port the host will take clients on (a free one); 0 if none can be had.</summary>
		internal int Bind() {
			if (m_listener != null) {
				return m_port;
			}
			try {
				var listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				m_listener = listener;
				m_port = ((IPEndPoint)listener.LocalEndpoint).Port;
				return m_port;
			} catch (SocketException e) {
				Debug.LogError("UNet: cannot listen on 127.0.0.1: " + e.Message);
				return 0;
			}
		}

		/// <summary>Starts taking remote clients for a match this process hosts; each one it accepts is handed to NetworkServer.AddConnection.</summary>
		internal bool Listen(MatchInfo matchInfo) {
			if (Bind() <= 0) {
				return false;
			}
			m_matchId = (ulong)matchInfo.networkId;
			m_listening = true;
			return true;
		}

		/// <summary>Stops taking remote clients.</summary>
		internal void StopListening() {
			m_listening = false;
			if (m_listener != null) {
				m_listener.Stop();
				m_listener = null;
			}
			foreach (TcpConnection link in m_links.ToArray()) {
				if (!link.m_admitted) {
					link.Close();
					m_links.Remove(link);
				}
			}
		}

		/// <summary>A connection to the host of the match, or null if it cannot be reached.</summary>
		internal NetworkConnection Connect(MatchInfo matchInfo) {
			if (string.IsNullOrEmpty(matchInfo.address) || matchInfo.port <= 0) {
				return null;
			}
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try {
				socket.NoDelay = true;
				socket.Connect(IPAddress.Parse(matchInfo.address), matchInfo.port);
			} catch (SocketException e) {
				Debug.LogWarning("UNet: cannot reach the host of match " + matchInfo.networkId + ": " + e.Message);
				socket.Close();
				return null;
			}
			var link = new TcpConnection(socket, true);
			var hello = new NetworkWriter();
			hello.Write((uint)(ulong)matchInfo.networkId);
			hello.Write((uint)((ulong)matchInfo.networkId >> 32));
			link.SendFrame(hello.ToArray());
			m_links.Add(link);
			return link;
		}

		/// <summary>Takes new clients (a client counts once its first packet names this match), and hands every link what arrived.</summary>
		internal void Poll() {
			while (m_listener != null && m_listener.Pending()) {
				Socket socket = m_listener.AcceptSocket();
				socket.NoDelay = true;
				var link = new TcpConnection(socket, false);
				m_links.Add(link);
			}
			foreach (TcpConnection link in m_links.ToArray()) {
				foreach (byte[] frame in link.ReadFrames()) {
					if (link.m_admitted) {
						link.Receive(frame);
					} else if (IsHello(frame)) {
						link.m_admitted = true;
						NetworkServer.AddConnection(link);
					} else {
						// Not a client of this match (e.g. the match service checking that the host is up).
						link.Close();
						break;
					}
				}
				if (link.IsClosed) {
					m_links.Remove(link);
					if (link.m_admitted) {
						link.LinkLost();
					}
				}
			}
		}

		/// <summary>Closes every link (the engine is reset or the app ends).</summary>
		internal void Close() {
			StopListening();
			foreach (TcpConnection link in m_links) {
				link.Close();
			}
			m_links.Clear();
		}

		private bool IsHello(byte[] frame) {
			if (!m_listening || frame.Length != 8) {
				return false;
			}
			var reader = new NetworkReader(frame);
			ulong id = reader.ReadUInt32() | ((ulong)reader.ReadUInt32() << 32);
			return id == m_matchId;
		}
	}

	/// <summary>One end of a TCP link between two Players.</summary>
	internal sealed class TcpConnection : NetworkConnection {
		private readonly Socket m_socket;
		private byte[] m_buffer = new byte[256];
		private int m_count;
		private bool m_closed;
		/// <summary>On the host: the client has named the match; on a client: always.</summary>
		internal bool m_admitted;

		internal TcpConnection(Socket socket, bool admitted) {
			m_socket = socket;
			m_admitted = admitted;
		}

		internal bool IsClosed {
			get { return m_closed; }
		}

		protected override bool SendBytes(byte[] packet) {
			return SendFrame(packet);
		}

		protected override void CloseLink() {
			Close();
		}

		internal bool SendFrame(byte[] packet) {
			if (m_closed) {
				return false;
			}
			var frame = new byte[4 + packet.Length];
			BitConverter.TryWriteBytes(new Span<byte>(frame, 0, 4), packet.Length);
			Buffer.BlockCopy(packet, 0, frame, 4, packet.Length);
			try {
				m_socket.Send(frame);
				return true;
			} catch (Exception e) when (e is SocketException || e is ObjectDisposedException) {
				m_closed = true;
				return false;
			}
		}

		/// <summary>The whole packets that arrived; marks the link closed when the other end closed it.</summary>
		internal List<byte[]> ReadFrames() {
			var frames = new List<byte[]>();
			if (m_closed) {
				return frames;
			}
			try {
				int available;
				while ((available = m_socket.Available) > 0) {
					if (m_count + available > m_buffer.Length) {
						Array.Resize(ref m_buffer, Math.Max(m_buffer.Length * 2, m_count + available));
					}
					m_count += m_socket.Receive(m_buffer, m_count, available, SocketFlags.None);
				}
				if (m_socket.Poll(0, SelectMode.SelectRead) && m_socket.Available == 0) {
					m_closed = true;
				}
			} catch (Exception e) when (e is SocketException || e is ObjectDisposedException) {
				m_closed = true;
			}
			int start = 0;
			while (m_count - start >= 4) {
				int length = BitConverter.ToInt32(m_buffer, start);
				if (m_count - start - 4 < length) {
					break;
				}
				var frame = new byte[length];
				Buffer.BlockCopy(m_buffer, start + 4, frame, 0, length);
				frames.Add(frame);
				start += 4 + length;
			}
			if (start > 0) {
				Buffer.BlockCopy(m_buffer, start, m_buffer, 0, m_count - start);
				m_count -= start;
			}
			if (m_closed) {
				Close();
			}
			return frames;
		}

		/// <summary>The other end went away: this end's owner hears of it on its next update.</summary>
		internal void LinkLost() {
			if (isConnected) {
				ReceiveDisconnect();
			}
		}

		internal void Close() {
			if (m_socket.Connected && !m_closed) {
				try {
					m_socket.Shutdown(SocketShutdown.Both);
				} catch (SocketException) {
				}
			}
			m_closed = true;
			m_socket.Close();
		}
	}
}
