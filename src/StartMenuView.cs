/*
 * Runs the start menu: its intro and exit animations, the menu buttons, and a wait for the play
 * button. PlayInit hides the UI until the "Init" animation ends and then shows it; on first launch
 * the survey and donate buttons stay hidden, and the thank-you text appears only for premium
 * users. PlayHideAnim starts the background fade and the "HideScheme" animation and blocks for
 * HideAnimBlockTime seconds, while PlayReturnOfBackground brings the background back. Callers wait
 * on WaitForPlayPressed, which returns after the next press and plays the button's pressed
 * animation.
 */
using System.Collections;
using Unity.Components.Logs;
using Unity.Components.SoundsManager;
using UnityEngine;
using UnityEngine.UI;

public class StartMenuView : ActiveComponent
{
	const string SUBS_KEY = "R1_SETTINGS_SUBS";
	const string DIALOGS_KEY = "R1_DIALOGS_SUBS";
	
	public bool EDITOR_SKIP_DIALOGS;
    
    [Bind("StartMenu")]				private Transform	_baseObject;
    [Bind("StartMenuUI")]			private Transform	_uiObject;
	[Bind("StartMenuBackground")] 	private Animator	_backgroundAnim;
	/// <summary>
	/// "StartMenu" is bound twice, once as a Transform and once as its Animator, because
	/// BindObjects resolves each field separately.
	/// </summary>
	[Bind("StartMenu")] 			private Animator	_mainAnim;
    [Bind("PlayButton")] 			private Animator	_btnAnim;
    [Bind("StartMenuUI/PlayButtonFolder")]	private Transform _playButton;
    [Bind("StartMenuUI/SurveyButtonFolder")]	private Transform _surveyButton;
	[Bind("StartMenuUI/DonateButtonFolder")]	private Transform _donateButton;
	[Bind("StartMenuUI/ThankYouText")]			private Transform _thankYouText;
    
    bool _isPlayPressed = false;
	public float HideAnimBlockTime = 3f;
	bool _isTogglesAvailable;

	protected override void OnInit()
    {
		Log.Debug("loadingview init");

		BindContainer.BindObjects(this);
       
		_isTogglesAvailable = false;
		if (_isTogglesAvailable) {
			if (PlayerPrefs.HasKey(SUBS_KEY)) {
				_model.SubtitlesIsOn = PlayerPrefs.GetInt(SUBS_KEY,0) == 0 ? false : true;
			}

			if (PlayerPrefs.HasKey(DIALOGS_KEY)) {
				_model.DialogsIsOn = PlayerPrefs.GetInt(DIALOGS_KEY,0) == 0 ? false : true;
			}
		}

		Log.Debug("main menu: init DialogsIsOn={0} SubtitlesIsOn={1} isTogglesAvailable={2}", _model.DialogsIsOn, _model.SubtitlesIsOn, _isTogglesAvailable);
    }

    private void UpdateView()
    {
       
    }

	public void HideButtons() {
		if (_surveyButton != null) {
			_surveyButton.gameObject.SetActive(false);
		}
		if (_donateButton != null) {
			_donateButton.gameObject.SetActive(false);
		}
		if (_playButton != null) {
			_playButton.gameObject.SetActive(false);
		}
		if (_thankYouText != null) {
			_thankYouText.gameObject.SetActive(false);
		}
	}

    private void SaveSettings()
    {
        // Settings are stored as 1 or 0, which matches the nonzero-is-true read in OnInit.
        PlayerPrefs.SetInt(SUBS_KEY, _model.SubtitlesIsOn ? 1 : 0);
        PlayerPrefs.SetInt(DIALOGS_KEY, _model.DialogsIsOn ? 1 : 0);
    }

	public IEnumerator PlayReturnOfBackground() {
		Debug.Log ("enabled");
		_backgroundAnim.gameObject.SetActive(true);
		yield return StartCoroutine(_backgroundAnim.WaitForAnimation("FadeAfterGame"));
	}

    public IEnumerator PlayInit()
    {
		HideUI();
		yield return StartCoroutine(_mainAnim.WaitForAnimation("Init"));
		ShowUI();
    }

	public IEnumerator PlayHideAnim()
    {
		// The background fade runs in its own coroutine, so this method waits only
		// HideAnimBlockTime seconds, not for the fade or the animation; with 0 it finishes at
		// once.
		StartCoroutine(HideBackground());
		_mainAnim.Play("HideScheme");
		if (HideAnimBlockTime != 0) {
			yield return new WaitForSeconds(HideAnimBlockTime);
		}
    }

	public IEnumerator HideBackground() {
		yield return StartCoroutine(_backgroundAnim.WaitForAnimation("FadeOutByColor"));
		// The background is deactivated only after its fade animation has finished.
		_backgroundAnim.gameObject.SetActive(false);
	}

    public void HideUI()
    {
        _uiObject.gameObject.SetActive(false);
    }

    public void ShowUI()
    {
		_uiObject.gameObject.SetActive(true);
		if (_model.IsFirstLaunch) {
			if (_surveyButton != null) {
				_surveyButton.gameObject.SetActive(false);
			}
			if (_donateButton != null) {
				_donateButton.gameObject.SetActive(false);
			}
		}
		TryToShowThankYouText();
    }

    public void OnPlayButtonPress()
    {
        Log.Debug("main menu: play button pressed");
        Sound.PlayUI("UI/Oculus_Kiwok");

        _isPlayPressed = true;
    }

	public void OnFeedbackButtonPress()
	{
		Log.Debug("main menu: feedback button pressed");
		Sound.PlayUI("UI/Oculus_Kiwok");

		_controller.OpenSurvey();
	}

	public void OnDonateButtonPress() {
		Log.Debug("main menu: donate button pressed");
		// This runs as a coroutine, so the button handler returns at once while the promo plays.
		StartCoroutine(WaitForPromoEnd());
	}

	void TryToShowThankYouText()
	{
		if (_thankYouText != null) {
			if (!_controller.PaymentsController.IsPremium) {
				_thankYouText.gameObject.SetActive(false);
			} else {
				_thankYouText.gameObject.SetActive(true);
			}
		}
	}

	IEnumerator WaitForPromoEnd()
	{
		// Once the promo ends, the thank-you text is refreshed so it reflects the premium status
		// at that point, and then the promo is hidden.
		yield return StartCoroutine(_view.ShowPromo());

		TryToShowThankYouText();
		_view.HidePromo();
	}

	public IEnumerator WaitForPlayPressed()
    {
        do {
            yield return null;
        } while (!_isPlayPressed);

        _btnAnim.Play("PlayPressed");
        _isPlayPressed = false;
    }
}
