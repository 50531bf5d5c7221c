/*
 * Answers whether a world point is closer to this camera than its far clip plane minus a margin;
 * it is a pure distance check that ignores the view direction.
 */
using App.Controllers.Dialogs;
using App.Data;
using Unity.Components;
using Unity.Components.Events;
using Unity.Components.Logs;
using Unity.Extensions;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    public float FAR_CLIP_PLANE_OFFSET = 50f;

    public bool IsPointVisible(Vector3 point)
    {
        float dist = Vector3.Distance(point, transform.position);

        return dist < GetComponent<Camera>().farClipPlane - FAR_CLIP_PLANE_OFFSET;
    }
    
}
