// Stand-in for the Unity engine: Random over a seeded System.Random, so runs repeat exactly.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _rng = new System.Random(0);
        static int _seed;

        public static int seed
        {
            get => _seed;
            set => InitState(value);
        }

        public static void InitState(int seed)
        {
            _seed = seed;
            _rng = new System.Random(seed);
        }

        internal static void Reset() => InitState(0);

        public static float value => _rng.Next(0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) =>
            min == max ? min : min + (int)((long)(max - min) * _rng.Next(0x1000000) / 0x1000000);

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value);
                return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a));
            }
        }

        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
