using System;
using UnityEngine;
using Unity.Components;
using Unity.Components.Logs;
using Utils;

/// <summary>
/// Acitvity trigger. Trigger to deactivate or activate game object
/// objects by trigger.
/// </summary>
[RequireComponent(typeof(BBTrigger))]
public class ActivityTrigger : MonoBehaviour
{
    /// <summary>
    /// Trigger type.
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// Activate object.
        /// </summary>
        Acitvate,

        /// <summary>
        /// Deactivate object.
        /// </summary>
        Deactivate
    }

    /// <summary>
    /// Type of trigger.
    /// </summary>
    public TriggerType Type;

    /// <summary>
    /// Object to deactivate/activate.
    /// </summary>
    public GameObject Object;

    /// <summary>
    /// Objects to deactivate/activate.
    /// </summary>
    public GameObject[] Objects;

    BBTrigger _trigger;
    public BBTrigger Trigger
    {get
        {
            if (_trigger == null)
            {
                _trigger = Accessor.GetOrCreate<BBTrigger>(gameObject);
            }
            return _trigger;
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Subscribing before hiding is harmless because the handler only runs on a later enter
        // event; the handler unsubscribes itself, so it fires at most once.
        Trigger.OnEnter += OnTrigger;
        if (Type == TriggerType.Acitvate)
        {
            if (Object != null)
            {
                // Objects that will be activated start hidden, so the trigger visibly switches
                // them on; Deactivate objects are left as they are.
                Object.SetActive(false);
            }
            if (Objects != null)
            {
                foreach (var item in Objects)
                {
                    if (item != null)
                    {
                        item.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises the trigger event.
    /// </summary>
    /// <param name="t">T.</param>
    void OnTrigger(Trigger t)
    {
        // Unsubscribing first keeps a second enter event from reaching this handler before the
        // component is destroyed.
        Trigger.OnEnter -= OnTrigger;

        TryToChangeActivity(Object, t);
        if (Objects != null)
        {
            foreach (var obj in Objects)
            {
                TryToChangeActivity(obj, t);
            }
        }

        // Destroys only this component, not the game object or its trigger.
        Destroy(this);
    }

    /// <summary>
    /// Tries to change activity of specified game object.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="t">Trigger.</param>
    void TryToChangeActivity(GameObject obj, Trigger t)
    {
        if (obj != null)
        {
            bool activate = false;
            if (Type == TriggerType.Acitvate)
            {
                activate = true;
            }
            else if (Type == TriggerType.Deactivate)
            {
                activate = false;
            }

            // Uses activeSelf, so an object under an inactive parent is switched too, though it
            // stays hidden until the parent is active.
            if (obj.activeSelf != activate)
            {
                obj.SetActive(activate);
            }
            // Logs even when no change was needed, reporting the target state rather than a
            // transition.
            Log.Debug("activity trigger: '{0}' {1} by trigger '{2}'", obj.name, activate ? "enabled" : "disabled", t.name);
        }
    }

    void OnDrawGizmos()
    {
        if (Type == TriggerType.Acitvate)
        {
            Gizmos.color = Color.green;
        }
        else if (Type == TriggerType.Deactivate)
        {
            Gizmos.color = Color.red;
        }

        // Draws a cube using only the x size for every axis, e.g. x = 2 gives a 2×2×2 box.
        float gs = Trigger.WorldSize.x;
        Vector3 gc = new Vector3(gs, gs, gs);
        Gizmos.DrawWireCube(Trigger.WorldCenter, gc);
    }
}
