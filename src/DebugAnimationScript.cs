/*
 * Drives the Animator on the same object: optionally starts a named clip at startup and applies
 * the Speed field every frame, so changes to it take effect live.
 */
using UnityEngine;

[RequireComponent(typeof (Animator))]
public class DebugAnimationScript : MonoBehaviour 
{
    public float Speed = 1.0f;
    public string AutoPlayClip;

    public float NormalizedInterval = 0.02f;
    private float _nextTime = 0.01f;
    
    AnimatorStateInfo _state;

    Animator _animator;

    public bool CreateCheckPoints;
    public Transform PositionTracker;
    public GameObject Checkpoint;

    int i = 0;

    public void Start()
    {
        _animator = GetComponent<Animator>();
        _state = _animator.GetCurrentAnimatorStateInfo(0);
        
        if (!string.IsNullOrEmpty(AutoPlayClip))
        {
            _animator.Play(AutoPlayClip);
        }


        // Keeps the checkpoint's parent object alive across scene loads; Checkpoint must be
        // assigned and have a parent when this flag is set.
        if (CreateCheckPoints)
        {
            DontDestroyOnLoad(Checkpoint.transform.parent.gameObject);
        }

    }



    public void Update()
    {
        _animator.speed = Speed;
    }
}
