// Stand-in for the Unity engine: Animator and legacy Animation. No clips are sampled; a state runs for its length (1 s unless the host set one) at the animator's speed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string name, float normalizedTime, float length, float speed)
        {
            stateName = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
            this.speed = speed;
        }

        public float normalizedTime { get; }
        public float length { get; }
        public float speed { get; }
        public bool loop => false;
        public int shortNameHash => Animator.StringToHash(stateName ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + stateName);
        public int nameHash => fullPathHash;

        public bool IsName(string name) => name == stateName || name == "Base Layer." + stateName;
        public bool IsTag(string tag) => false;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        string state = "", pending;
        float stateTime, pendingTime;

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public bool applyRootMotion { get; set; }

        internal static void SetStateLength(string stateName, float seconds) => lengths[stateName] = seconds;
        internal static void ResetStateLengths() => lengths.Clear();

        static float LengthOf(string stateName) =>
            stateName != null && lengths.TryGetValue(stateName, out var s) && s > 0f ? s : 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            float t;
            if (!float.IsNegativeInfinity(normalizedTime)) t = normalizedTime * LengthOf(stateName);
            else if (pending != null) t = stateName == pending ? pendingTime : 0f;
            else t = stateName == state ? stateTime : 0f;
            pending = stateName;
            pendingTime = t;
        }

        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName, layer);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = LengthOf(state);
            return new AnimatorStateInfo(state, stateTime / length, length, speed);
        }

        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => (int)GetFloat(name);
        public void SetBool(string name, bool value) => parameters[name] = value ? 1f : 0f;
        public bool GetBool(string name) => GetFloat(name) != 0f;
        public void SetTrigger(string name) => parameters[name] = 1f;
        public void ResetTrigger(string name) => parameters.Remove(name);

        public void Rebind()
        {
            state = "";
            pending = null;
            stateTime = 0f;
        }

        public void Update(float deltaTime)
        {
            if (pending != null)
            {
                state = pending;
                stateTime = pendingTime;
                pending = null;
            }
            stateTime += deltaTime * speed;
        }

        void OnDisable() => Rebind();

        internal void Advance(float scaledDt, float unscaledDt) => Update(updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledDt : scaledDt);
    }

    public class Animation : Behaviour
    {
        public bool playAutomatically { get; set; } = true;
    }
}
