// Stand-in for the Unity engine: Random over a seeded System.Random, so runs repeat exactly.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        static int currentSeed;

        public static int seed { get => currentSeed; set => InitState(value); }

        public static void InitState(int seed)
        {
            currentSeed = seed;
            // A given seed repeats the same numbers from run to run, but they are not the numbers
            // Unity's own generator gives for that seed.
            rng = new System.Random(seed);
        }

        internal static void Reset() => InitState(0);

        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) =>
            min == max ? min : min + (int)((long)(max - min) * rng.Next(0x1000000) / 0x1000000);
    }
}
