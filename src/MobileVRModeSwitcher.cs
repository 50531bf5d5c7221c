/*
 * Toggles Cardboard VR mode when a touch is held for StartLength plus Length seconds, showing a
 * filling image and a label naming the state the toggle will set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileVRModeSwitcher : MonoBehaviour
{
	public Image Image;

	public Text Text;

	public Camera LeftEye;

	public Camera RightEye;

	private float _time;

	private bool _blocked;

	public float Length = 1f;

	public float StartLength = 0.2f;

	private void Update()
	{
		if (Input.touchCount == 0)
		{
			// Lifting every finger clears the lock, so one continuous hold toggles only once.
			this._time = 0f;
			this._blocked = false;
		}
		else if (!this._blocked)
		{
			this._time += Time.deltaTime;
			if (this._time > this.Length + this.StartLength)
			{
				this.Switch();
				this._blocked = true;
				this._time = 0f;
			}
		}
		this.DrawUI();
	}

	private void DrawUI()
	{
		if (this._time <= this.StartLength)
		{
			this.Image.enabled = false;
			this.Text.enabled = false;
		}
		else
		{
			this.Text.text = (this.IsVREnabled() ? "VR\n<color=red>OFF</color>" : "VR\n<color=lime>ON</color>");
			// Fill runs from 0 to 1 over Length after the StartLength delay; with defaults, _time
			// 0.7 gives (0.7 - 0.2) / 1 = 0.5.
			this.Image.fillAmount = (this._time - this.StartLength) / this.Length;
			this.Image.enabled = true;
			this.Text.enabled = true;
		}
	}

	private bool IsVREnabled()
	{
		return Cardboard.SDK.VRModeEnabled;
	}

	private void Switch()
	{
		Cardboard.SDK.VRModeEnabled = !Cardboard.SDK.VRModeEnabled;
	}
}
