using System.Collections;
using UnityEngine;

/// <summary>
/// Small helpers and extension methods; kept in the global namespace so callers need no using.
/// </summary>
public static class UnityUtils
{
    /// <summary>
    /// Distance under which two points count as the same place.
    /// </summary>
    const float CLOSE_DISTANCE = 0.01f;

    /// <summary>
    /// Each axis is random in [-range, range].
    /// </summary>
    public static Vector3 GetRandomVector3(float range)
    {
        return new Vector3(Random.Range(-range, range), Random.Range(-range, range), Random.Range(-range, range));
    }

    /// <summary>
    /// Scaled axis by axis by mask, so a 0 in the mask keeps that axis at 0.
    /// </summary>
    public static Vector3 GetRandomVector3(float range, Vector3 mask)
    {
        return Vector3.Scale(GetRandomVector3(range), mask);
    }

    /// <summary>
    /// Moves current towards target by at most maxDelta without passing it, e.g. (10, 3, 5) gives 5.
    /// </summary>
    public static ulong MoveTowards(ulong current, ulong target, ulong maxDelta)
    {
        if (current < target)
            return target - current <= maxDelta ? target : current + maxDelta;
        return current - target <= maxDelta ? target : current - maxDelta;
    }

    /// <summary>
    /// Plays the state and yields until it has run once through, or the animator has left it.
    /// </summary>
    public static IEnumerator WaitForAnimation(this Animator animator, string stateName)
    {
        animator.Play(stateName);
        AnimatorStateInfo info;
        do
        {
            // The state switch takes effect on the animator's next update.
            yield return null;
            info = animator.GetCurrentAnimatorStateInfo(0);
        } while (info.IsName(stateName) && info.normalizedTime < 1);
    }

    /// <summary>
    /// Seconds into the current state of the base layer.
    /// </summary>
    public static float GetCurrentTime(this Animator animator)
    {
        var info = animator.GetCurrentAnimatorStateInfo(0);
        return info.normalizedTime * info.length;
    }

    /// <summary>
    /// The world point in the rect's local x/y, the space its rect is given in.
    /// </summary>
    public static Vector2 GetCanvasCoordinated(this RectTransform rect, Vector3 world)
    {
        var local = rect.InverseTransformPoint(world);
        return new Vector2(local.x, local.y);
    }

    public static bool IsCloserTo(this Vector3 position, Vector3 other)
    {
        return Vector3.Distance(position, other) <= CLOSE_DISTANCE;
    }
}
