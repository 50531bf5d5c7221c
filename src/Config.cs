/*
 * Settings holder with default values for the static data location, profiling, console and assert
 * display, gesture and loading timeouts, the OVR mode and per-channel audio volumes.
 */
using UnityEngine;

public class Config {
	public string StaticDataSheetID = "YOUR_STATIC_DATA_SHEET_ID";

	public int ProfilerLevel = 0;

	public bool ShowConsole = true;

	public float NoOVRGestureTimeout = 5.0f;
	public float LoadingTimeout = 3.0f;

	public bool ShowAssertsMessageBoxes = true;

	public OVRSwitcher.OVRMode OVRMode;

	public float VoiceVolume = 1.0f;
	public float MusicVolume = 0.4f;
	public float UIVolume = 0.5f;

	public string FeedbackUrl = "http://feedback.example";
	public string StaticDataPath = "data";

	public string GooglePlayKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

}
