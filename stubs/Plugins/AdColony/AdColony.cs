// Stand-in for the AdColony 2.x plug-in (ads stand-in: a configured zone always has a video ready, and a shown video reports that it finished; see README).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewarded video (V4VC) as on a phone where every configured zone has a video: ShowV4VC starts
/// it (OnVideoStarted on a later frame) and it plays to the end (OnVideoFinished(true) on the frame
/// after).
/// </summary>
public class AdColony : MonoBehaviour {
	public delegate void VideoStartedDelegate();

	public delegate void VideoFinishedDelegate(bool ad_shown);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;

	internal sealed class State {
		public readonly List<string> m_zones = new List<string>();
	}

	private static State Current {
		get { return EngineServices.State<State>(); }
	}

	public static void Configure(string app_version, string app_id, params string[] zone_ids) {
		State state = Current;
		if (zone_ids != null) {
			foreach (string zone in zone_ids) {
				if (!string.IsNullOrEmpty(zone) && !state.m_zones.Contains(zone)) {
					state.m_zones.Add(zone);
				}
			}
		}
		Debug.Log("AdColony (stand-in): configured app " + app_id + " version " + app_version + " zones " + string.Join(", ", state.m_zones));
	}

	public static bool IsV4VCAvailable(string zone_id) {
		return zone_id != null && Current.m_zones.Contains(zone_id);
	}

	public static bool ShowV4VC(bool popup_result, string zone_id) {
		if (!IsV4VCAvailable(zone_id)) {
			return false;
		}
		Debug.Log("AdColony (stand-in): showing a rewarded video of zone " + zone_id);
		EngineServices.Later(() => {
			if (OnVideoStarted != null) {
				OnVideoStarted();
			}
			EngineServices.Later(() => {
				Debug.Log("AdColony (stand-in): the video of zone " + zone_id + " finished");
				if (OnVideoFinished != null) {
					OnVideoFinished(true);
				}
			});
		});
		return true;
	}
}
