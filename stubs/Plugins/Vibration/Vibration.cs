// Stand-in for the Vibration helper script (device stand-in: a vibration is written to the log; see README).
using UnityEngine;

/// <summary>Vibrates the phone; here the device has no motor, so the request is logged.</summary>
public static class Vibration {
	public static void Vibrate(long milliseconds) {
		Debug.Log("Vibration: vibrate " + milliseconds + " ms");
	}
}
