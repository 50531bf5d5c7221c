/*
 * Each frame, reads the animator's current time plus Offset and pushes it as _CustomTime to every
 * listed material, packed as (time/20, time, time*2, time*3); time 10 gives (0.5, 10, 20, 30).
 */
using System;
using UnityEngine;

public class MaterialsTimeSetter : MonoBehaviour
{
    public UnityEngine.Animator Animator;
    public float Offset;

    public UnityEngine.Material[] Materials;
    
    public Vector4 CustomTime = new Vector4();
    private bool _active;

    private void Start()
    {
        _active = true;
        if (Animator == null)
        {
            Animator = GetComponent<Animator>();
        }
    }

    private void Update()
    {
        if (Animator != null && _active)
        {
            float time = Animator.GetCurrentTime() + Offset;
            CustomTime.x = time / 20;
            CustomTime.y = time;
            CustomTime.z = time * 2;
            CustomTime.w = time * 3;

            for (int i = 0; i < Materials.Length; i++)
            {
                Materials[i].SetVector("_CustomTime", CustomTime);
            }
        }
    }

    /// <summary>
    /// Fractional part by truncation toward zero, so the sign is kept: -1.25 gives -0.25.
    /// </summary>
    public float Frac(float value)
    {
        return value - (float)Math.Truncate(value);
    }
}
