/*
 * Turns this object only once the RotationInitiator's facing leaves a window measured toward the
 * LL and RT markers. Each frame the initiator's current forward is compared with its starting
 * forward in the XZ and YZ planes; past a limit, that axis follows the initiator offset by the
 * limit, snapping for Keyhole or easing for Elastic, and inside the limit it eases back to the
 * object's starting rotation.
 */
using UnityEngine;
using Unity.Components.Logs;

public class DelayedRotation : MonoBehaviour {
    public enum RotationType {None, Keyhole, Elastic}
    public RotationType VerticalRotation = RotationType.Keyhole;
    public RotationType HorizontalRotation = RotationType.Keyhole;

    public Transform RotationInitiator;
    public Transform LLMarker;
    public Transform RTMarker;
  
    public float ElasticK = 50;
    /// <summary>
    /// Return rate inside the window; at about 1/60 s per frame, 10 gives a lerp factor near 0.17.
    /// </summary>
    private float _backCorrectionK = 10;

    Vector3 _originalForward;
    Quaternion _originalRotation;

    bool _inRotationHZone = false;
    bool _inRotationVZone = false;

    float _hAngleLimit;
    float _vAngleLimit;

    /// <summary>
    /// Side on which each limit was crossed, fixed on the frame a zone is entered and kept while it
    /// stays inside.
    /// </summary>
    float _hEnterSign = 1;
    float _vEnterSign = 1;

    void Start() {
        if (RotationInitiator == null) {
            Log.Debug("RotationInitiator not found, DelayedRotation disabled.");
            Destroy(this);
            return;
        }
        _originalForward = RotationInitiator.forward;
        _originalRotation = transform.rotation;

        var r = RotationInitiator;
        var ll = LLMarker.position;
        var rt = RTMarker.position;
        // Moving the LL marker to the initiator's height makes the horizontal limit a yaw angle;
        // giving the RT marker the initiator's x makes the vertical limit a pitch angle.
        var llv2d = new Vector3(ll.x, r.position.y, ll.z);
        var rotationCenter = _originalForward;            
        var hlimit = Vector3.Normalize(llv2d - r.position);            
        _hAngleLimit = Vector3.Angle(rotationCenter, hlimit);            
        var rtv2d = new Vector3(r.position.x, rt.y, rt.z);
        hlimit = Vector3.Normalize(rtv2d - r.position);
        _vAngleLimit = Vector3.Angle(rotationCenter, hlimit);            
    }

    float GetHAngle() {        
          return Vector2.Angle(new Vector2(_originalForward.x, _originalForward.z), new Vector2(RotationInitiator.forward.x, RotationInitiator.forward.z));
    }

    /// <summary>
    /// The Vector2 values widen to Vector3 with z = 0, so the result is orig.x*cur.z -
    /// orig.z*cur.x; a starting forward of (0, 1) turned to (1, 0) gives -1.
    /// </summary>
    float GetHTrend() {
        return Vector3.Cross(new Vector2(_originalForward.x, _originalForward.z), new Vector2(RotationInitiator.forward.x, RotationInitiator.forward.z)).z;
    }

    float GetVAngle() {        
        return Vector2.Angle(new Vector2(_originalForward.y, _originalForward.z), new Vector2(RotationInitiator.forward.y, RotationInitiator.forward.z));
    }

    float GetVTrend() {
        return Vector3.Cross(new Vector2(_originalForward.y, _originalForward.z), new Vector2(RotationInitiator.forward.y, RotationInitiator.forward.z)).z;
    }

    void Update() {
        var vangle = GetVAngle();
        var hangle = GetHAngle();

        // Both angles are unsigned, so the zone tests ignore side and the trend supplies it.
        bool enterHZone = hangle > _hAngleLimit;
        bool enterVZone = vangle > _vAngleLimit;

        if (enterHZone && !_inRotationHZone) {
            _hEnterSign = GetHTrend() > 0 ? 1 : -1;
        }
        _inRotationHZone = enterHZone;

        if (enterVZone && !_inRotationVZone) {
            _vEnterSign = GetVTrend() > 0 ? -1 : 1;
        }
        _inRotationVZone = enterVZone;

        if (HorizontalRotation != RotationType.None) {
            if (_inRotationHZone) {
                // Example: initiator yaw 40, limit 30 and enter sign -1 give 180 + 40 - 30 = 190.
                var hy = 180 + RotationInitiator.rotation.eulerAngles.y + _hEnterSign * _hAngleLimit;     
                var e = transform.rotation.eulerAngles;
                var t = new Vector3(e.x, hy, e.z);        
                if (HorizontalRotation == RotationType.Elastic) {
                    // Quaternion.Lerp clamps its factor at 1, so with ElasticK 50 any frame longer
                    // than 0.02 s reaches the target outright.
                    var lerpKoef = ElasticK * Time.smoothDeltaTime;
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(t), lerpKoef);
                } else if (HorizontalRotation == RotationType.Keyhole) {
                    transform.rotation = Quaternion.Euler(t);        
                }
            } else {
                
                // Keeping the current pitch stops the horizontal return from undoing the vertical
                // axis; the vertical branch below keeps the current yaw for the same reason.
                var e = _originalRotation.eulerAngles;
                e.x =  transform.rotation.eulerAngles.x;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(e), Time.smoothDeltaTime * _backCorrectionK);
            }
        }

        if (VerticalRotation != RotationType.None) {
            if (_inRotationVZone) {
                // Example: initiator pitch 10, limit 20 and enter sign 1 give 360 - 30 = 330.
                var vUpperLimit = 360 - (RotationInitiator.rotation.eulerAngles.x + _vEnterSign * _vAngleLimit);
                var e = transform.rotation.eulerAngles;
                
                var t = new Vector3(vUpperLimit, e.y, e.z);
                if (VerticalRotation == RotationType.Elastic) {
                    var lerpKoef = ElasticK * Time.smoothDeltaTime;
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(t), lerpKoef);
                } else if (VerticalRotation == RotationType.Keyhole) {
                    transform.rotation = Quaternion.Euler(t);
                }
            } else {
                var e = _originalRotation.eulerAngles;
                e.y =  transform.rotation.eulerAngles.y;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(e), Time.smoothDeltaTime * _backCorrectionK);
            }

        }

    }

    /// <summary>
    /// Editor lines for the initiator's forward and its directions to the LL marker at its own
    /// height and at the RT marker's height, plus a yellow outline and spheres spanning the two
    /// markers.
    /// </summary>
    void OnDrawGizmos() {
                
        var ll = LLMarker.position;
        var rt = RTMarker.position;
        var llv2d = new Vector3(ll.x, rt.y, ll.z);
        var rtv2d = new Vector3(rt.x, ll.y, rt.z);

        var r = RotationInitiator;
        var rv2d = new Vector3(ll.x, r.position.y, ll.z);

        Gizmos.DrawLine(r.position, r.position + 10 * r.forward);
        Gizmos.DrawLine(r.position, r.position + 10 * Vector3.Normalize(rv2d - r.position));
        Gizmos.DrawLine(r.position, r.position + 10 * Vector3.Normalize(llv2d - r.position));

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(ll, rtv2d);
        Gizmos.DrawLine(rt, llv2d);
        Gizmos.DrawLine(ll, llv2d);
        Gizmos.DrawLine(rtv2d, rt);
        Gizmos.DrawWireSphere(ll, 0.1f);
        Gizmos.DrawWireSphere(rt, 0.1f);
    }
}
