/*
 * Changable raises its general Changed event from Update. Model adds one event per property,
 * raised from that property's setter through EventHelper.Invoke. Most setters raise their event
 * even when the value is unchanged. CurrentDialog and UpdateState raise only on a real change, and
 * UpdateState also raises Changed. LaunchIndex raises nothing.
 */
using System;
using App.Data;

namespace App.Models
{
    public class Changable
    {
        public event Action Changed;

        /// <summary>
        /// A plain method; Changable is no MonoBehaviour, so nothing calls it per frame.
        /// </summary>
        public void Update()
        {
            Unity.Components.Events.EventHelper.Invoke(Changed);
        }
    }

	public class Model : Changable
	{
		public event Action SubtitlesIsOnChanged;
		public event Action DialogsIsOnChanged;

		bool _subtitlesIsOn = true;
		public bool SubtitlesIsOn
		{
			get { return _subtitlesIsOn; }
			set { _subtitlesIsOn = value; Unity.Components.Events.EventHelper.Invoke(SubtitlesIsOnChanged); }
		}

		bool _dialogsIsOn = true;
		public bool DialogsIsOn
		{
			get { return _dialogsIsOn; }
			set { _dialogsIsOn = value; Unity.Components.Events.EventHelper.Invoke(DialogsIsOnChanged); }
		}

		public event Action<ScenarioState,ScenarioState> StateChanged;

		public ScenarioState State { get; private set; }

		/// <summary>
		/// The new State is set before StateChanged fires, so handlers already read it. Changed
		/// follows after StateChanged.
		/// </summary>
		public void UpdateState(ScenarioState state)
		{
            if (State != state)
            {
                Unity.Components.Logs.Log.Debug("model: state {0}->{1}", State, state);
                var previousState = State;
				State = state;
				Unity.Components.Events.EventHelper.Invoke(StateChanged, previousState, state);
                Update();
            }
		}

		Dialog _currentDialog;
		public event Action DialogChanged;

		public Dialog CurrentDialog
		{
			get { return _currentDialog; }
			// Compares references, so assigning the same Dialog instance again stays silent.
			set { if(_currentDialog != value){ _currentDialog = value; Unity.Components.Events.EventHelper.Invoke(DialogChanged); } }
		}

		int _shots;
		public event Action ShotsCounterChanged;

		public int Shots
		{
			get { return _shots; }
			set { _shots = value; Unity.Components.Events.EventHelper.Invoke(ShotsCounterChanged); }
		}

		int _starsCount;
		public event Action StarsCountChanged;

		public int StarsCount
		{
			get { return _starsCount; }
			set { _starsCount = value; Unity.Components.Events.EventHelper.Invoke(StarsCountChanged); }
		}

		int _scoreValue;
		public event Action ScoreValueChanged;

		public int ScoreValue
		{
			get { return _scoreValue; }
			set { _scoreValue = value; Unity.Components.Events.EventHelper.Invoke(ScoreValueChanged); }
		}

		int _lastSegmentScore;
		public event Action LastSegmentScoreChanged;

        public int LastSegmentScoreValue
		{
			get { return _lastSegmentScore; }
			set { Unity.Components.Logs.Log.Debug("model: last segment score {0}->{1}", _lastSegmentScore, value);
                _lastSegmentScore = value; Unity.Components.Events.EventHelper.Invoke(LastSegmentScoreChanged); }
		}

		float _playerTime;
		public event Action PlayerTimeChanged;

		public float PlayerTime
		{
			get { return _playerTime; }
			set { _playerTime = value; Unity.Components.Events.EventHelper.Invoke(PlayerTimeChanged); }
		}

        int _launchIndex;

        public int LaunchIndex
        {
            get { return _launchIndex; }
            set { _launchIndex = value; }
        }

        /// <summary>
        /// Program fills LaunchIndex from a persisted counter that starts at 1, so this is true
        /// only on the first run.
        /// </summary>
        public bool IsFirstLaunch { get { return LaunchIndex == 1; } }
	}
}
