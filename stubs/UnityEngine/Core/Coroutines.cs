// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int lastFrame;
        internal double resumeAt;
        internal Coroutine waitFor;
        internal WWW www;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        internal static void Reset() { running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                c.lastFrame = Time.frameCount;
                c.waitFor = null; c.www = null; c.endOfFrame = false; c.resumeAt = 0;
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); more = false; }
                if (!more) { Finish(c); return; }
                object y = c.routine.Current;
                if (y is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
                else if (y is WaitForEndOfFrame) c.endOfFrame = true;
                else if (y is WWW www) c.www = www;
                else if (y is IEnumerator nested)
                {
                    var child = new Coroutine { owner = c.owner, routine = nested };
                    running.Add(child);
                    Advance(child);
                    if (child.done) continue;
                    c.waitFor = child;
                    child.waiters.Add(c);
                }
                else if (y is Coroutine other && !other.done) { c.waitFor = other; other.waiters.Add(c); }
                else if (y is Coroutine) continue;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            foreach (var w in c.waiters.ToArray()) if (!w.done && w.waitFor == c) Advance(w);
            c.waiters.Clear();
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done || c.endOfFrame != endOfFrame || c.waitFor != null) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (!endOfFrame && c.lastFrame == Time.frameCount) continue;
                if (c.www != null) c.www.Await();
                if (c.resumeAt > Time.timeD) continue;
                Advance(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.Where(c => ReferenceEquals(c.owner, owner)).ToArray()) { c.waiters.Clear(); Finish(c); }
        }
    }
}
