/*
 * Changes the model's scenario state when configured triggers fire. Setup waits until the model
 * exists, retrying from Start and from every Update. It then groups entries by trigger and
 * subscribes once per trigger. When a trigger enters, the handler unsubscribes it and applies each
 * of its states in list order.
 */
using System.Collections.Generic;
using App.Data;
using Unity.Components.Logs;
using UnityEngine;


public class StatesSwitcher : MonoBehaviour
{
    bool _isInited;

    [System.Serializable]
    public class StateSwitch
    {
        public ScenarioState State;
        public Trigger Trigger;
    }

    public List<StateSwitch> Items = new List<StateSwitch>();
    Dictionary<Trigger, List<StateSwitch>> _switchers = new Dictionary<Trigger, List<StateSwitch>>();

    void TryToInit()
    {
        if (_isInited)
            return;

        if (Utils.Accessor.Model != null)
        {
            _isInited = true;
            foreach( var item in Items)
            {
                if(!_switchers.ContainsKey(item.Trigger))
                {
                    _switchers.Add(item.Trigger, new List<StateSwitch>());
                    item.Trigger.OnEnter += OnTrigger;
                }
                _switchers[item.Trigger].Add(item);
            }
        }
    }

    void OnTrigger(Trigger sender)
    {
        // Each trigger works once. OnDestroy still unsubscribes every key, and removing a handler
        // that is no longer attached has no effect.
        sender.OnEnter -= OnTrigger;
        var items = _switchers[sender];
        foreach(var item in items)
        {
            Log.Debug("changing state to {0} by trigger {1}", item.State, item.Trigger.name);
            Utils.Accessor.Model.UpdateState(item.State);
        }
    }

    void OnDestroy()
    {
        foreach (var trigger in _switchers.Keys)
            trigger.OnEnter -= OnTrigger;
    }

    void Update()
    {
        TryToInit();
    }

    void Start()
    {
        TryToInit();
    }
}
