/*
 * Drives the app from startup to restart as one part of the partial Controller component. OnInit
 * finds or creates each helper component and hands it the shared model, view, this controller and
 * static data. PlayScenario, a coroutine, then moves the model through a fixed sequence of
 * ScenarioState values. After each state change it waits for the view and dialogs to finish their
 * transition and for optional dialogs to be interrupted, so the next state begins only once the
 * previous one has settled. Menu and gameplay music are started and faded between these states,
 * and the run ends by loading the first scene again.
 */
using System;
using System.Collections;
using App.Controllers;
using App.Controllers.Dialogs;
using App.Controllers.LogicEvents;
using App.Data;
using App.Stats;
using Unity.Components;
using Unity.Components.Logs;
using SoundsManager = Unity.Components.SoundsManager;
using Unity.Extensions;
using UnityEngine;
using Utils;

namespace App.Controllers
{
    public partial class Controller : ActiveComponent
    {
        private HeadGesturesDetector _detector;
        private DialogsManager _dialogs;
        private Gameplay _gameplay;
        private PlayerTimeReporter _timeReporter;
        private LogicEventsManager _logicEventsManager;
        private Analytics _analytics;
        private MouseLook _mouseLook;
        private PaymentsController _paymentsController;

        public PaymentsController PaymentsController
        {
            get { return _paymentsController; }
        }


        public DialogsManager DialogsManager
        {
            get { return _dialogs; }
        }

        /// <summary>
        /// Records the survey, opens the configured feedback URL through OnFinalQuit, then asks the
        /// application to quit, so the URL is opened before quitting starts.
        /// </summary>
        public void OpenSurvey()
        {
            Analytics.RegisterSurvey();
            OnFinalQuit();
            Application.Quit();
        }

        private void OnFinalQuit()
        {
            Application.OpenURL(Accessor.Config.FeedbackUrl);
        }

        /// <summary>
        /// Guards OnApplicationQuit so its teardown runs at most once per controller, even if the
        /// callback arrives again.
        /// </summary>
        private bool _exitStarted;
        private void OnApplicationQuit()
        {
            if (_exitStarted)return;

            _exitStarted = true;

            // _gameplay is assigned only in OnInit, so it is still null if quitting starts before
            // that.
            if (_gameplay != null)
            {
                _gameplay.DisableWatchers();
            }

            if (_view != null)
            {
                _view.HideAim();
                _view.HideAllButtons();

                // Plays the loading animation while the app shuts down.
                if (_view.LoadingBar != null)
                {
                    _view.LoadingBar.PlayLoading();
                }
            }

        }

        protected override void OnInit()
        {
            // Runs before any helper is set up; each helper below then receives the same model,
            // view, controller and static data through Init.
            BindContainer.BindObjects(this);

            _paymentsController = Accessor.FindOrCreate<PaymentsController>();
            _paymentsController.Init(_model, _view, this, _staticData);

            var stateSwitcher = Accessor.FindOrCreate<StateObjectsSwitcher>();
            stateSwitcher.Init(_model, _view, this, _staticData);

            _dialogs = Accessor.FindOrCreate<DialogsManager>();
            _dialogs.Init(_model, _view, this, _staticData);

            // The gesture detector is created but not initialized here; PlayScenario starts and
            // stops its detection around the wait for a nod.
            _detector = Accessor.FindOrCreate<HeadGesturesDetector>();
            _timeReporter = Accessor.FindOrCreate<PlayerTimeReporter>();
            _timeReporter.Init(_model, _view, this, _staticData);

            _gameplay = Accessor.FindOrCreate<Gameplay>();
            _gameplay.Init(_model, _view, this, _staticData);

            _logicEventsManager = Accessor.FindOrCreate<LogicEventsManager>();
            _logicEventsManager.Init(_model, _view, this, _staticData);

            // MouseLook is only looked up with Get, not created, and PlayScenario null-checks it
            // before enabling it.
            _mouseLook = Accessor.Get<MouseLook>();

            _analytics = Accessor.FindOrCreate<Analytics>();
            _analytics.Init(_model, _view, this, _staticData);

            // Checks that the dialogs manager exists before the next line reads its name.
            Log.DataAssert(_dialogs != null, "unable to find dialogs object, aborting.");

            Log.Debug("dialogs object found on '{0}'", _dialogs.name);
        }


        /// <summary>
        /// Each stage follows the same pattern: update the model state, then wait for the view and
        /// dialog transitions and interrupt optional dialogs, so a state change never overlaps an
        /// unfinished one.
        /// </summary>
        public IEnumerator PlayScenario()
        {
            Log.Debug("start scenario");

            if (_mouseLook != null)
            {
                _mouseLook.enabled = true;
            }


            // Initializes dialogs again with the current model, view and static data before the
            // first state change.
            _dialogs.Init(_model, _view, _staticData);
            _model.UpdateState(ScenarioState.Loading);


            yield return StartCoroutine(_view.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.InterruptOptionalDialogs());

            // Watchers are on only while the start menu is shown and settling, are turned off once
            // it has settled, and are turned on again near the end before the promo.
            _gameplay.EnableWatchers();

            // The menu music handle is kept so it can be faded after the nod, and the same
            // variable later holds the gameplay music.
            var music = SoundsManager.Sound.PlayChain("Oculus_Menu", SoundConfig.FadeIn);

            _model.UpdateState(ScenarioState.StartMenu);


            yield return StartCoroutine(_view.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.InterruptOptionalDialogs());

            _gameplay.DisableWatchers();


            // A half-second pause between the settled start menu and the Initialization state.
            yield return new WaitForSeconds(0.5f);
            _model.UpdateState(ScenarioState.Initialization);

            yield return StartCoroutine(_view.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.InterruptOptionalDialogs());

            _model.UpdateState(ScenarioState.WaitingForNod);

            float timeout = 0;

            timeout = Accessor.Config.NoOVRGestureTimeout;
            Log.Debug("nod gesture timeout={0}", timeout);
            // Detection is started just before the nod wait and stopped only after that wait
            // returns.
            _detector.StartDetection();
            yield return StartCoroutine(_detector.WaitForGesture(HeadGesturesDetector.HeadGesture.Nod, timeout));

            SoundsManager.Sound.PlayUI("UI/Oculus_Kiwok");

            _detector.StopDetection();

            yield return StartCoroutine(_view.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.InterruptOptionalDialogs());

            // The fade is wrapped in try/catch so a failure is only logged and the scenario goes
            // on; music is cleared only when the fade call succeeds.
            if (music != null)
            {
                try
                {
                    music.FadeOutAndDestroy(SoundConfig.FadeOut);
                    music = null;
                }
                catch (Exception e)
                {
                    Log.Debug("controller: exception found while trying to stop menu music '{0}'.", e.Message);
                }
            } 

            _model.UpdateState(ScenarioState.MovingToGameplay);

            yield return StartCoroutine(_view.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.WaitForStateTransition());
            // The wait for gameplay to start sits between the dialog wait and the interrupt, so
            // optional dialogs are interrupted only after gameplay has started.
            yield return StartCoroutine(_gameplay.WaitForGameplayStart());
            yield return StartCoroutine(_dialogs.InterruptOptionalDialogs());

            music = SoundsManager.Sound.PlayChain("GameplayMusic", SoundConfig.FadeIn);

            _model.UpdateState(ScenarioState.Gameplay);

            yield return StartCoroutine(_view.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.WaitForStateTransition());
            yield return StartCoroutine(_gameplay.WaitForGameplayEnd());
            yield return StartCoroutine(_dialogs.InterruptOptionalDialogs());

            // Gameplay music uses the longer fade-out while the scene moves towards the exit.
            if (music != null)
                music.FadeOutAndDestroy(SoundConfig.LongFadeOut);

            _model.UpdateState(ScenarioState.MovingToExit);

            yield return StartCoroutine(_view.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.InterruptOptionalDialogs());

            // The final score is turned into a star count through static data, and the same
            // conversion runs again for the FinalStars analytics entry.
            _model.StarsCount = _staticData.GetScore(_model.ScoreValue);
            Analytics.RegisterScore("Final", _model.ScoreValue);
            Analytics.RegisterScore("FinalStars", _staticData.GetScore(_model.ScoreValue));

            _model.UpdateState(ScenarioState.Completed);

            yield return StartCoroutine(_view.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.InterruptOptionalDialogs());

            Log.Debug("scenario completed");

            _model.UpdateState(ScenarioState.Feedback);
            
            yield return StartCoroutine(_view.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.WaitForStateTransition());
            yield return StartCoroutine(_dialogs.InterruptOptionalDialogs());

            // After Feedback settles, waits the configured loading timeout, turns the watchers
            // back on, shows the promo and fades out before restarting.
            yield return new WaitForSeconds(Accessor.Config.LoadingTimeout);
            _gameplay.EnableWatchers();

            yield return StartCoroutine(_view.ShowPromo());
            Log.Debug("fading");
            yield return StartCoroutine(_view.PlayFadeOut());
            Log.Debug("fading done, restart");

            Restart();
        }

        /// <summary>
        /// Loads the scene at build index 0, so the app starts again from the first scene.
        /// </summary>
        private void Restart()
        {
            Application.LoadLevel(0);
        }


    }
}
