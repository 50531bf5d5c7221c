using UnityEngine;

[ExecuteInEditMode]
public class TransformHardLink : MonoBehaviour
{
    public Transform Parent;

    Vector3 _lastPos;
    Vector3 _lastRot;
    Transform _linked;

    void Update()
    {
        if(Parent==null)
        {
            return;
        }

        // A newly set parent starts from its current pose, so the first frame moves nothing.
        if (_linked != Parent)
        {
            _linked = Parent;
            _lastPos = Parent.position;
            _lastRot = Parent.rotation.eulerAngles;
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
