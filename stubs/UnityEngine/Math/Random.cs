// Stand-in for the Unity engine's Random: a pseudo-random source with the engine's ranges.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // A float in [0, 1] (both ends inclusive, as in the engine).
        public static float value => (float)(generator.Next(0, 16777217) / 16777216.0);

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // The upper bound is excluded; equal bounds give that bound; reversed bounds give (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (maxExclusive > minInclusive) return (int)(minInclusive + (long)(generator.NextDouble() * ((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(generator.NextDouble() * ((long)minInclusive - maxExclusive)));
        }
    }
}
