/// <summary>
/// A trigger that registers itself on start with the camera-rect watcher, if one exists, so the
/// watcher can activate it.
/// </summary>
public class CameraRectTrigger : Trigger
{
    protected override void OnStart()
    {
        base.OnStart();
        if (Utils.Accessor.CameraRectWatcher != null)
        {
            Utils.Accessor.CameraRectWatcher.RegisterTrigger(this);
        }
    }
}
