using UnityEngine;

public class ChangeTimeOnTrigger : MonoBehaviour
{
    public BBTrigger Trigger;

    public float Speed = 1f;
    public float TimeValue;
    
    bool _switching;
    
    void Start()
    {
        // A missing trigger is created here, with Trigger's RequireComponent adding a collider.
        if (Trigger == null)
            Trigger = gameObject.AddComponent<BBTrigger>();

        if (Trigger != null)
        {
            Trigger.OnEnter += OnTrigger;
        }
    }

    void OnTrigger(Trigger t)
    {
        Trigger.OnEnter -= OnTrigger;

        _switching = true;
    }

    void Update()
    {
        if (_switching)
        {
            // Eases the global time scale toward TimeValue at Speed units per real second; it
            // never resets afterwards.
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, TimeValue, Time.unscaledDeltaTime * Speed);
            // MoveTowards lands exactly on the target, so this equality ends the ramp.
            if (Time.timeScale == TimeValue)
            {
                _switching = false;
            }
        }
    }
}
