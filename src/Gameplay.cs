/*
 * Runs the scoring side of a level. On init it wires each GameplayTrigger's OnEnter to a handler
 * chosen by its Type, and subscribes to every Target found in the scene. Each target activation
 * raises the model's shot count, total score and last-segment score, records analytics and,
 * through the view, enables the targets it chains to. Coroutines can wait on the Init and Final
 * triggers through WaitForGameplayStart and WaitForGameplayEnd.
 */
using System;
using System.Linq;
using Unity.Components.Logs;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Unity.Components.Events;

public class Gameplay : ActiveComponent
{
	private int _requiredScore;
	private bool _isGameplayDone = false;
	private bool _isGameplayStarted = false;

	public List<Target> _activeTargets = new List<Target>();
	private int _activated = 0;
	private int _segmentNumber = 0;
	private bool _segmentIsDirty = false;


	protected override void OnInit ()
	{
		var triggers = FindObjectsOfType<GameplayTrigger> ();
		Log.Debug ("gameplay: {0} GameplayTriggers found", triggers.Length);
		foreach (var t in triggers) 
		{
			if (t != null)
			{
				if (t.Type == GameplayTrigger.TriggerType.Start) 
				{
					t.OnEnter += StartSegment;
				} 
				else if (t.Type == GameplayTrigger.TriggerType.End)
				{
					t.OnEnter += StopSegment;
				}
				else if (t.Type == GameplayTrigger.TriggerType.Init)
				{
					t.OnEnter += InitGameplay;
				}
				else if (t.Type == GameplayTrigger.TriggerType.Final)
				{
					t.OnEnter += FinishGameplay;
				}
				
			}
		}

		FindEnemies ();

	}

	void FindEnemies()
	{
		_activeTargets.Clear();
		_activeTargets.AddRange(FindObjectsOfType<Target>());
		Log.Debug ("gameplay: found {0} targets from {1}", _activeTargets.Count, name);

		foreach (var t in _activeTargets) {
			t.OnActivated += OnActivated;
		}
		// Set from the targets found here; later RegisterTarget calls do not change it.
		_requiredScore = _activeTargets.Count;

	}

	public void RegisterTarget(Target t)
	{
		if (t != null && !_activeTargets.Contains (t)) 
		{
			_activeTargets.Add (t);
			t.OnActivated += OnActivated;
		}
	}

	public void DisableWatchers()
	{
		Utils.Accessor.AimWatcher.enabled = false;
		Utils.Accessor.CameraRectWatcher.enabled = false;
	}

	public void EnableWatchers()
	{
		Utils.Accessor.AimWatcher.enabled = true;
		Utils.Accessor.CameraRectWatcher.enabled = true;

	}

	void InitGameplay(Trigger sender)
	{
		Log.Debug ("gameplay: InitGameplay called by '{0}'", sender.name);
		_isGameplayDone = false;
		EnableWatchers ();
		_isGameplayStarted = true;
	}

	void FinishGameplay(Trigger sender)
	{
		Log.Debug ("gameplay: FinishGameplay called by '{0}'", sender.name);
		DisableWatchers ();
		_isGameplayDone = true;
	}

	void StopSegment(Trigger sender)
	{
		Log.Debug ("gameplay: StopSegment called by '{0}' at {1}", sender.name, _model.PlayerTime);
		// Start and End triggers unsubscribe and disable themselves, so each segment boundary is
		// handled only once.
		sender.OnEnter -= StopSegment;
		sender.enabled = false;
	}

	void StartSegment(Trigger sender)
	{
		Log.Debug ("gameplay: StartSegment called by '{0}' {1}", sender.name, _model.PlayerTime);
		sender.OnEnter -= StartSegment;
		sender.enabled = false;
		
		_segmentNumber++;
		var title = string.Format("Segment{0}", _segmentNumber);
		// Records the score of the segment just left as Segment1, Segment2 and so on, then marks
		// the segment dirty so the next hit restarts the count.
		App.Stats.Analytics.RegisterScore(title, _model.LastSegmentScoreValue);
		_segmentIsDirty = true;
	}


	void OnActivated(Target sender)
	{
		sender.OnActivated -= OnActivated;

		_activeTargets.Remove (sender);
		_activated++;
		_model.Shots++;
		_model.ScoreValue = _model.Shots;
		// Example: after 4 hits in a segment, a Start trigger logs 4; the next hit resets the
		// value to 0 and the increment below makes it 1.
		if (_segmentIsDirty) 
		{
			_model.LastSegmentScoreValue = 0;
			_segmentIsDirty = false;
		}
		_model.LastSegmentScoreValue++;
		App.Stats.Analytics.RegisterTarget(sender.name, _model.PlayerTime);
		_view.DrawShot (sender, null);
		ActivateOtherTargets (sender);
		Log.Debug ("gameplay: target activated {0}/{1}, total active {2}", _activated, _requiredScore, _activeTargets.Count);
	}

	void ActivateOtherTargets(Target parentT)
	{
		foreach (var targeting in parentT.TargetsToEnable) 
		{
			if (targeting != null) 
			{
				// Each chained target is enabled by the callback passed to DrawCharge, with this
				// target recorded as the enabler.
				Utils.Accessor.View.DrawCharge(parentT,targeting, (sender) => 
					{
						sender.EnableTarget(parentT);
					});
			}
		}
	}

	/// <summary>
	/// Both waits yield at least one frame before checking their flag.
	/// </summary>
	public IEnumerator WaitForGameplayEnd()
	{
		do 
		{
			yield return null;
		} while(!_isGameplayDone);
	}

	public IEnumerator WaitForGameplayStart()
	{
		do 
		{
			yield return null;
		} while(!_isGameplayStarted);
	}
}
