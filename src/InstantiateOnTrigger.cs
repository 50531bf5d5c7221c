/*
 * Spawns a copy of each non-null object in Objects on the first entry into the box trigger. It
 * then unsubscribes and destroys itself, so it runs once. The Trigger property finds or adds the
 * BBTrigger lazily, and the gizmo draws a cube sized by the box's world X extent.
 */
using Unity.Components.Logs;
using UnityEngine;

[RequireComponent(typeof(BBTrigger))]
public class InstantiateOnTrigger : MonoBehaviour
{
    BBTrigger _trigger;
    public BBTrigger Trigger
    {
        get
        {
            if (_trigger == null)
            {
                _trigger = Utils.Accessor.GetOrCreate<BBTrigger>(gameObject);
            }
            return _trigger;
        }
    }

    public GameObject[] Objects;
    
    void Start()
    {
        Trigger.OnEnter += OnTrigger;
    }

    void OnTrigger(Trigger t)
    {
        Trigger.OnEnter -= OnTrigger;

        if (Objects!=null)
        {
            foreach (var o in Objects)
            {
                if (o != null)
                {
                    var created = Instantiate(o);
                    Log.Debug("'{0}' created by trigger", created.name);
                }
            }
        }

        Destroy(this);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        var sizef = Trigger.WorldSize.x;
        var size = new Vector3(sizef, sizef, sizef);
        Gizmos.DrawCube(Trigger.WorldCenter, size);
    }
}
