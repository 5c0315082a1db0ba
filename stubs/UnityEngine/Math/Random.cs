// Stand-in for the Unity engine: Random, the engine's random numbers (backed by System.Random).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        public static float value => (float)rng.NextDouble();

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

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = insideUnitSphere;
                    if (p.sqrMagnitude > 1e-4f)
                    {
                        return p.normalized;
                    }
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
