/*
 * Turns scene objects on and off to follow the model's scenario state. OnInit groups the entries
 * by state, subscribes to StateChanged and applies the current state at once. Each change switches
 * off the previous state's objects, then switches on or schedules the new state's items. Delayed
 * switches are queued as jobs with absolute times and run from FixedUpdate once their time has
 * passed.
 */
using System.Collections.Generic;
using App.Data;
using Unity.Components.Logs;
using UnityEngine;


public class StateObjectsSwitcher : ActiveComponent
{
    /// <summary>
    /// Prevents a second subscription and tells OnDisable whether there is anything to unsubscribe.
    /// </summary>
    bool _isSubscribed;

    [System.Serializable]
    public class SwitchItem
    {
        public GameObject Object;
        /// <summary>
        /// Delays in seconds after the state is entered; when both are zero the object switches at
        /// once.
        /// </summary>
        public float EnableAfter, DisableAfter;
    }

    [System.Serializable]
    public class DependingObject
    {
        public ScenarioState State;
        public List<SwitchItem> Items;
    }

    public List<DependingObject> Objects = new List<DependingObject>();
    /// <summary>
    /// Entries switched on by the latest state; they are switched off first on the next change.
    /// </summary>
    List<DependingObject> _lastEnabled = new List<DependingObject>();

    Dictionary<ScenarioState, List<DependingObject>> _objects = new Dictionary<ScenarioState, List<DependingObject>>();
    List<SwitchJob> _jobs = new List<SwitchJob>();
    /// <summary>
    /// Jobs that ran are collected here and removed after the loop, because _jobs cannot change
    /// while it is being enumerated.
    /// </summary>
    List<SwitchJob> _toDelete = new List<SwitchJob>();

    protected override void OnInit()
    {
        _objects.Clear();
        foreach (var o in Objects)
        {
            if (!_objects.ContainsKey(o.State))
            {
                _objects.Add(o.State, new List<DependingObject>());
            }
            _objects[o.State].Add(o);
        }
        
        TryToInit();
        Log.Debug("StateObjectsSwitcher started at {0}", name);
    }
    
    void TryToInit()
    {
        if(_isSubscribed) return;

        if (_model!=null)
        {
            _isSubscribed = true;
            _model.StateChanged += ScenarioStateChanged;
            // Passing Loading as the old state switches Loading's objects off and the current
            // state's objects on.
            ScenarioStateChanged(ScenarioState.Loading, _model.State);
        }
    }
    void ScenarioStateChanged(ScenarioState old, ScenarioState value)
    {
        if(_lastEnabled!=null)
            SwitchObjects(_lastEnabled, false);

        SwitchObjects(old, false);
        // When the new state has no entries this stores null, which the check above handles on the
        // next change.
        _lastEnabled = SwitchObjects(value, true);
    }

    List<DependingObject> SwitchObjects(ScenarioState state, bool enabled)
    {
        List<DependingObject> r;
        if (_objects.TryGetValue(state, out r))
        {
            SwitchObjects(r, enabled);
        }
        return r;
    }
    void SwitchObjects(List<DependingObject> objects, bool enabled)
    {
        foreach (var o in objects)
        {
            foreach (var item in o.Items)
            {
                // Example: with EnableAfter 2 and DisableAfter 5 entered at time 10, the object is
                // left as is, then enabled by a job at 12 and disabled by one at 15.
                if (item.EnableAfter == 0 && item.DisableAfter == 0 || !enabled)
                {
                    // Disabling also cancels the item's pending jobs, so a state left early is
                    // not switched on by them later.
                    _jobs.RemoveAll(j => j.Item == item);
                    item.Object.SetActive(enabled);
                    continue;
                }
                if (item.EnableAfter != 0)
                {
                    _jobs.Add(new SwitchJob { Time = Time.time + item.EnableAfter, Mode = true, Item = item });
                }
                if (item.DisableAfter != 0)
                {
                    // With only DisableAfter set, the object is switched on now and off after the
                    // delay.
                    if (item.EnableAfter == 0)
                    {
                        item.Object.SetActive(enabled);
                    }
                    // Scheduled jobs are cancelled when the state's objects are switched off.
                    _jobs.Add(new SwitchJob { Time = Time.time + item.DisableAfter, Mode = false, Item = item });
                }
            }
        }
    }

    void OnDisable()
    {
        if(_isSubscribed)
        {
            _model.StateChanged -= ScenarioStateChanged;
            _isSubscribed = false;
        }
    }

    class SwitchJob
    {
        public SwitchItem Item;
        public float Time;
        public bool Mode;
    }
    void Exec(SwitchJob job)
    {
        job.Item.Object.SetActive(job.Mode);
        Log.Debug("switcher: object '{0}' {1}", job.Item.Object.name, job.Mode ? "enabled" : "disabled");
    }

    void FixedUpdate()
    {
        _toDelete.Clear();
        foreach (var job in _jobs)
        {
            // The comparison is strictly later, so a job runs on the first fixed step after its
            // time.
            if (Time.time > job.Time)
            {
                _toDelete.Add(job);
                Exec(job);
            }
        }

        foreach (var job in _toDelete)
        {
            _jobs.Remove(job);
        }
    }

}
