// Stand-in for the Unity engine: audio clips, sources and the listener. No sound is made; a source plays for its clip's length.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };

        internal static AudioClip FromWav(string path)
        {
            try
            {
                using var r = new BinaryReader(File.OpenRead(path));
                if (Tag(r) != "RIFF") return null;
                r.ReadInt32();
                if (Tag(r) != "WAVE") return null;
                int channels = 0, rate = 0, blockAlign = 0;
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = Tag(r);
                    int size = r.ReadInt32();
                    long next = r.BaseStream.Position + size + (size & 1);
                    if (id == "fmt " && size >= 16)
                    {
                        r.ReadInt16();
                        channels = r.ReadInt16();
                        rate = r.ReadInt32();
                        r.ReadInt32();
                        blockAlign = r.ReadInt16();
                    }
                    else if (id == "data")
                    {
                        if (channels <= 0 || rate <= 0 || blockAlign <= 0) return null;
                        return Create(Path.GetFileNameWithoutExtension(path), size / blockAlign, channels, rate, false);
                    }
                    r.BaseStream.Position = next;
                }
                return null;
            }
            catch (IOException) { return null; }
            catch (System.UnauthorizedAccessException) { return null; }
        }

        static string Tag(BinaryReader r) => Encoding.ASCII.GetString(r.ReadBytes(4));
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip currentClip;
        float position, delay;
        bool playing, paused;
        readonly List<float> oneShots = new List<float>();

        public AudioClip clip
        {
            get => currentClip;
            set { if (!ReferenceEquals(value, currentClip)) { playing = paused = false; position = delay = 0f; currentClip = value; } }
        }

        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        float volumeValue = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

        public bool isPlaying => playing && !paused || oneShots.Count > 0;

        public float time
        {
            get => position;
            set => position = currentClip == null ? 0f : Mathf.Clamp(value, 0f, currentClip.length);
        }

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float seconds)
        {
            if (currentClip == null) return;
            if (playing) position = 0f;
            playing = true;
            paused = false;
            delay = seconds;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) oneShots.Add(clip.length);
        }

        public void Stop()
        {
            playing = paused = false;
            position = delay = 0f;
            oneShots.Clear();
        }

        public void Pause() { if (playing) paused = true; }
        public void UnPause() => paused = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }

        void OnEnable() { if (playOnAwake && currentClip != null) Play(); }
        void OnDisable() => Stop();

        internal void Advance(float dt)
        {
            if (AudioListener.pause && !ignoreListenerPause) return;
            dt *= Mathf.Abs(pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
                if ((oneShots[i] -= dt) <= 0f) oneShots.RemoveAt(i);
            if (!playing || paused) return;
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            float length = currentClip != null ? currentClip.length : 0f;
            position += dt;
            if (position < length) return;
            if (loop && length > 0f) position %= length;
            else { playing = false; position = 0f; }
        }
    }
}
