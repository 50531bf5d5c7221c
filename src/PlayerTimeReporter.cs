/*
 * Copies the time of the animator bound as the player into the model from FixedUpdate, at most
 * once per REPORT_INTERVAL of animator time. For example, a report at 1.2 holds back the next one
 * until time passes 1.7.
 */
using Unity.Components.Logs;
using UnityEngine;


public class PlayerTimeReporter : ActiveComponent
{
    [Bind("__Player__")]
    Animator _anim;

    const float REPORT_INTERVAL = .5f;
    /// <summary>
    /// Starting _lastTime at REPORT_INTERVAL skips reporting during the first half second.
    /// </summary>
    float _time, _lastTime = REPORT_INTERVAL;


    protected override void OnInit()
    {
        BindContainer.BindObjects(this);
    }

    void FixedUpdate()
    {
        if(_anim!=null)
        {
            _time = _anim.GetCurrentTime();
            if(_time > _lastTime)
            {
                _lastTime = _time + REPORT_INTERVAL;
                _model.PlayerTime = _time;
            }
        }
    }

}
