// Stand-in for the Unity engine: renderers, materials, shaders, textures and meshes. Nothing is drawn; materials keep what is set on them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7, DefaultHDR = 9, ARGBFloat = 11 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }

        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set => shared = (Material[])(value ?? new Material[0]).Clone(); }

        public Material material
        {
            get => shared.Length > 0 ? Own(0) : null;
            set { sharedMaterial = value; if (value != null) value.owner = this; }
        }

        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) Own(i); return sharedMaterials; }
            set { sharedMaterials = value; foreach (var m in shared) if (m != null) m.owner = this; }
        }

        Material Own(int i)
        {
            var m = shared[i];
            if (m == null || m.owner == this) return m;
            shared[i] = new Material(m) { name = m.name + " (Instance)", owner = this };
            return shared[i];
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        internal Shader(string name) { this.name = name; }

        public bool isSupported => true;
        public int maximumLOD { get; set; } = -1;

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!found.TryGetValue(name, out var s) || !s) found[name] = s = new Shader(name);
            return s;
        }

        public static int PropertyToID(string name) => name.GetHashCode();

        internal static void Reset() => found.Clear();
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly HashSet<string> keywords = new HashSet<string>();
        internal Renderer owner;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public Material(string contents)
        {
            var m = Regex.Match(contents ?? "", "Shader\\s*\"([^\"]*)\"");
            shader = m.Success ? Shader.Find(m.Groups[1].Value) : Shader.Find("Hidden/InternalErrorShader");
            name = shader.name;
        }

        internal static Material FromFile(string path)
        {
            if (!File.Exists(path)) return null;
            var m = Regex.Match(File.ReadAllText(path), @"^\s*shader\s*:\s*(.+?)\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            return new Material(Shader.Find(m.Success ? m.Groups[1].Value : "Standard")) { name = Path.GetFileNameWithoutExtension(path) };
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public string[] shaderKeywords { get => keywords.ToArray(); set { keywords.Clear(); keywords.UnionWith(value ?? new string[0]); } }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInt(string name, int value) => floats[name] = value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var v) ? v : vectors.TryGetValue(name, out var w) ? (Color)w : default(Color);
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : colors.TryGetValue(name, out var c) ? (Vector4)c : default(Vector4);
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var v) ? v : null;

        public bool HasProperty(string name) =>
            floats.ContainsKey(name) || vectors.ContainsKey(name) || colors.ContainsKey(name) || textures.ContainsKey(name);

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new System.ArgumentNullException(nameof(mat));
            Copy(mat.floats, floats);
            Copy(mat.vectors, vectors);
            Copy(mat.colors, colors);
            Copy(mat.textures, textures);
            keywords.Clear();
            keywords.UnionWith(mat.keywords);
        }

        static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
        {
            to.Clear();
            foreach (var p in from) to[p.Key] = p.Value;
        }

        public bool SetPass(int pass) => true;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public TextureFormat format { get; }

        public void Apply() { }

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
        public Cubemap(int size, TextureFormat format, bool mipmap)
        {
            width = height = size;
            this.format = format;
        }

        public TextureFormat format { get; }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();
        bool temporary, inPool, created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool isCubemap { get; set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;

        public bool Create() => created = true;
        public bool IsCreated() => created;
        public void Release() => created = false;
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            var rt = pool.FirstOrDefault(t => t.inPool && t && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
            if (rt == null)
            {
                rt = new RenderTexture(width, height, depthBuffer, format) { temporary = true, name = "TempBuffer " + (pool.Count + 1) };
                pool.Add(rt);
            }
            rt.inPool = false;
            rt.wrapMode = TextureWrapMode.Repeat;
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            if (!temp.temporary) { Debug.LogError("Attempting to release RenderTexture that was not gotten as a temp buffer"); return; }
            temp.inPool = true;
        }

        internal static void Reset()
        {
            pool.Clear();
            active = null;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
    }

    public class Mesh : Object
    {
        readonly List<int[]> indices = new List<int[]>();
        readonly List<MeshTopology> topologies = new List<MeshTopology>();

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int vertexCount => vertices.Length;
        public int subMeshCount => indices.Count;

        public int[] triangles
        {
            get => indices.Count > 0 ? (int[])indices[0].Clone() : new int[0];
            set => SetIndices(value, MeshTopology.Triangles, 0);
        }

        public void SetIndices(int[] newIndices, MeshTopology topology, int submesh)
        {
            while (indices.Count <= submesh) { indices.Add(new int[0]); topologies.Add(MeshTopology.Triangles); }
            indices[submesh] = (int[])newIndices.Clone();
            topologies[submesh] = topology;
        }

        public int[] GetIndices(int submesh) => (int[])indices[submesh].Clone();
        public MeshTopology GetTopology(int submesh) => topologies[submesh];
        public void SetTriangles(int[] triangles, int submesh) => SetIndices(triangles, MeshTopology.Triangles, submesh);

        public void Clear()
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0];
            indices.Clear(); topologies.Clear();
        }

        public void RecalculateNormals() => normals = new Vector3[vertices.Length];
        public void RecalculateBounds() { }
    }
}
