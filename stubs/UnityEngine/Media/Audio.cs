// Stand-in for the Unity engine: audio clips, sources and the listener. No sound is made; a source plays for its clip's length.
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

        /// <summary>
        /// The stream argument is ignored and no sample buffer is kept, so this clip carries only
        /// its name, sample count, channel count and rate.
        /// </summary>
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
                        return channels > 0 && rate > 0 && blockAlign > 0
                            ? Create(Path.GetFileNameWithoutExtension(path), size / blockAlign, channels, rate, false) : null;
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
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip currentClip;
        float position, volumeValue = 1f;
        bool playing, paused;

        public AudioClip clip
        {
            get => currentClip;
            set { if (!ReferenceEquals(value, currentClip)) { Stop(); currentClip = value; } }
        }

        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>
        /// spatialBlend is only stored here and changes nothing, while in Unity it sets how far the
        /// source is treated as 3D.
        /// </summary>
        public float spatialBlend { get; set; }
        public bool isPlaying => playing && !paused;

        public float time
        {
            get => position;
            set => position = currentClip == null ? 0f : Mathf.Clamp(value, 0f, currentClip.length);
        }

        public void Play()
        {
            if (currentClip == null) return;
            if (playing) position = 0f;
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = paused = false;
            position = 0f;
        }

        public void Pause() => paused = playing;
        public void UnPause() => paused = false;

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() => Stop();

        internal void Advance(float dt)
        {
            if (!playing || paused || AudioListener.pause) return;
            float length = currentClip.length;
            position += dt;
            if (position < length) return;
            if (loop && length > 0f) position %= length;
            else Stop();
        }
    }
}
