// Stand-in for the Unity engine: Random, the engine's random numbers (backed by System.Random).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? rng.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble is below 1; scaling by a hair over 1 and clamping lets max itself come out.
            double t = Math.Min(1.0, rng.NextDouble() * (1.0 + 1e-7));
            return (float)(minInclusive + (maxInclusive - minInclusive) * t);
        }
    }
}
