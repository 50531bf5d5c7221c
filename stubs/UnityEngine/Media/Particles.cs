// Stand-in for the Unity engine: ParticleSystem and the legacy particle components. No particles are simulated; the components keep their settings and play state.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;

        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => playing;
        public int particleCount { get; private set; }

        public void Play() => Each(p => p.playing = true);
        public void Stop() => Each(p => p.playing = false);
        public void Clear() => Each(p => p.particleCount = 0);
        /// <summary>
        /// Emit only adds to the count here, and no particle expires, so the count falls only
        /// through Clear; in Unity, particles die at the end of their lifetime.
        /// </summary>
        public void Emit(int count) => particleCount += count;

        void Each(System.Action<ParticleSystem> act)
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
        }

        void Awake() => playing = playOnAwake;
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public Vector3 worldVelocity { get; set; }
        public Vector3 localVelocity { get; set; }
        public Vector3 rndVelocity { get; set; }
    }

    public class ParticleAnimator : Component
    {
        public float sizeGrow { get; set; }
        public Vector3 force { get; set; }
        public Vector3 rndForce { get; set; }
    }

    public class ParticleRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }
}
