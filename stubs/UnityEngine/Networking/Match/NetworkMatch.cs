// Stand-in for Unity's UnityEngine.Networking.Match.NetworkMatch (UNet HLAPI stand-in; see README): the match-maker client; each request is answered on a later frame by the match service (the game-server stand-in's at EngineHost.MatchServiceUrl, else one of this process; see MatchService.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match {
	public class NetworkMatch : MonoBehaviour {
		public delegate void BasicResponseDelegate(bool success, string extendedInfo);
		public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

		public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback) {
			return StartCoroutine(Answer(() => {
				string error;
				MatchInfo info = MatchServices.Current.CreateMatch(matchName, matchSize, matchAdvertise, matchPassword, eloScoreForMatch, out error);
				if (callback != null) {
					callback(info != null, error, info);
				}
			}));
		}

		public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback) {
			return StartCoroutine(Answer(() => {
				string error;
				MatchInfo info = MatchServices.Current.JoinMatch(netId, matchPassword, out error);
				if (callback != null) {
					callback(info != null, error, info);
				}
			}));
		}

		public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback) {
			return StartCoroutine(Answer(() => {
				string error;
				List<MatchInfoSnapshot> matches = MatchServices.Current.ListMatches(startPageNumber, resultPageSize, matchNameFilter, filterOutPrivateMatchesFromResults, out error);
				if (callback != null) {
					callback(matches != null, error, matches ?? new List<MatchInfoSnapshot>());
				}
			}));
		}

		public Coroutine SetMatchAttributes(NetworkID networkId, bool isListed, int requestDomain, BasicResponseDelegate callback) {
			return StartCoroutine(Answer(() => {
				string error;
				bool success = MatchServices.Current.SetMatchAttributes(networkId, isListed, out error);
				if (callback != null) {
					callback(success, error);
				}
			}));
		}

		/// <summary>Leaves the match (the host's leaving ends it); no answer is needed.</summary>
		internal void DropConnection(MatchInfo matchInfo) {
			MatchServices.Current.DropConnection(matchInfo);
		}

		// The service answers on the next frame, as a web request would.
		private IEnumerator Answer(Action answer) {
			yield return null;
			answer();
		}
	}
}
