using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared by the tests: a fresh engine with the game's data path, the project's layers and a
/// prefs file of its own, and short ways to build small scenes.
/// </summary>
static class World
{
    public static readonly string Repo = FindRepo();

    public static void Reset()
    {
        EngineHost.Reset();
        EngineHost.DataPath = Path.Combine(Repo, "src");
        EngineHost.PlayerPrefsPath = Path.GetTempFileName();
        EngineHost.SetLayerNames(Example.GameScene.Layers);
    }

    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
            go.transform.parent = parent;
        return go;
    }

    public static T Add<T>(string name, Vector3 position = default(Vector3)) where T : Component
    {
        var go = new GameObject(name);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Starts the routine on the host and tells whether it has ended.
    /// </summary>
    public static Func<bool> Runs(MonoBehaviour host, IEnumerator routine)
    {
        var done = false;
        host.StartCoroutine(Then(routine, () => done = true));
        return () => done;
    }

    static IEnumerator Then(IEnumerator routine, Action done)
    {
        yield return routine;
        done();
    }

    static string FindRepo()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "src", "Assembly-CSharp.csproj")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
