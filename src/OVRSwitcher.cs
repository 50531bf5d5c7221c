/*
 * Keeps a static mode chosen through Switch, which dispatches to ToOVR or ToCamera, and IsOVR
 * reads that mode together with device presence.
 */
using System.Xml.Serialization;
using Unity.Components.Logs;
using UnityEngine;

public class OVRSwitcher : MonoBehaviour
{
	public enum OVRMode
	{
		Auto,
		OVR,
		NoOVR
	}

	private static OVRSwitcher.OVRMode _mode;

	public static bool IsOVR()
	{
		// True only when the mode is Auto or OVR and a device is reported present.
		return OVRSwitcher._mode != OVRSwitcher.OVRMode.NoOVR && OVRSwitcher.IsDevicePresent();
	}

	private static bool IsDevicePresent()
	{
		return true;
	}

	/// <summary>
	/// Each access looks the object up by name with GameObject.Find, so it yields null when no
	/// active object has that name.
	/// </summary>
	public static GameObject CameraLeft
	{
		get
		{
			return GameObject.Find("CameraLeft");
		}
	}

	public static GameObject CameraRight
	{
		get
		{
			return GameObject.Find("CameraRight");
		}
	}

	public static GameObject OVRCameraController
	{
		get
		{
			return GameObject.Find("OVRCameraController");
		}
	}

	public static void Switch(OVRSwitcher.OVRMode Mode)
	{
		OVRSwitcher._mode = Mode;
		// Auto picks a path by device presence; the mode is stored before dispatch so IsOVR
		// already sees it.
		if (Mode == OVRSwitcher.OVRMode.Auto)
		{
			if (!OVRSwitcher.IsDevicePresent())
			{
				OVRSwitcher.ToCamera();
			}
			else
			{
				OVRSwitcher.ToOVR();
			}
		}
		else if (Mode == OVRSwitcher.OVRMode.NoOVR)
		{
			OVRSwitcher.ToCamera();
		}
		else if (Mode == OVRSwitcher.OVRMode.OVR)
		{
			OVRSwitcher.ToOVR();
		}
	}

	public static void ToOVR()
	{
		Log.Debug("swithcing to OVR...");
		Log.Debug("swithcing to OVR...done");
	}

	public static void ToCamera()
	{
		Log.Debug("swithcing to Standard Camera...");
		Log.Debug("swithcing to Standard Camera...done");
	}
}
