/*
 * Fires scene-placed dialog events once their conditions hold. LogicEventsManager gathers every
 * LogicEvent in the scene on init, subscribes to four model change events, and caches the latest
 * state, player time, last-segment score and star count. Each change re-runs TryToExecuteEvents,
 * which tests every still-enabled event against its active conditions. When an event passes, the
 * manager disables it and starts its dialog range as a coroutine, and disabling the component is
 * what keeps the event from firing twice.
 */
using System;
using App.Data;
using Unity.Components;
using UnityEngine;
using App.Controllers.Dialogs;
using Unity.Components.Logs;
using Unity.Extensions;

namespace App.Controllers.LogicEvents
{
	/// <summary>
	/// The manager skips any condition with Active false, so an event with no active condition
	/// passes on its first evaluation.
	/// </summary>
	public class Condition
	{
		public bool Active = false;
	}

	[Serializable]
	public class StarCondition : Condition
	{
		public string DisplayName = "StarCondition";
		public int MinStarCount = 0;
		public int MaxStarCount = 0;

		/// <summary>
		/// Both bounds are inclusive; with the defaults of 0 and 0, only a star count of exactly 0
		/// passes.
		/// </summary>
		public bool IsPassed(int starCount)
		{
			return starCount <= MaxStarCount && starCount >= MinStarCount;
		}
	}

	[Serializable]
	public class StateCondition : Condition
	{
		public string DisplayName = "StateCondition";
		public ScenarioState StateRequired;

		public bool IsPassed(ScenarioState state)
		{
			return StateRequired == state;
		}
	}

	[Serializable]
	public class TimeCondition : Condition
	{
		public string DisplayName = "TimeCondition";
		public float MainAnimTimeRequired = 0f;
		public float MaxMainAnimTimeRequired = 0f;

		/// <summary>
		/// A MaxMainAnimTimeRequired of 0 means no upper bound: with 5 and 0, any time from 5 on
		/// passes; with 5 and 8, only 5 through 8 inclusive.
		/// </summary>
		public bool IsPassed(float time)
		{
			if (MaxMainAnimTimeRequired == 0) 
			{
				return MainAnimTimeRequired <= time;
			}
			else 
			{
				return MainAnimTimeRequired <= time && time <= MaxMainAnimTimeRequired;
			}
		}
	}

	[Serializable]
	public class LastSegmentScoreCondition : Condition
	{
		public int ScoreAtLastSegmentRequired;
		public string DisplayName = "LastSegmentScore";

		public bool IsPassed(int score)
		{
			return ScoreAtLastSegmentRequired <= score;
		}
	}

	public class LogicEvent : MonoBehaviour
	{
		public string DisplayName = "GameStateEvent";

		public StateCondition StateCondition = new StateCondition();
		public TimeCondition TimeCondition = new TimeCondition();
		public LastSegmentScoreCondition LastSegmentScoreCondition = new LastSegmentScoreCondition();
		public StarCondition StarCondition = new StarCondition(); 

		public string StartDialog;
		public string EndDialog; 

		void Start()
		{
		}
	}

	public class LogicEventsManager : ActiveComponent
	{
		DialogsManager _dialogs;

		ScenarioState _state;
		float _time = 0;
		int _score = 0;
		bool _subscribed = false;
		int _starsCount;
		/// <summary>
		/// Filled once in OnInit; events stay in the list after firing and are only disabled.
		/// </summary>
		System.Collections.Generic.List<LogicEvent> _activeEvents = 
			new System.Collections.Generic.List<LogicEvent>();

		protected override void OnInit ()
		{
			_activeEvents.AddRange(FindObjectsOfType<LogicEvent>());
			Log.Debug("GameStateEvents init, {0} events found", _activeEvents.Count);
			_model.StateChanged += ScenarioStateChanged;
			_model.StarsCountChanged += StarsCountChanged;
			_model.LastSegmentScoreChanged += ScoreChanged;
			_model.PlayerTimeChanged += TimeChanged;

			_dialogs = _controller.DialogsManager;

			_subscribed = true;
		}

		void StarsCountChanged()
		{
			_starsCount = _model.StarsCount;
			TryToExecuteEvents ();
		}

		void TimeChanged()
		{
			_time = _model.PlayerTime;
			TryToExecuteEvents ();
		}



		void ScoreChanged()
		{
			_score = _model.LastSegmentScoreValue;
			TryToExecuteEvents ();
		}

		void ScenarioStateChanged(ScenarioState old, ScenarioState value)
		{
			_state = value;
			TryToExecuteEvents ();
		}

		/// <summary>
		/// Checks the conditions in a fixed order and returns false at the first active one that
		/// fails; null or inactive conditions count as passed.
		/// </summary>
		bool IsPassed (LogicEvent ev, ScenarioState state, float time, int score, int stars)
		{
			if (ev.StateCondition != null && ev.StateCondition.Active) 
			{
				if (!ev.StateCondition.IsPassed (_model.State)) 
				{
					return false;
				}
			}
			if (ev.TimeCondition != null && ev.TimeCondition.Active)
			{
				if (!ev.TimeCondition.IsPassed(time)) 
				{
					return false;
				}
			}
			if (ev.LastSegmentScoreCondition != null && ev.LastSegmentScoreCondition.Active)
			{
				if (!ev.LastSegmentScoreCondition.IsPassed(score)) 
				{
					return false;
				}
			}
			if (ev.StarCondition != null && ev.StarCondition.Active)
			{
				if (!ev.StarCondition.IsPassed (stars))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Events are checked in the order FindObjectsOfType returned them, and one model change
		/// can fire several, each starting its own dialog coroutine on this manager.
		/// </summary>
		public int TryToExecuteEvents ()
		{
			int result = 0;
			foreach (LogicEvent ev in _activeEvents)
			{
				if (ev.enabled && IsPassed (ev, _state, _time, _score, _starsCount))
				{
					Log.Debug ("executing logic event '{0}'", ev.DisplayName);
					// Disabled before the dialog starts so the next model change cannot run this
					// event again.
					ev.enabled = false;
					StartCoroutine (_dialogs.PlayFromToDialogs(ev.StartDialog, ev.EndDialog));
					++result;
				}
			}
			if (result > 0)
				Log.Debug("{0} logic events executed", result);
			return result;
		}

		void OnDestroy()
		{
			TryToUnsubscribe ();
		}
		
		/// <summary>
		/// The _subscribed flag keeps OnDestroy from detaching handlers when OnInit never ran.
		/// </summary>
		void TryToUnsubscribe()
		{
			if (_subscribed) 
			{
				_model.StateChanged -= ScenarioStateChanged;
				_model.StarsCountChanged -= StarsCountChanged;
				_model.LastSegmentScoreChanged -= ScoreChanged;
				_model.PlayerTimeChanged -= TimeChanged;
				_subscribed = false;
			}
		}
	}

}
