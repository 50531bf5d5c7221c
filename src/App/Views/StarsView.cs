/*
 * Presents an end-of-round star rating. After waiting TimeOffset seconds, ShowStars enables the
 * first starsCount of the five star images one at a time and waits for each image's animator
 * state, which has the image's name, to finish. It then writes the score counter and a random
 * rating text from static data. PlayParticles uses the last revealed star: it replaces any running
 * star sound and moves the particle effect to that star. HideStars turns all of these elements off
 * again.
 */
using System.Collections;

using Unity.Components.SoundsManager.Tools;
using Unity.Components.SoundsManager;

using UnityEngine;
using UnityEngine.UI;



namespace App.Views
{
	public class StarsView : ActiveComponent
	{
		public float TimeOffset;

		[Bind("Stars/NoStarsImage")] private Image _noStars;
		[Bind("Stars/StarsImage1")] private Image _stars1;
		[Bind("Stars/StarsImage2")] private Image _stars2;
		[Bind("Stars/StarsImage3")] private Image _stars3;
		[Bind("Stars/StarsImage4")] private Image _stars4;
		[Bind("Stars/StarsImage5")] private Image _stars5;
		[Bind("Stars/GoodJobText")] private Text _goodJobText;
		[Bind("Stars/CounterText")] private Text _counterText;
		[Bind("Stars/SurveyButtonFolder")] private Transform _feedbackButton;
		[Bind("Stars")] private Animator _mainAnim;
		[Bind("Stars/Particles")] private ParticleSystem _particles;


		/// <summary>
		/// Holds the index of the last star ShowStars revealed; PlayParticles uses it to pick both
		/// the sound and the particle position.
		/// </summary>
		private int _currentStarIndex;
		private IAudioSourceController _sound;

		/// <summary>
		/// OnInit fills this array in order, so index i holds star i+1.
		/// </summary>
		private Image[] _stars = new Image[5];

		protected override void OnInit()
		{
			BindContainer.BindObjects(this);

			_stars[0] = _stars1;
			_stars[1] = _stars2;
			_stars[2] = _stars3;
			_stars[3] = _stars4;
			_stars[4] = _stars5;
		}

		public void HideButtons()
		{
			if (_feedbackButton != null) {
				_feedbackButton.gameObject.SetActive(false);
			}
		}

		public IEnumerator ShowStars(int starsCount)
		{
			yield return new WaitForSeconds(TimeOffset);
			// Counts outside 0 to 5 are clamped: with 7 all five stars show, with -1 none do, and
			// the rating text is chosen for the clamped count.
			var fixedStarsCount = Mathf.Clamp(starsCount, 0, _stars.Length);

			_noStars.enabled = true;
			for (int i = 0; i < _stars.Length; i++)
			{
				var st = _stars[i];
				st.enabled = i < fixedStarsCount;

				if (st.enabled)
				{
					_currentStarIndex = i;
					yield return StartCoroutine(_mainAnim.WaitForAnimation(st.name));
				}
			}

			_counterText.text = string.Format("{0:00}/{1:00}", _model.ScoreValue, _staticData.Settings.TotalShots);
			var tid = _staticData.GetRandomStarText(fixedStarsCount);
			var text = string.Empty;
			_staticData.TryGetText(tid, out text);

			_goodJobText.text = text;
			
			_counterText.enabled = true;
			_goodJobText.enabled = true;
		}

		public void PlayParticles()
		{
			if (_sound != null)
			{
				_sound.Stop();
			}

			// The sound index is clamped to the available sounds, but the particle position below
			// uses the unclamped star index.
			var ind = Mathf.Clamp(_currentStarIndex, 0, SoundConfig.Stars.Length - 1);
			_sound = Sound.PlayUI(SoundConfig.Stars[ind]);

			_particles.Stop();
			_particles.Clear();
			_particles.transform.position = _stars[_currentStarIndex].transform.position;
			_particles.Play();
		}

		public void HideStars ()
		{
			_counterText.enabled = false;
			_goodJobText.enabled = false;
			_noStars.enabled = false;

			for (int i = 0; i < _stars.Length; i++)
			{
				_stars[i].enabled = false;
			}
		}

		public void ShowSurveyButton()
		{
			if (_feedbackButton != null) {
				_feedbackButton.gameObject.SetActiveRecursively(true);
			}
		}

		public void OnFeedbackButtonPress ()
		{
			Unity.Components.Logs.Log.Debug("stars view: feedback button pressed");

			Sound.PlayUI("UI/Oculus_Kiwok");

			_controller.OpenSurvey ();
		}
	}
}
