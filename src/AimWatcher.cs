/*
 * Casts a ray along this object's forward axis every frame and drives aim targets from it. A
 * target hit beyond MinDistance is activated. The previous target is deactivated when the ray
 * moves to another object, and losing the hit deactivates the current target.
 */
using UnityEngine;

public class AimWatcher : MonoBehaviour
{
    AimTrigger _currentTarget;

    public LayerMask Mask;

    public bool ShowDebugRay;
    public float MaxDistance = 500;
    public float MinDistance = 100;

    public string BlockTag = "BlockTargets";
    void Update()
    {
        Ray ray = new Ray(transform.position, transform.forward);
        
        float distance = float.PositiveInfinity;
        // Zero MaxDistance means an unbounded ray.
        if (MaxDistance != 0)
        {
            distance = MaxDistance;
        }

        if (ShowDebugRay)
        {
            Debug.DrawRay(ray.origin, ray.direction * distance, Color.red);
        }

        RaycastHit hit;
        bool found = false;
        if (Physics.Raycast(ray, out hit, distance, Mask) && hit.collider != null && hit.collider.transform.gameObject.tag != BlockTag)
        {
            found = true;
            // The distance to the hit object's origin, compared with MinDistance.
            float targetDistance = Vector3.Distance(transform.position, hit.collider.transform.position); 
            var target = hit.collider.gameObject.GetComponent<AimTrigger>();
            if (target != _currentTarget && _currentTarget != null)
            {
                _currentTarget.Deactivate();
            }

            // Zero MinDistance turns the check off. A target closer than MinDistance leaves
            // _currentTarget unchanged, so the earlier target can stay stored even after it was
            // deactivated above.
            if (targetDistance > MinDistance || MinDistance == 0)
            {
                _currentTarget = target;
                if (_currentTarget != null)
                {
                    _currentTarget.Activate();
                }
            }
        }

        // _currentTarget is kept after deactivation, and Deactivate returns early when already
        // inactive, so repeating this every frame raises nothing.
        if (!found && _currentTarget != null)
        {
            _currentTarget.Deactivate();
        }
    }
}
