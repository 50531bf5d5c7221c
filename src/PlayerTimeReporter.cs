using Unity.Components.Logs;
using UnityEngine;


public class PlayerTimeReporter : ActiveComponent
{
    [Bind("__Player__")]
    Animator _anim;

    const float FREQUENCY = .5f;
    /// <summary>
    /// Starting _lastTime at FREQUENCY skips reporting during the first half second.
    /// </summary>
    float _time, _lastTime = FREQUENCY;


    protected override void OnInit()
    {
        BindContainer.BindObjects(this);
    }

    void FixedUpdate()
    {
        if(_anim!=null)
        {
            _time = _anim.GetCurrentTime();
            // Throttles model updates to roughly one every 0.5 s of animator time.
            if(_time > _lastTime)
            {
                _lastTime = _time + FREQUENCY;
                _model.PlayerTime = _time;
            }
        }
    }

}
