// Stand-in for UnityEngine.Random (Unity is not here; see README).
namespace UnityEngine
{
    public static class Random
    {
        const int Seed = 12345;
        static System.Random rng = new System.Random(Seed);

        // EngineLoop.Reset calls this so every run draws the same numbers.
        internal static void Reset() { rng = new System.Random(Seed); }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive > maxExclusive) return maxExclusive + 1 + rng.Next(minInclusive - maxExclusive);
            return rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        }

        public static float value { get { return (float)rng.NextDouble(); } }
    }
}
