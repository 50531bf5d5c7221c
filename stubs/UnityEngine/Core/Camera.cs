// Stand-in for the Unity engine: Camera (projection math and the render step's script messages; draws nothing).
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        float? fixedAspect;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public float aspect
        {
            get { return fixedAspect ?? (targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height); }
            set { fixedAspect = value; }
        }

        /// <summary>The camera being rendered, in OnRenderObject and OnRenderImage; null outside the render step.</summary>
        public static Camera current { get; private set; }

        public static Camera main
        {
            get { return Engine.Objects.Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; cullingMask = other.cullingMask;
            clearFlags = other.clearFlags; backgroundColor = other.backgroundColor;
            targetTexture = other.targetTexture; fixedAspect = other.fixedAspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        /// <summary>
        /// Render draws nothing and sends no messages in this stub. Unity's Camera.Render renders
        /// the camera's view at once.
        /// </summary>
        public void Render() { }
        /// <summary>
        /// This stub renders nothing and always returns true whatever faceMask is. Unity renders
        /// the selected cube faces and returns false if rendering fails.
        /// </summary>
        public bool RenderToCubemap(RenderTexture cubemap, int faceMask) { return true; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            return new Vector3(p.x / (halfH * aspect) * 0.5f + 0.5f, p.y / halfH * 0.5f + 0.5f, p.z);
        }

        internal static void RenderAll()
        {
            var cameras = Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>())
                .Where(c => c.enabled).ToArray();
            foreach (var cam in cameras)
            {
                if (!cam.isActiveAndEnabled) continue;
                current = cam;
                foreach (var mb in Engine.Live().ToArray()) Messages.Send(mb, "OnRenderObject");
                var effects = cam.gameObject.components.OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled && Messages.Has(m, "OnRenderImage")).ToArray();
                if (effects.Length == 0) continue;
                int w = cam.targetTexture != null ? cam.targetTexture.width : Screen.width;
                int h = cam.targetTexture != null ? cam.targetTexture.height : Screen.height;
                var source = RenderTexture.GetTemporary(w, h, 24);
                for (int i = 0; i < effects.Length; i++)
                {
                    var dest = i == effects.Length - 1 ? cam.targetTexture : RenderTexture.GetTemporary(w, h, 24);
                    Messages.Send(effects[i], "OnRenderImage", source, dest);
                    RenderTexture.ReleaseTemporary(source);
                    source = dest;
                }
            }
            current = null;
        }
    }
}
