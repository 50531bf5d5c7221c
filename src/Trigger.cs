/*
 * A base trigger that makes its collider a trigger on Start and keeps an active flag. Activate
 * raises OnEnter only when the trigger goes from inactive to active, and Deactivate raises OnExit
 * only on the reverse, so repeated calls are ignored. Subclasses hook into OnStart, and
 * WaitForEnter is a coroutine that finishes once the trigger is active, after at least one frame.
 */
using System;
using Unity.Components.Events;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class Trigger : MonoBehaviour
{
    public event Action<Trigger> OnEnter;
    public event Action<Trigger> OnExit;
    private bool _active;

    public Collider Collider { get { return GetComponent<Collider>(); } }

    public static T CreateTrigger<T>(GameObject obj) where T : Trigger
    {
        obj.AddComponent<BoxCollider>();
        return obj.AddComponent<T>();
    }

    void Start()
    {
        GetComponent<Collider>().isTrigger = true;
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    public void Activate()
    {
        if(_active)
        {
            return;
        }
        _active = true;
        EventHelper.Invoke(OnEnter, this);
    }

    public void Deactivate()
    {
        if (!_active)
        {
            return;
        }
        _active = false;
        EventHelper.Invoke(OnExit, this);
    }

    public IEnumerator WaitForEnter()
    {
        do {
            yield return null;
        }
        while (!_active);
    }
}
