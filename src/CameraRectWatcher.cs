/*
 * Each frame activates registered triggers whose positions fall inside ActiveRect and deactivates
 * the rest. A position counts when its direction from CameraRect is within 110 degrees of
 * CameraRect's rotation and its canvas coordinates lie in ActiveRect's rect. Start disables the
 * component when either rect is missing.
 */
using Unity.Components.Logs;
using UnityEngine;
using System.Collections.Generic;

public class CameraRectWatcher : MonoBehaviour
{
    public RectTransform CameraRect;
    public RectTransform ActiveRect;

    public List<CameraRectTrigger> Targets = new List<CameraRectTrigger>();

    void Start()
    {
        if(CameraRect==null || ActiveRect==null)
        {
            Log.Error("unable to init CameraRectWatcher, no CameraRect or ActiveRect provided");
            enabled = false;
            return;
        }

    }

    public void RegisterTrigger(CameraRectTrigger t)
    {
        Targets.Add(t);
    }

    void Update()
    {
        foreach(var t in Targets)
        {
            // Destroyed triggers stay in the list and are skipped. Activate and Deactivate are
            // called every frame, but only a change of state raises an event.
            if (t == null)
                continue;

            var rect = t.transform;
            if (IsIntersects(rect.position))
            {
                t.Activate();
            }
            else
            {
                t.Deactivate();
            }
        }
    }

    bool IsIntersects(Vector3 position)
    {
        var newRot = Quaternion.LookRotation((position - CameraRect.position).normalized);
        var cameraRot = CameraRect.rotation;
        
        if(Quaternion.Angle(newRot, cameraRot) <= 110)
        {
            var coords = CameraRect.GetCanvasCoordinated(position);
            return ActiveRect.rect.Contains(coords);
        }
        return false;
    }
}
