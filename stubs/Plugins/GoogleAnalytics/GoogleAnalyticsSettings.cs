// Stand-in for the Google Analytics plug-in's settings asset (analytics stand-in; see README).
using UnityEngine;

/// <summary>The plug-in's settings: one instance, set by the game at start.</summary>
public class GoogleAnalyticsSettings : ScriptableObject {
	private static GoogleAnalyticsSettings m_instance;

	public string AppVersion;
	public bool IsTestingModeEnabled;

	public static GoogleAnalyticsSettings Instance {
		get {
			if (m_instance == null) {
				m_instance = ScriptableObject.CreateInstance<GoogleAnalyticsSettings>();
			}
			return m_instance;
		}
	}
}
