// Stand-in for the Unity engine: the object registry, lifecycle messages, the frame loop and the host surface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static void Reset() { Engine.Reset(); }
        public static void RegisterScene(int buildIndex, Action build) { Engine.Scenes[buildIndex] = build; }
        public static void Step(float dt = 1f / 60f) { Engine.Step(dt); }
        public static void Run(float seconds, float dt = 1f / 60f) { RunUntil(() => false, seconds, dt); }
        public static bool RunUntil(Func<bool> done, float maxSeconds, float dt = 1f / 60f)
        {
            double end = Time.unscaledTimeD + maxSeconds - dt * 0.5;
            while (!done())
            {
                if (QuitRequested || Time.unscaledTimeD >= end) return false;
                Step(dt);
            }
            return true;
        }
        public static bool QuitRequested { get; internal set; }
        public static string DataPath { get; set; } = "";
        public static string PlayerPrefsPath { get; set; } = "PlayerPrefs.txt";
        public static void SetLayerNames(params string[] names) { LayerMask.SetNames(names); }
        public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
        public static int TouchCount { get { return Input.touchCount; } set { Input.touchCount = value; } }
        public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void Click(GameObject target)
        {
            EventSystems.ExecuteEvents.Execute(target, new EventSystems.PointerEventData(EventSystems.EventSystem.current), EventSystems.ExecuteEvents.pointerClickHandler);
        }
        public static void SetStateLength(string stateName, float seconds) { Animator.SetStateLength(stateName, seconds); }
        /// <summary>The camera of each Graphics.DrawMeshNow since the reset; null for a draw outside a render pass.</summary>
        public static IReadOnlyList<Camera> MeshesDrawnNow { get { return Graphics.DrawnNow; } }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static bool inFrame;
        static int? pendingLevel;

        internal static IEnumerable<GameObject> Roots() { return Objects.Where(g => g.transform.parent == null).ToArray(); }
        internal static IEnumerable<MonoBehaviour> Live()
        {
            foreach (var go in Objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled) yield return mb;
        }

        internal static void Reset()
        {
            foreach (var go in Objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            Objects.Clear();
            Scenes.Clear();
            pendingDestroys.Clear();
            pendingLevel = null;
            inFrame = false;
            Coroutines.Reset();
            Input.Reset();
            Time.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Screen.Reset();
            Physics.Reset();
            LayerMask.SetNames();
            EngineHost.QuitRequested = false;
            Random.InitState(0);
            MediaSystems.Reset();
        }

        internal static void Step(float dt)
        {
            inFrame = true;
            Time.Advance(dt);
            RunStarts();
            while (Time.NextFixedStep())
                foreach (var mb in Live()) if (mb.started) Messages.Send(mb, "FixedUpdate");
            Time.EndFixedSteps();
            RunStarts();
            foreach (var mb in Live()) if (mb.started) Messages.Send(mb, "Update");
            MediaSystems.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            Coroutines.Tick(false);
            foreach (var mb in Live()) if (mb.started) Messages.Send(mb, "LateUpdate");
            // Collision and trigger messages go out once per frame, after LateUpdate, here. Unity
            // sends them from its physics step, alongside FixedUpdate.
            Physics.Tick();
            Camera.RenderAll();
            Coroutines.Tick(true);
            // Pending destroys run after rendering here. Unity finishes them after the update loop
            // and before rendering.
            foreach (var p in pendingDestroys.ToArray())
                if (p.Value <= Time.timeD) { pendingDestroys.Remove(p); if (p.Key) DestroyNow(p.Key); }
            inFrame = false;
            if (pendingLevel.HasValue) { int level = pendingLevel.Value; pendingLevel = null; LoadLevel(level); }
        }

        static void RunStarts()
        {
            foreach (var mb in Live())
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (Messages.Call(mb, "Start", null) is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
        }

        internal static void RequestLevel(int index)
        {
            if (inFrame) { pendingLevel = index; Application.isLoadingLevel = true; }
            else LoadLevel(index);
        }

        static void LoadLevel(int index)
        {
            Action build;
            if (!Scenes.TryGetValue(index, out build)) { Debug.LogError("Level " + index + " couldn't be loaded"); Application.isLoadingLevel = false; return; }
            foreach (var root in Roots()) if (!root.keptOnLoad && root) DestroyNow(root);
            pendingDestroys.RemoveAll(p => !p.Key);
            Application.loadedLevel = index;
            build();
            Application.isLoadingLevel = false;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            // This stub turns an abstract Collider into a BoxCollider. Unity refuses to add a
            // component of an abstract type.
            if (type == typeof(Collider)) type = typeof(BoxCollider);
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent with invalid type " + type); return null; }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            if (type == typeof(Transform)) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            if (c is RectTransform rt)
            {
                if (go.transform is RectTransform) return go.transform;
                rt.TakePlaceOf(go.transform);
                go.transform.destroyed = true;
                go.components[0] = rt;
                go.transform = rt;
                return rt;
            }
            Serialization.FillNulls(c);
            go.components.Add(c);
            if (go.activeInHierarchy) Wake(c);
            return c;
        }

        static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Messages.Send(c, "Awake"); }
            if (c is Behaviour b && b.isActiveAndEnabled) Messages.Send(c, "OnEnable");
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject go)
        {
            return go.transform.SelfAndDescendants().Select(t => new KeyValuePair<GameObject, bool>(t.gameObject, t.gameObject.activeInHierarchy)).ToList();
        }

        internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var p in before)
            {
                var go = p.Key;
                if (go.destroyed || p.Value == go.activeInHierarchy) continue;
                bool now = !p.Value;
                foreach (var c in go.components.ToArray())
                {
                    if (c.destroyed || go.activeInHierarchy != now) continue;
                    if (now) Wake(c);
                    else
                    {
                        if (c is Behaviour b && b.enabled) Messages.Send(c, "OnDisable");
                        if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!pendingDestroys.Any(p => ReferenceEquals(p.Key, obj)))
                pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToArray();
                foreach (var g in all)
                    if (g.activeInHierarchy)
                        foreach (var c in g.components.ToArray())
                            if (c is Behaviour b && b.isActiveAndEnabled) Messages.Send(c, "OnDisable");
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c.awoken && !c.destroyed) Messages.Send(c, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) Coroutines.StopAll(mb); }
                    g.destroyed = true;
                    Objects.Remove(g);
                }
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.isActiveAndEnabled) Messages.Send(c, "OnDisable");
                if (c.awoken) Messages.Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            else obj.destroyed = true;
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (var go in Objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed) Messages.Send(c, message, arg);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            var key = (type, name);
            MethodInfo[] found;
            if (cache.TryGetValue(key, out found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 2));
            return cache[key] = list.ToArray();
        }

        internal static bool Has(Component target, string name) { return Find(target.GetType(), name).Length > 0; }

        internal static bool Send(Component target, string name, params object[] args)
        {
            if (Find(target.GetType(), name).Length == 0) return false;
            Call(target, name, args);
            return true;
        }

        static bool Fits(MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            return true;
        }

        internal static object Call(Component target, string name, params object[] args)
        {
            args = args ?? new object[0];
            var methods = Find(target.GetType(), name);
            var m = methods.FirstOrDefault(x => Fits(x, args)) ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }
}
