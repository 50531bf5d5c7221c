// Stand-in for the Unity engine: Graphics, GL, Gizmos and GUILayer. They draw nothing; a blit hands its source to the material and makes its destination the active render texture, as Unity's does; an immediate mesh draw is kept with the camera it went into.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { RenderTexture.active = dest; }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { if (mat != null) mat.mainTexture = source; RenderTexture.active = dest; }
        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) => Blit(source, dest, mat);
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera = null) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { DrawnNow.Add(Camera.current); }

        // The camera each immediate draw went into (null when drawn outside a render pass), for the host.
        internal static readonly System.Collections.Generic.List<Camera> DrawnNow = new System.Collections.Generic.List<Camera>();
    }

    public static class GL
    {
        public const int LINES = 1;
        public const int TRIANGLES = 4;
        public const int TRIANGLE_STRIP = 5;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public sealed class GUILayer : Behaviour { }
}
