/*
 * Makes an object a gaze target. Start ensures a child sphere collider on the Targets layer and
 * hands timing to a TriggeredTarget on that child. Its started, interrupted, updated and completed
 * events move State between Active, InActivation and Activated and refresh the progress view.
 * Completion while InActivation raises OnActivated, and IsEnabled is handed to the TriggeredTarget
 * as its IsActivatable check.
 */
using System;
using Unity.Components.Logs;
using UnityEngine;
using Unity.Components.Events;

public class Target : MonoBehaviour 
{
	const string COLLIDER_CHILD_NAME = "__collider__";
	const string COLLIDER_MASK_LAYER = "Targets";
	public enum TargetState
	{
		None = 0,
		Active,
		InActivation,
		Activated
	}

	public bool IsEnabled = true;
	public Target[] TargetsToEnable;

	public float ActivationDelay = 0.0f;
	public float ActivationDuration = 1.0f;
	public float ColliderRadius = 35.0f;
	public bool IsActivated
	{
		get {
			return State == Target.TargetState.Activated;
		}
	}
	public TargetState State = TargetState.None;
	private bool _subscribed = false;
	private float _progress = 0f;
	private TriggeredTarget _ttarget;

	public event Action<Target> OnActivated;	

	void TurnOnActivation(TriggeredTarget sender)
	{
		if (State != TargetState.InActivation) 
		{
			ChangeState(TargetState.InActivation);
		}
	}

	/// <summary>
	/// An interruption always returns to Active and redraws progress with the in-activation flag
	/// off.
	/// </summary>
	void TurnOffActivation(TriggeredTarget sender)
	{
		ChangeState(TargetState.Active);
		UpdateProgressView ();
	}

	void ChangeState(TargetState state)
	{
		State = state;
	}
	// Use this for initialization
	void Start ()
	{
		var child = transform.FindChild (COLLIDER_CHILD_NAME);
		// An existing collider child is kept as it is, so ColliderRadius only applies when the
		// child is created here.
		if (child == null) 
		{
			child = new GameObject (COLLIDER_CHILD_NAME).transform;
			var collider = child.gameObject.AddComponent<SphereCollider> ();
			child.gameObject.layer = LayerMask.NameToLayer (COLLIDER_MASK_LAYER);
			collider.radius = ColliderRadius;
			child.parent = transform;
			child.localPosition = Vector3.zero;
		}

		_ttarget = Utils.Accessor.GetOrCreate<TriggeredTarget> (child.gameObject);
		_ttarget.ActivationDelay = ActivationDelay;
		_ttarget.ActivationDuration = ActivationDuration;
		_ttarget.ActivationUpdated += OnProgressUpdated;
		_ttarget.ActivationStarted += TurnOnActivation;
		_ttarget.ActivationInterrupted += TurnOffActivation;
		_ttarget.ActivationCompleted += OnActivationComplete;
		_ttarget.IsActivatable = IsEnabledTarget;

		_subscribed = true;
	}

	bool IsEnabledTarget(TriggeredTarget tt)
	{
		return IsEnabled;
	}

	void OnDestroy()
	{
		TryToUnsubscribe ();
	}

	void TryToUnsubscribe()
	{
		if (_subscribed) 
		{
			if (_ttarget != null) 
			{
				_ttarget.ActivationUpdated -= OnProgressUpdated;	
				_ttarget.enabled = false;
			}
			_subscribed = false;
		}
	}

	void UpdateProgressView()
	{
		Utils.Accessor.View.UpdateTargetProgress (State == TargetState.InActivation, _progress);		
	}

	void OnProgressUpdated(TriggeredTarget sender)
	{
		_progress = _ttarget.Progress;
		UpdateProgressView ();
	}

	void OnActivationComplete(TriggeredTarget sender)
	{
		// Completion counts only while InActivation, so a completion arriving after an
		// interruption has reset State to Active is ignored.
		if (State == TargetState.InActivation) 
		{
			ChangeState (TargetState.Activated);
			UpdateProgressView ();
			TryToUnsubscribe ();
			// OnActivated fires after State becomes Activated, so handlers already see IsActivated
			// as true.
			EventHelper.Invoke (OnActivated, this);			
		}

	}

	public void EnableTarget(Target sender)
	{
		Log.Debug ("target '{0}' enabled by '{1}'", name, sender == null ? "auto" : sender.name);
		IsEnabled = true;
	}

	/// <summary>
	/// Copies timings only; if Start has not run yet, Start later pushes the copied values to the
	/// TriggeredTarget itself.
	/// </summary>
	public void CopyFrom(Target other)
	{
		ActivationDelay = other.ActivationDelay;
		ActivationDuration = other.ActivationDuration;
		if (_ttarget != null) 
		{
			_ttarget.ActivationDelay = ActivationDelay;
			_ttarget.ActivationDuration = ActivationDuration;
		}
	}
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere (transform.position, ColliderRadius);
		foreach (var t in TargetsToEnable) 
		{
			if (t != null) 
			{
				Gizmos.DrawLine(transform.position, t.transform.position);
			}
		}
	}
}
