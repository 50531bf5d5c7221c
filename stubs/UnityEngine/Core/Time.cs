// Stand-in for the Unity engine: Time, Screen, SystemInfo and Debug.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD, fixedTimeD;
        static float frameDelta;

        public static float time { get { return (float)timeD; } }
        public static float realtimeSinceStartup { get { return (float)unscaledTimeD; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Internal here, while Unity makes Time.frameCount public.
        /// </summary>
        internal static int frameCount { get; private set; }

        internal static void Reset()
        {
            timeD = unscaledTimeD = fixedTimeD = 0;
            deltaTime = unscaledDeltaTime = smoothDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTimeD += dt;
            deltaTime = frameDelta = dt * timeScale;
            timeD += deltaTime;
            smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
        }

        internal static bool NextFixedStep()
        {
            // No cap on catch-up steps in one frame here; Unity limits them through
            // Time.maximumDeltaTime.
            if (fixedDeltaTime <= 0f || fixedTimeD + fixedDeltaTime > timeD + 1e-9) return false;
            fixedTimeD += fixedDeltaTime;
            deltaTime = fixedDeltaTime;
            return true;
        }

        internal static void EndFixedSteps() { deltaTime = frameDelta; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool lockCursor { get; set; }
        public static int sleepTimeout { get; set; } = -2;
        internal static void Reset() { width = 1280; height = 720; lockCursor = false; sleepTimeout = -2; }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
    }

    public static class Debug
    {
        static readonly object gate = new object();
        static void Print(string prefix, object message)
        {
            lock (gate) Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " | "));
        }
        public static void Log(object message) { Print("", message); }
        public static void LogWarning(object message) { Print("Warning: ", message); }
        public static void LogError(object message) { Print("Error: ", message); }
        public static void LogException(Exception exception) { Print("Exception: ", exception); }
        /// <summary>
        /// Both draw nothing here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
