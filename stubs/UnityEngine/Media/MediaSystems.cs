// Stand-in for the Unity engine: the per-frame advance of audio sources and animators, and the reset of media state between runs.
using System.Linq;

namespace UnityEngine
{
    internal static class MediaSystems
    {
        public static void Tick(float scaledDt, float unscaledDt)
        {
            foreach (var go in Engine.Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                    {
                        if (c is AudioSource a && a.enabled && !a.destroyed) a.Advance(scaledDt);
                        else if (c is Animator an && an.enabled && !an.destroyed) an.Update(scaledDt);
                    }
        }

        public static void Reset()
        {
            RenderTexture.Reset();
            Graphics.DrawnNow.Clear();
            Shader.Reset();
            Animator.ResetStateLengths();
            AudioListener.pause = false;
            EventSystems.EventSystem.current = null;
            Gizmos.color = Color.white;
        }
    }
}
