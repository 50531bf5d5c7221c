// Stand-in for the Unity engine: Application, Input, PlayerPrefs, Resources, TextAsset and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get { return EngineHost.DataPath; } }
        /// <summary>
        /// Both values are fixed here, whereas Unity reports isEditor as true inside the Editor and
        /// isPlaying as false in edit mode.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isLoadingLevel { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(int index) { Engine.RequestLevel(index); }
        public static void Quit()
        {
            // Sends OnApplicationQuit once and raises a flag for the host, while Unity closes the
            // player.
            if (EngineHost.QuitRequested) return;
            Engine.SendToAll("OnApplicationQuit", null);
            EngineHost.QuitRequested = true;
        }
        /// <summary>
        /// Only writes the address to the console; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
        internal static void Reset() { isLoadingLevel = false; loadedLevel = 0; }
    }

    public enum KeyCode
    {
        G = 103,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> changedAt = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount { get; internal set; }
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && ChangedNow(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && ChangedNow(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        /// <summary>
        /// An axis that was never set reads as 0 here, while Unity throws an ArgumentException for
        /// an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

        static bool ChangedNow(KeyCode key) { int f; return changedAt.TryGetValue(key, out f) && f == Time.frameCount; }
        internal static void SetKey(KeyCode key, bool down)
        {
            if (down ? held.Add(key) : held.Remove(key)) changedAt[key] = Time.frameCount + 1;
        }
        internal static void Reset() { held.Clear(); changedAt.Clear(); axes.Clear(); touchCount = 0; mousePosition = Vector3.zero; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == EngineHost.PlayerPrefsPath) return values;
                values = new Dictionary<string, object>();
                loadedFrom = EngineHost.PlayerPrefsPath;
                if (File.Exists(loadedFrom))
                    foreach (var line in File.ReadAllLines(loadedFrom))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var key = Uri.UnescapeDataString(p[1]);
                        var v = Uri.UnescapeDataString(p[2]);
                        if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                        else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                        else values[key] = v;
                    }
                return values;
            }
        }

        public static void Save()
        {
            var lines = Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key)
                + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            var dir = Path.GetDirectoryName(Path.GetFullPath(loadedFrom));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(loadedFrom, lines);
        }

        static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue; }
        /// <summary>
        /// Every set or delete writes the whole file at once, whereas Unity writes PlayerPrefs to
        /// disk on Save or on quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        internal static void Reset() { values = null; }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text { get { return content; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>
        /// Only files with these extensions, in the one Resources folder under the data path, can
        /// load; Unity searches every Resources folder of the project for any asset type.
        /// </summary>
        static readonly string[] extensions = { ".json", ".txt", ".wav", ".png", ".mat" };

        static string Root { get { return Path.Combine(EngineHost.DataPath ?? "", "Resources"); } }

        static Object LoadFile(string file)
        {
            Object asset;
            if (loaded.TryGetValue(file, out asset) && asset) return asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json": case ".txt": asset = new TextAsset(File.ReadAllText(file)); break;
                case ".wav": asset = AudioClip.FromWav(file); break;
                case ".png": asset = Texture2D.FromPng(file); break;
                case ".mat": asset = Material.FromFile(file); break;
                default: return null;
            }
            if (asset == null) return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            return loaded[file] = asset;
        }

        static IEnumerable<string> Files(string dir, string baseName)
        {
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir).Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant())
                && (baseName == null || Path.GetFileNameWithoutExtension(f) == baseName)).OrderBy(f => f, StringComparer.Ordinal);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            return Files(dir, Path.GetFileName(path)).Select(LoadFile).FirstOrDefault(a => a != null && systemTypeInstance.IsInstanceOfType(a));
        }

        public static Object[] LoadAll(string path)
        {
            return Files(Path.Combine(Root, path ?? ""), null).Select(LoadFile).Where(a => a != null).ToArray();
        }

        internal static void Reset() { loaded.Clear(); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task request;
        volatile bool done;
        string body = "", failure;

        public WWW(string url)
        {
            request = Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.GetAsync(url))
                    {
                        body = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { failure = e.Message; }
                done = true;
            });
        }

        public bool isDone { get { return done; } }
        internal void Await() { if (!request.Wait(TimeSpan.FromSeconds(30))) { failure = "Request timeout"; done = true; } }
        public string text { get { return done ? body : ""; } }
        public string error { get { return done ? failure : null; } }
    }
}
