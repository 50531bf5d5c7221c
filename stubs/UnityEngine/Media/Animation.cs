// Stand-in for the Unity engine: Animator and legacy Animation. No clips are sampled; a state runs for its length (1 s unless the host set one) at the animator's speed.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            stateName = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; }
        public float length { get; }

        public bool IsName(string name) => name == stateName || name == "Base Layer." + stateName;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
        string state = "", pending;
        float stateTime, pendingTime;

        public float speed { get; set; } = 1f;

        internal static void SetStateLength(string stateName, float seconds) => lengths[stateName] = seconds;
        internal static void ResetStateLengths() => lengths.Clear();

        static float LengthOf(string stateName) => lengths.TryGetValue(stateName, out var s) && s > 0f ? s : 1f;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);

        /// <summary>
        /// The layer argument is ignored, because this stub keeps a single state for the whole
        /// animator rather than one state per layer as Unity does.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
        {
            float t;
            if (!float.IsNegativeInfinity(normalizedTime)) t = normalizedTime * LengthOf(stateName);
            else if (pending != null) t = stateName == pending ? pendingTime : 0f;
            else t = stateName == state ? stateTime : 0f;
            pending = stateName;
            pendingTime = t;
        }

        /// <summary>
        /// Every layerIndex reads the one shared state here, whereas Unity answers for the layer
        /// asked.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = LengthOf(state);
            return new AnimatorStateInfo(state, stateTime / length, length);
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

        void OnDisable()
        {
            state = "";
            pending = null;
            stateTime = 0f;
        }
    }

    /// <summary>
    /// Animation has no members in this stub, unlike Unity's legacy Animation, which plays, stops
    /// and lists clips.
    /// </summary>
    public class Animation : Behaviour { }
}
