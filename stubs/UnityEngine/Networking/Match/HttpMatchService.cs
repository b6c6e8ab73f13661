// Stand-in (no Unity counterpart) for Unity's online match service behind NetworkMatch (UNet stand-in; see README): the matches kept by the game-server stand-in at EngineHost.MatchServiceUrl, so that the Players of this machine find each other. Its calls (unet_create, unet_list, unet_join, unet_attributes, unet_drop) are the stand-in's own, posted as the game's calls are (form field "data", JSON); a reply is {code: 1000, ...} or {code, error}.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match {
	internal sealed class HttpMatchService : IMatchService {
		private const long Success = 1000;
		private static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		/// <summary>The host takes its clients on a port of its own (bound now, see TcpTransport), which the match records.</summary>
		public MatchInfo CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, int eloScore, out string error) {
			int port = TcpTransport.Instance.Bind();
			if (port <= 0) {
				error = "cannot take clients on 127.0.0.1";
				return null;
			}
			var packet = new Dictionary<string, object>();
			packet["name"] = matchName ?? string.Empty;
			packet["size"] = (long)matchSize;
			packet["advertise"] = matchAdvertise ? 1L : 0L;
			packet["password"] = matchPassword ?? string.Empty;
			packet["elo"] = (long)eloScore;
			packet["port"] = (long)port;
			JsonElement reply;
			if (!Call("unet_create", packet, out reply, out error)) {
				return null;
			}
			return new MatchInfo((NetworkID)reply.GetProperty("net_id").GetUInt64(), true, "127.0.0.1", port);
		}

		public MatchInfo JoinMatch(NetworkID netId, string matchPassword, out string error) {
			var packet = new Dictionary<string, object>();
			packet["net_id"] = (long)(ulong)netId;
			packet["password"] = matchPassword ?? string.Empty;
			JsonElement reply;
			if (!Call("unet_join", packet, out reply, out error)) {
				return null;
			}
			return new MatchInfo(netId, false, reply.GetProperty("address").GetString(), reply.GetProperty("port").GetInt32());
		}

		public List<MatchInfoSnapshot> ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatches, out string error) {
			var packet = new Dictionary<string, object>();
			packet["page"] = (long)startPageNumber;
			packet["page_size"] = (long)resultPageSize;
			packet["filter"] = matchNameFilter ?? string.Empty;
			packet["filter_private"] = filterOutPrivateMatches ? 1L : 0L;
			JsonElement reply;
			if (!Call("unet_list", packet, out reply, out error)) {
				return null;
			}
			var found = new List<MatchInfoSnapshot>();
			foreach (JsonElement match in reply.GetProperty("matches").EnumerateArray()) {
				found.Add(new MatchInfoSnapshot((NetworkID)match.GetProperty("net_id").GetUInt64(), match.GetProperty("current_size").GetInt32()));
			}
			return found;
		}

		public bool SetMatchAttributes(NetworkID netId, bool isListed, out string error) {
			var packet = new Dictionary<string, object>();
			packet["net_id"] = (long)(ulong)netId;
			packet["listed"] = isListed ? 1L : 0L;
			JsonElement reply;
			return Call("unet_attributes", packet, out reply, out error);
		}

		public void DropConnection(MatchInfo matchInfo) {
			var packet = new Dictionary<string, object>();
			packet["net_id"] = (long)(ulong)matchInfo.networkId;
			packet["host"] = matchInfo.IsHost ? 1L : 0L;
			JsonElement reply;
			string error;
			if (!Call("unet_drop", packet, out reply, out error)) {
				Debug.LogWarning("match service: unet_drop: " + error);
			}
		}

		/// <summary>Posts one call and waits for the reply (loopback, so briefly); false with the error when it fails.</summary>
		private static bool Call(string subUrl, Dictionary<string, object> packet, out JsonElement reply, out string error) {
			reply = default(JsonElement);
			string baseUrl = EngineHost.MatchServiceUrl;
			try {
				var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "data", JsonSerializer.Serialize(packet) } });
				string body;
				using (HttpResponseMessage response = s_http.PostAsync(baseUrl.TrimEnd('/') + "/" + subUrl, form).GetAwaiter().GetResult()) {
					body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) {
						error = subUrl + ": HTTP " + (int)response.StatusCode;
						return false;
					}
				}
				reply = JsonDocument.Parse(body).RootElement.Clone();
				long code = reply.GetProperty("code").GetInt64();
				if (code != Success) {
					JsonElement message;
					error = reply.TryGetProperty("error", out message) ? message.GetString() : subUrl + ": code " + code;
					return false;
				}
				error = string.Empty;
				return true;
			} catch (Exception e) {
				error = subUrl + ": " + e.Message;
				return false;
			}
		}
	}
}
