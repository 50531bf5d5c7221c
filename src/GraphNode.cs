/*
 * A graph node opened by aiming at it. On AimTrigger enter, a hold timer starts at minus
 * ActivationDelay and grows each frame. When Progress reaches 1, the node opens, hides its
 * renderer and raises OnOpened. Exiting the trigger stops the hold and hides the bar. With delay
 * 0.2 and duration 0.8, after 0.6 seconds the hold is 0.4 and Progress is 0.5.
 */
using Unity.Components.Pathfinding;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class GraphNode : MonoBehaviour
{
    [NonSerialized]
    public Node Node;

    public List<GraphNode> OutLinks = new List<GraphNode>();
    public bool Open = true;
    public float ActivationDelay = 0.2f;
    public float ActivationDuration = 0.8f;

    private float _holdLength = 0;
    private bool _isActivation = false;

    public event Action<GraphNode> OnOpened;

    /// <summary>
    /// Must be assigned: UpdateView uses it on every active frame.
    /// </summary>
    public Image _progress;

    void Start()
    {
        var trigger = GetComponent<AimTrigger>();
        if (trigger != null)
        {
            trigger.OnEnter += OnTriggerEnabled;
            trigger.OnExit += OnTriggerDisabled;
        }
    }

    /// <summary>
    /// A node that is already open never raises OnOpened again.
    /// </summary>
    void TryToOpen()
    {
        if (Open)
            return;

        GetComponent<Renderer>().enabled = false;
        Open = true;
        if (OnOpened != null)
            OnOpened(this);
    }

    void OnTriggerEnabled(Trigger t)
    {
        StartActivation();
    }

    void OnTriggerDisabled(Trigger t)
    {
        StopActivation();
    }

    void StartActivation()
    {
        // Re-entering during an active hold keeps the current timer.
        if (!_isActivation)
        {
            _isActivation = true;
            _holdLength = -1 * ActivationDelay;
        }
    }

    public float Progress
    {
        get
        {
            return Mathf.Clamp01(_holdLength / ActivationDuration);
        }
    }

    void StopActivation()
    {
        _isActivation = false;
        UpdateView();
    }

    void UpdateView()
    {
        _progress.gameObject.SetActive(_isActivation);
        _progress.fillAmount = Progress;
    }

    void Update()
    {
        if (_isActivation)
        {
            _holdLength += Time.deltaTime;
            UpdateView();
            if (Progress >= 1)
            {
                TryToOpen();
                StopActivation();
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "graphnode");
    }
}
