/*
 * Creates the sub-views and initialises each with the same model, controller and data, subscribes
 * to the model's state and shot-count events, and turns each state change into a coroutine over
 * the sub-views. A counter marks the newest transition, so WaitForStateTransition ends only when
 * that newest one does. The remaining public methods forward to the promo, stars, start menu and
 * bullets views, or set the aim image and target materials.
 */
using System;
using System.Collections;
using App.Data;
using Unity.Components.Events;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace App.Views
{
	/// <summary>
	/// Follows the model: each state change plays its transition on the sub-views, and the
	/// controller waits for the last one to end.
	/// </summary>
	public class View : ActiveComponent
	{
		/// <summary>
		/// Filled by BindObjects from the CameraUI/Aim object that GameScene builds; the null
		/// checks below cover a scene without it.
		/// </summary>
		[Bind("CameraUI/Aim")] private Image _aim;

		public Material ActivatedMaterial;
		public Material ChargedMaterial;

		StartMenuView _startMenu;
		StarsView _stars;
		ShotsView _shots;
		PromoView _promo;
		LoadingBarView _loadingBar;
		BulletsView _bullets;

		int _transitionIndex;
		/// <summary>
		/// True at start, so waiting before any state change returns at once.
		/// </summary>
		bool _isTransitionDone = true;

		public LoadingBarView LoadingBar
		{
			get { return _loadingBar; }
		}

		protected override void OnInit()
		{
			BindContainer.BindObjects(this);

			_startMenu = InitSubView<StartMenuView>();
			_stars = InitSubView<StarsView>();
			_shots = InitSubView<ShotsView>();
			_promo = InitSubView<PromoView>();
			_loadingBar = InitSubView<LoadingBarView>();
			// Found, but not initialised like the other sub-views.
			_bullets = Accessor.FindOrCreate<BulletsView>();

			// Subscribed last, once every sub-view the handlers use exists.
			_model.StateChanged += OnStateChanged;
			_model.ShotsCounterChanged += OnShotsCounterChanged;
		}

		T InitSubView<T>() where T : ActiveComponent
		{
			var subView = Accessor.FindOrCreate<T>();
			subView.Init(_model, this, _controller, _staticData);
			return subView;
		}

		void OnStateChanged(ScenarioState old, ScenarioState state)
		{
			_isTransitionDone = false;
			// Example: changes 1 and 2 arrive in quick succession; when 1 ends, its index differs
			// from 2, so the flag stays false until 2 ends.
			StartCoroutine(PlayTransition(state, ++_transitionIndex));
		}

		IEnumerator PlayTransition(ScenarioState state, int index)
		{
			yield return StartCoroutine(Transition(state));
			// Only the last transition started marks the wait as done.
			if (index == _transitionIndex)
				_isTransitionDone = true;
		}

		/// <summary>
		/// States without a case, WaitingForNod and MovingToGameplay, finish at once; StartMenu
		/// ends only after Play is pressed.
		/// </summary>
		IEnumerator Transition(ScenarioState state)
		{
			switch (state)
			{
				case ScenarioState.Loading:
					_loadingBar.PlayLoading();
					break;
				case ScenarioState.StartMenu:
					_loadingBar.StopLoading();
					_stars.HideStars();
					_shots.Hide();
					yield return StartCoroutine(_startMenu.PlayInit());
					yield return StartCoroutine(_startMenu.WaitForPlayPressed());
					break;
				case ScenarioState.Initialization:
					yield return StartCoroutine(_startMenu.PlayHideAnim());
					break;
				case ScenarioState.Gameplay:
					_shots.Show();
					break;
				case ScenarioState.MovingToExit:
					_shots.Hide();
					break;
				case ScenarioState.Completed:
					yield return StartCoroutine(_stars.ShowStars(_model.StarsCount));
					break;
				case ScenarioState.Feedback:
					_stars.ShowSurveyButton();
					break;
			}
		}

		public IEnumerator WaitForStateTransition()
		{
			while (!_isTransitionDone)
				yield return null;
		}

		void OnShotsCounterChanged()
		{
			_shots.UpdateCounter(_model.Shots, _staticData.Settings.TotalShots);
		}

		public IEnumerator ShowPromo()
		{
			_promo.Show();
			yield return StartCoroutine(_promo.WaitForPlayPressed());
		}

		public void HidePromo()
		{
			_promo.Hide();
		}

		public IEnumerator PlayFadeOut()
		{
			_stars.HideStars();
			yield return StartCoroutine(_startMenu.PlayReturnOfBackground());
		}

		public void DrawShot(Target target, Action<Target> done)
		{
			// The bullets' callback argument is dropped: done gets the target, and EventHelper
			// ignores a null done.
			_bullets.DrawShot(target.transform, t => EventHelper.Invoke(done, target));
		}

		public void DrawCharge(Target from, Target to, Action<Target> done)
		{
			_bullets.DrawCharge(from.transform, to.transform, t => EventHelper.Invoke(done, to));
		}

		public void DrawActivatedMaterial(Renderer renderer)
		{
			if (renderer != null && ActivatedMaterial != null)
				renderer.material = ActivatedMaterial;
		}

		public void DrawChargedMaterial(Renderer renderer)
		{
			if (renderer != null && ChargedMaterial != null)
				renderer.material = ChargedMaterial;
		}

		public void UpdateTargetProgress(bool visible, float progress)
		{
			if (_aim != null)
				_aim.fillAmount = visible ? progress : 0;
		}

		public void HideAim()
		{
			if (_aim != null)
				_aim.enabled = false;
		}

		public void HideAllButtons()
		{
			_startMenu.HideButtons();
			_stars.HideButtons();
		}
	}
}
