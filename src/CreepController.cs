/*
 * Moves one creep along a spline from its current T to the end, held a random distance and angle
 * away from the curve plus a fixed random offset, and destroys it when T reaches 1.
 */
using System;
using UnityEngine;
using Utils.Splines;

public class CreepController : MonoBehaviour
{
    public Spline Spline;

    [Range(0,1)]
    public float T;

    [Range(0,100)]
    public float Deviations = 3;

    [Range(0, 100)]
    public float Speed = 10;

    private Vector3 _offset;

    private float _angle;

    private float _angleOffset;

    private float _dOffset;

    public void Init(Spline spline, float dev, float speed)
    {
        Spline = spline;
        Deviations = dev;

        // Speed gains a random boost of up to Deviations tenths of itself: with speed 10 and
        // Deviations 3 the result lies between 10 and 13.
        Speed = speed + speed * UnityEngine.Random.value * Deviations / 10f;

        _offset = GetRandomVector3(10);

        _angleOffset = 360*UnityEngine.Random.value;

        // Radius from 10 to 15 around the spline, rotated in Update by _angleOffset about the
        // tangent.
        _dOffset = 10 + UnityEngine.Random.value*5;
    }

    Vector3 GetRandomVector3(float range)
    {
        return new Vector3((UnityEngine.Random.value - 0.5f) * range, (UnityEngine.Random.value - 0.5f) * range, (UnityEngine.Random.value - 0.5f) * range);
    }
    
    void Update()
    {
        // T grows by Speed/10000 each frame, so frame rate sets the pace: at Speed 10 a creep
        // starting from T 0 needs 1000 frames.
        T = Mathf.Clamp01(Mathf.MoveTowards(T, 1, Speed / 10000f));
        
        Vector3 normal = Spline.GetNormalAt(T, Vector3.up).normalized;

        Quaternion q = Quaternion.AngleAxis(_angleOffset, Spline.GetTangentAt (T).normalized);

        transform.position = Spline.GetPositionAt (T) + _offset + _dOffset*(q* normal);
        transform.Rotate( transform.forward, Mathf.MoveTowards(_angle, 360, Time.deltaTime * 30 * UnityEngine.Random.value));

        if (_angle >= 360)
            _angle = 0;
        
        // MoveTowards lands exactly on 1 once within one step, so this equality check does fire at
        // the end.
        if (T == 1)
            Destroy(gameObject);
    }
}
