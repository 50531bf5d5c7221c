using UnityEngine;

[ExecuteInEditMode]
public class TransformHardLink : MonoBehaviour
{
    public Transform Parent;

    Vector3 _lastPos;
    Vector3 _lastRot;

    void Update()
    {
        if(Parent==null)
        {
            return;
        }
        
        // Moves this object opposite to the parent's movement since the last frame, so it keeps
        // its world position rather than following the parent.
        transform.position += _lastPos - Parent.position;
        // Euler angles are added componentwise, which can differ from a true rotation difference.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + _lastRot - Parent.rotation.eulerAngles);
        _lastPos = Parent.position;
        _lastRot = Parent.rotation.eulerAngles;
    }
}
