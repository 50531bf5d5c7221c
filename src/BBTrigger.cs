/*
 * A box-collider trigger that fires once. The first collider to enter that carries ActivatorTag,
 * or any collider when the tag is empty, disables this component and the box and then activates
 * the trigger. WorldCenter and WorldSize give the box position and scaled size in world space.
 */
using Unity.Components.Logs;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BBTrigger : Trigger
{
    public BoxCollider Box { get { return GetComponent<Collider>() as BoxCollider; } }

    public Vector3 WorldCenter
    {
        get { return transform.position + Box.center; }
    }
    public Vector3 WorldSize
    {
        get { return new Vector3(transform.lossyScale.x * Box.size.x, transform.lossyScale.y * Box.size.y, transform.lossyScale.z * Box.size.z); }
    }

    public string ActivatorTag = string.Empty;

    bool IsActivator(Collider other)
    {
        if (string.IsNullOrEmpty(ActivatorTag))
        {
            return true;
        }
        return other != null && other.gameObject != null && string.Equals(other.gameObject.tag, ActivatorTag);
    }

    void OnTriggerEnter(Collider other)
    {
        if (IsActivator(other))
        {
            enabled = false;
            if(Box!=null)
                Box.enabled = false;
            Activate();
        }
    }
}
