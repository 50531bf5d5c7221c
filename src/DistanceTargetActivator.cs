/*
 * Each physics step, raises OnActivated once for every target closer than MinDistance, so a target
 * keeps firing for as long as it stays in range.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Unity.Components.Events;
using Unity.Components.Logs;

public class DistanceTargetActivator : MonoBehaviour {
    public Action<Target> OnActivated;

    public float MinDistance = 100;

    List<Target> _targets = new List<Target>();

    public void SetTargets(List<Target> targets) {
        _targets = targets;
    }

    void FixedUpdate() {
        // Matches are gathered first so handlers run only after the scan over _targets has
        // finished.
        var meet = new List<Target>();
        foreach (var target in _targets) {
            float d = Vector3.Distance(target.transform.position, transform.position);
            if (d < MinDistance) {
                meet.Add(target);
            }
        }
        foreach (var target in meet) {
            EventHelper.Invoke(OnActivated, target);
        }
    }
}
