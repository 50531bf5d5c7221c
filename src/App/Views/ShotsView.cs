/*
 * Shows or hides the shot counter and draws a value against a maximum, both as a fill fraction and
 * as two-digit text.
 */
using Unity.Components.SoundsManager;
using UnityEngine;
using UnityEngine.UI;

namespace App.Views
{

	public class ShotsView : ActiveComponent
	{

		[Bind("HelmetUI/ShotCounter")] private	Transform _baseObject;
		[Bind("ShotCounter/NewShotBar")] private Image	_counterProgress;
		[Bind("ShotCounter/NewShotCounter")] private Text _counterText;

		protected override void OnInit ()
		{
			BindContainer.BindObjects (this);
		}

		public void Hide ()
		{
			if (_baseObject.gameObject.activeInHierarchy) {
				_baseObject.gameObject.SetActive (false);
			}
		}

		public void Show ()
		{
			if (!_baseObject.gameObject.activeInHierarchy) {
				_baseObject.gameObject.SetActive (true);
			}
		}

		public void UpdateCounter (float val, float max)
		{
			// With val 3 and max 12 the fill is 0.25 and the text reads 03; any val below 0.1 is
			// treated as 0.1, so the fill stays above zero.
			var v = Mathf.Clamp (val, 0.1f, max);
			var f = v / max;

			_counterProgress.fillAmount = f;
			_counterText.text = string.Format ("{0:00}", v);
		}
	}
}
