// Stand-in for the Unity engine: renderers, materials, shaders, textures and meshes. Nothing is drawn; materials keep what is set on them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Renderer : Component
    {
        Material shared;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared; set => shared = value; }

        public Material material
        {
            get
            {
                if (shared != null && shared.owner != this) shared = new Material(shared) { name = shared.name + " (Instance)", owner = this };
                return shared;
            }
            set
            {
                shared = value;
                if (value != null) value.owner = this;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>
        /// This is always true in the stub, unlike Unity, where it is false when the shader cannot
        /// run on the graphics device.
        /// </summary>
        public bool isSupported => true;

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // Any non-empty name gives a shader here, made once and kept until Reset; Unity's
            // Shader.Find returns null for a name it does not know.
            if (!found.TryGetValue(name, out var s) || !s) found[name] = s = new Shader { name = name };
            return s;
        }

        internal static void Reset() => found.Clear();
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal Renderer owner;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Material(string contents)
        {
            var m = Regex.Match(contents ?? "", "Shader\\s*\"([^\"]*)\"");
            shader = Shader.Find(m.Success ? m.Groups[1].Value : "Hidden/InternalErrorShader");
        }

        internal static Material FromFile(string path)
        {
            if (!File.Exists(path)) return null;
            var m = Regex.Match(File.ReadAllText(path), @"^\s*shader\s*:\s*(.+?)\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            return new Material(Shader.Find(m.Success ? m.Groups[1].Value : "Standard")) { name = Path.GetFileNameWithoutExtension(path) };
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string name) => values.TryGetValue(name, out var v) && v is T t ? t : default(T);

        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetColor(string name, Color value) => values[name] = (Vector4)value;
        public Color GetColor(string name) => Get<Vector4>(name);
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public Vector4 GetVector(string name) => Get<Vector4>(name);
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
        /// <summary>
        /// This is true here only for properties already set on this material, unlike Unity, which
        /// answers from the shader's declared properties.
        /// </summary>
        public bool HasProperty(string name) => values.ContainsKey(name);
        /// <summary>
        /// This always succeeds here, while Unity returns false when the pass cannot be used.
        /// </summary>
        public bool SetPass(int pass) => true;

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new System.ArgumentNullException(nameof(mat));
            values.Clear();
            foreach (var p in mat.values) values[p.Key] = p.Value;
        }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        internal static Texture2D FromPng(string path)
        {
            byte[] b;
            try { b = File.ReadAllBytes(path); } catch (IOException) { return null; }
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (b.Length < 24 || !b.Take(8).SequenceEqual(signature) || System.Text.Encoding.ASCII.GetString(b, 12, 4) != "IHDR") return null;
            return new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) { name = Path.GetFileNameWithoutExtension(path) };
        }

        static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }

    public class Cubemap : Texture
    {
        public Cubemap(int size, TextureFormat format, bool mipmap) { width = height = size; }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();
        bool temporary, free;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool isCubemap { get; set; }
        public bool useMipMap { get; set; }
        public static RenderTexture active { get; set; }

        public void Release() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            var rt = pool.FirstOrDefault(t => t.free && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
            if (rt == null) pool.Add(rt = new RenderTexture(width, height, depthBuffer, format) { temporary = true, name = "TempBuffer " + (pool.Count + 1) });
            rt.free = false;
            rt.wrapMode = TextureWrapMode.Repeat;
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            if (temp.temporary) temp.free = true;
            else Debug.LogError("Attempting to release RenderTexture that was not gotten as a temp buffer");
        }

        internal static void Reset() { pool.Clear(); active = null; }
    }

    public class Sprite : Object { }

    public class Mesh : Object
    {
        readonly List<int[]> indices = new List<int[]>();

        public Vector3[] vertices { get; set; } = new Vector3[0];

        /// <summary>
        /// Topology is ignored here and any submesh index grows the list, while Unity keeps the
        /// topology and rejects a submesh at or above subMeshCount.
        /// </summary>
        public void SetIndices(int[] newIndices, MeshTopology topology, int submesh)
        {
            while (indices.Count <= submesh) indices.Add(new int[0]);
            indices[submesh] = (int[])newIndices.Clone();
        }

        public int[] GetIndices(int submesh) => (int[])indices[submesh].Clone();
    }
}
