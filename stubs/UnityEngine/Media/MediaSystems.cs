// Stand-in for the Unity engine: the per-frame advance of audio sources and animators, and the reset of media state between runs.
using System.Linq;

namespace UnityEngine
{
    internal static class MediaSystems
    {
        public static void Tick(float scaledDt, float unscaledDt)
        {
            foreach (var go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (c is AudioSource a && a.enabled) a.Advance(scaledDt);
                    else if (c is Animator an && an.enabled) an.Advance(scaledDt, unscaledDt);
                }
            }
        }

        public static void Reset()
        {
            RenderTexture.Reset();
            Shader.Reset();
            Animator.ResetStateLengths();
            AudioListener.pause = false;
            AudioListener.volume = 1f;
            EventSystems.EventSystem.current = null;
            Gizmos.color = Color.white;
            Gizmos.matrix = Matrix4x4.identity;
        }
    }
}
