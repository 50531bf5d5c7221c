/*
 * Shows a looping radial fill while something loads: PlayLoading resets the bound image and
 * enables it, Update advances the fill every frame, and StopLoading empties and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Views
{
	public class LoadingBarView : ActiveComponent
	{
		[Bind("CameraUI/RadialProgress")]	private Image _radialProgress;

		public float FullBarTime = 1f;

		bool _isPlaying = false;
		float _currentValue = 0;
		float _time;

		protected override void OnInit ()
		{
			BindContainer.BindObjects (this);
		}

		public void PlayLoading (float time)
		{
			_currentValue = 0;
			_time = time;

			_isPlaying = true;
			_radialProgress.enabled = _isPlaying;
		}

		public void PlayLoading ()
		{
			PlayLoading (FullBarTime);
		}

		public void StopLoading ()
		{
			_isPlaying = false;
			_radialProgress.fillAmount = 0;
			_radialProgress.enabled = _isPlaying;
		}

		void Update ()
		{
			if (_isPlaying) {
				_radialProgress.enabled = true;

				_currentValue += Time.deltaTime / _time;
				
				// The fill wraps back to empty instead of stopping, so the bar keeps cycling until
				// StopLoading is called; with time 2, each full sweep takes two seconds.
				if (_currentValue >= 1) {
					_currentValue = 0;
				}

				_radialProgress.fillAmount = _currentValue;
			}
		}
	}
}
