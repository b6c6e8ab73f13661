// Stand-in (no Unity counterpart) for Unity's online match service behind NetworkMatch (UNet stand-in; see README): the service interface and its plainest form, a list of the matches made in this process (HttpMatchService.cs: the one shared by the Players of this machine).
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match {
	internal interface IMatchService {
		MatchInfo CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, int eloScore, out string error);
		MatchInfo JoinMatch(NetworkID netId, string matchPassword, out string error);
		List<MatchInfoSnapshot> ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatches, out string error);
		bool SetMatchAttributes(NetworkID netId, bool isListed, out string error);
		/// <summary>A member leaves: the host's leaving ends the match, a client's frees its place.</summary>
		void DropConnection(MatchInfo matchInfo);
	}

	internal static class MatchServices {
		/// <summary>The match service at EngineHost.MatchServiceUrl (matches shared with other processes), else the matches of this process.</summary>
		internal static IMatchService Current {
			get {
				if (!string.IsNullOrEmpty(EngineHost.MatchServiceUrl)) {
					return EngineServices.State<HttpMatchService>();
				}
				return EngineServices.State<LocalMatchService>();
			}
		}
	}

	/// <summary>The matches made in this process (one run of the engine).</summary>
	internal sealed class LocalMatchService : IMatchService {
		private sealed class Entry {
			public NetworkID m_id;
			public string m_name;
			public uint m_size;
			public bool m_listed;
			public string m_password;
			public int m_members;
		}

		private readonly List<Entry> m_matches = new List<Entry>();
		private ulong m_nextId = 1;

		public MatchInfo CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, int eloScore, out string error) {
			if (matchSize < 2) {
				error = "match size must be at least 2";
				return null;
			}
			var entry = new Entry();
			entry.m_id = (NetworkID)m_nextId++;
			entry.m_name = matchName ?? string.Empty;
			entry.m_size = matchSize;
			entry.m_listed = matchAdvertise;
			entry.m_password = matchPassword ?? string.Empty;
			entry.m_members = 1;
			m_matches.Add(entry);
			error = string.Empty;
			return new MatchInfo(entry.m_id, true);
		}

		public MatchInfo JoinMatch(NetworkID netId, string matchPassword, out string error) {
			Entry entry = Find(netId);
			if (entry == null) {
				error = "match not found";
				return null;
			}
			if (entry.m_password != (matchPassword ?? string.Empty)) {
				error = "wrong password";
				return null;
			}
			if (entry.m_members >= entry.m_size) {
				error = "match full";
				return null;
			}
			entry.m_members++;
			error = string.Empty;
			return new MatchInfo(entry.m_id, false);
		}

		public List<MatchInfoSnapshot> ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatches, out string error) {
			var found = new List<MatchInfoSnapshot>();
			int skip = startPageNumber * resultPageSize;
			foreach (Entry entry in m_matches) {
				if (!entry.m_listed) {
					continue;
				}
				if (!string.IsNullOrEmpty(matchNameFilter) && entry.m_name.IndexOf(matchNameFilter, System.StringComparison.OrdinalIgnoreCase) < 0) {
					continue;
				}
				bool isPrivate = entry.m_password.Length > 0;
				if (filterOutPrivateMatches && isPrivate) {
					continue;
				}
				if (skip > 0) {
					skip--;
					continue;
				}
				if (found.Count >= resultPageSize) {
					break;
				}
				found.Add(new MatchInfoSnapshot(entry.m_id, entry.m_members));
			}
			error = string.Empty;
			return found;
		}

		public bool SetMatchAttributes(NetworkID netId, bool isListed, out string error) {
			Entry entry = Find(netId);
			if (entry == null) {
				error = "match not found";
				return false;
			}
			entry.m_listed = isListed;
			error = string.Empty;
			return true;
		}

		public void DropConnection(MatchInfo matchInfo) {
			Entry entry = Find(matchInfo.networkId);
			if (entry == null) {
				return;
			}
			if (matchInfo.IsHost) {
				m_matches.Remove(entry);
			} else if (entry.m_members > 0) {
				entry.m_members--;
			}
		}

		private Entry Find(NetworkID netId) {
			foreach (Entry entry in m_matches) {
				if (entry.m_id == netId) {
					return entry;
				}
			}
			return null;
		}
	}
}
