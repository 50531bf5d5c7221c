/*
 * Controls the donation screen. OnInit binds its objects and hides it. Show activates the screen,
 * reports the opening to analytics and starts a dialog sequence from FromDialog to ToDialog, and
 * Hide deactivates it; the _active flag turns a repeated Show or Hide into a no-op. Pressing a
 * tier button locks all five buttons until the payments controller calls EnableButtons. Callers
 * wait on WaitForPlayPressed, which finishes on the first frame after the play-again button is
 * pressed.
 */
using Unity.Components.Logs;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace App.Views
{
	public class PromoView : ActiveComponent
	{
		[Bind("DonateScreen/Anchor")] private Transform 					_anchor; 
		[Bind("DonateScreen")] 				private Transform 				_object;
		[Bind("Donate1ButtonFolder/DonateButton")]	private Button 	_btn1;
		[Bind("Donate2ButtonFolder/DonateButton")]	private Button	_btn2;
		[Bind("Donate3ButtonFolder/DonateButton")]	private Button	_btn3;
		[Bind("Donate4ButtonFolder/DonateButton")]	private Button	_btn4;
		[Bind("PlayAgainButtonFolder/PlayAgainButton")]	private Button _btnPlayAgain;

		/// <summary>
		/// OnPlayAgainButtonPresed sets this flag, and both Show and the end of WaitForPlayPressed
		/// clear it.
		/// </summary>
		bool _isPlayPressed = false;

		public Transform Anchor
		{
			get {
				return _anchor;
			}
		}

		public string FromDialog;
		public string ToDialog;
		
		// Starts true so the Hide in OnInit deactivates the screen.
		bool _active = true;

		protected override void OnInit()
		{
			BindContainer.BindObjects(this);


			Hide();
		}

		public void Hide ()
		{
			if (!_active) {
				return;
			}


			_object.gameObject.SetActive(false);
			_active = false;
		}

		public void Show ()
		{
			if (_active) {
				return;
			}
			App.Stats.Analytics.RegisterNewProjectBannerOpened();

			_active = true;
			_isPlayPressed = false;
			_object.gameObject.SetActive(true);
			StartCoroutine(_controller.DialogsManager.PlayFromToDialogs(FromDialog, ToDialog));
		}

		public void PaymentButtonPressed (int tier)
		{
			DisableButtons ();
			Log.Debug("prmoview: payment button pressed tier={0}", tier);

			// EnableButtons is passed as the completion callback, so the buttons stay locked until
			// the payment flow invokes it.
			_controller.PaymentsController.StartPaymentProcess(tier, EnableButtons);
		}

		void DisableButtons() {
			_btn1.interactable = false;
			_btn2.interactable = false;
			_btn3.interactable = false;
			_btn4.interactable = false;
			_btnPlayAgain.interactable = false;
		}

		void EnableButtons () {
			_btn1.interactable = true;
			_btn2.interactable = true;
			_btn3.interactable = true;
			_btn4.interactable = true;
			_btnPlayAgain.interactable = true;
		}

		public void OnPlayAgainButtonPresed ()
		{
			Log.Debug("prmoview: play again button pressed");
			_controller.DialogsManager.BreakCurrentDialogs();
			_isPlayPressed = true;
		}

		public IEnumerator WaitForPlayPressed ()
		{
			do {
				yield return null;
			} while (!_isPlayPressed);
			// The flag is reset once the press has been consumed, so a later wait needs a fresh
			// press.
			_isPlayPressed = false;
		}
	}
}
