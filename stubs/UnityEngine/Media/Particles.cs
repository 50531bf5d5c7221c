// Stand-in for the Unity engine: ParticleSystem and the legacy particle components. No particles are simulated; the components keep their settings and play state.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing, paused;

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing;
        public int particleCount { get; private set; }

        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => { p.playing = true; p.paused = false; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Each(withChildren, p => p.playing = p.paused = false);
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) => Each(withChildren, p => p.paused = p.playing);
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) => Each(withChildren, p => p.particleCount = 0);
        public bool IsAlive() => playing || particleCount > 0;
        public void Emit(int count) => particleCount += count;

        void Each(bool withChildren, System.Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
        }

        void Awake() { if (playOnAwake) playing = true; }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public Vector3 worldVelocity { get; set; }
        public Vector3 localVelocity { get; set; }
        public Vector3 rndVelocity { get; set; }
        public float emitterVelocityScale { get; set; } = 0.05f;
        public float angularVelocity { get; set; }
        public float rndAngularVelocity { get; set; }
        public bool useWorldSpace { get; set; }
        public int particleCount { get; private set; }

        public void Emit() => particleCount++;
        public void Emit(int count) => particleCount += count;
        public void ClearParticles() => particleCount = 0;
    }

    public class ParticleAnimator : Component
    {
        public bool doesAnimateColor { get; set; } = true;
        public Vector3 worldRotationAxis { get; set; }
        public Vector3 localRotationAxis { get; set; }
        public float sizeGrow { get; set; }
        public Vector3 rndForce { get; set; }
        public Vector3 force { get; set; }
        public float damping { get; set; } = 1f;
        public bool autodestruct { get; set; }
        public Color[] colorAnimation { get; set; } = { Color.white, Color.white, Color.white, Color.white, Color.white };
    }

    public class ParticleRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float cameraVelocityScale { get; set; }
        public float maxParticleSize { get; set; } = 0.25f;
    }
}
