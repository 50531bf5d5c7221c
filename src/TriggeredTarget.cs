/*
 * Turns aim or camera-rect hover into a timed hold. The trigger handlers set two flags, and
 * TryToggle starts activation while either flag is set and stops it when both are clear. Update
 * adds unscaled time to _holdLength and raises ActivationUpdated each active frame. Once Progress
 * reaches 1 it raises ActivationCompleted, while a hold that ends earlier raises
 * ActivationInterrupted. A hold starts only if IsActivatable allows it and the shared camera
 * controller reports the target within range.
 */
using System;
using App.Controllers;
using Unity.Components;
using Unity.Components.Events;
using Unity.Components.Logs;
using Unity.Extensions;
using UnityEngine;
using Utils;

public class TriggeredTarget : MonoBehaviour
{
    public float ActivationDelay;

    public float ActivationDuration = 1;

    public AimTrigger AimTrigger;
    public CameraRectTrigger CamTrigger;

    private float _holdLength;
    private bool _isCamActivated = false;
    private bool _isAimActivated = false;

    private bool _subscribed;
    private bool _activation;

    /// <summary>
    /// Optional filter; when null, every start request passes this check.
    /// </summary>
    public Func<TriggeredTarget, bool> IsActivatable;

    public event Action<TriggeredTarget> ActivationStarted;
    public event Action<TriggeredTarget> ActivationUpdated;
    public event Action<TriggeredTarget> ActivationCompleted;
    public event Action<TriggeredTarget> ActivationInterrupted;

    public float Progress
    {
        // _holdLength is negative during ActivationDelay, so Progress stays 0 until the delay has
        // passed: with delay 0.5 and duration 1, Progress is 0.5 after one second of holding.
        get { return Mathf.Clamp01(_holdLength/ActivationDuration); }
    }
    
    private void Start()
    {
        if (AimTrigger == null)
            AimTrigger = gameObject.GetOrCreate<AimTrigger>();

        if(CamTrigger == null)
            CamTrigger = gameObject.GetOrCreate<CameraRectTrigger>();

        AimTrigger.OnEnter += OnAimTriggerEnabled;
        AimTrigger.OnExit += OnAimTriggerDisabled;
        CamTrigger.OnEnter += OnCamTriggerEnabled;
        CamTrigger.OnExit += OnCamTriggerDisabled;

        _subscribed = true;

        
    }

    /// <summary>
    /// Enabling or disabling resets the hold length but leaves _activation as it was.
    /// </summary>
    private void OnEnable()
    {
        _holdLength = 0;
    }

    private void OnDisable()
    {
        _holdLength = 0;
    }

    private void Update()
    {
        if (_activation)
        {
            _holdLength += Time.unscaledDeltaTime;

            if (Progress >= 1)
            {
                // Set before the events so Progress reads 0 afterwards; activation ends first so
                // StopActivation does not also report an interruption.
                _holdLength = -1;
                _activation = false;
                EventHelper.Invoke(ActivationCompleted, this);
                StopActivation();
            }

            // ActivationUpdated also fires on the completing frame, after ActivationCompleted.
            EventHelper.Invoke(ActivationUpdated, this);
        }
    }

    private void StartActivation()
    {
        if ( IsActivatable != null
            && IsActivatable(this) == false)
        {
            return;
        }

        // A target farther away than the camera's visibility distance cannot start a hold.
        if (Utils.Accessor.CameraController.IsPointVisible(transform.position) == false)
            return;

        // A start request while a hold is already running keeps that hold instead of restarting
        // the delay.
        if (!_activation)
        {
            _holdLength = -1 * ActivationDelay;
            _activation = true;
            EventHelper.Invoke(ActivationStarted, this);
        }
    }

    private void StopActivation()
    {
        if (_activation)
        {
            _activation = false;

            // Only an unfinished hold counts as interrupted; a completed one has already ended the
            // activation.
            if (Progress < 1)
            {
                _holdLength = -1;
                EventHelper.Invoke(ActivationInterrupted, this);
            }
        }
    }

    private void OnDestroy()
    {
        TryToUnsubscribe();
    }

    /// <summary>
    /// _subscribed is set only at the end of Start, so destroying the object before Start skips
    /// removing handlers that were never added.
    /// </summary>
    private void TryToUnsubscribe()
    {
        if (_subscribed == false)
        {
            return;
        }

        AimTrigger.OnEnter -= OnAimTriggerEnabled;
        AimTrigger.OnExit -= OnAimTriggerDisabled;
        CamTrigger.OnEnter -= OnCamTriggerEnabled;
        CamTrigger.OnExit -= OnCamTriggerDisabled;

        _subscribed = false;
    }

    /// <summary>
    /// Both triggers share one hold: leaving one while still inside the other keeps it going,
    /// because StartActivation does nothing when already active.
    /// </summary>
    void TryToggle()
    {
        if (_isCamActivated || _isAimActivated)
        {
            StartActivation();
        }
        else
        {
            StopActivation();
        }
    }

    private void OnCamTriggerEnabled(Trigger t)
    {
        _isCamActivated = true;
        TryToggle();
    }

    private void OnCamTriggerDisabled(Trigger t)
    {
        _isCamActivated = false;
        TryToggle();
    }

    private void OnAimTriggerEnabled(Trigger t)
    {
        _isAimActivated = true;
        TryToggle();
    }

    private void OnAimTriggerDisabled(Trigger t)
    {
        _isAimActivated = false;
        TryToggle();
    }
}
