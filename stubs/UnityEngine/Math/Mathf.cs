// Stand-in for the Unity engine: Mathf, float maths helpers and 2D Perlin (gradient) noise.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        /// <summary>
        /// Unity uses the smallest normal or denormal float, depending on whether the platform
        /// flushes denormals to zero; this stub always uses float.Epsilon.
        /// </summary>
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static int Min(int a, int b) => a < b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float Round(float f) => (float)Math.Round(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        // 2D gradient noise: a pseudo-random unit gradient at each integer lattice point, blended with a
        // quintic fade. Raw values lie in about -0.707..0.707; they are mapped to 0..1 (0.5 on the lattice).
        private static readonly int[] perm = BuildPermutation();

        private static int[] BuildPermutation()
        {
            int[] p = new int[256];
            for (int i = 0; i < 256; i++)
            {
                p[i] = i;
            }
            uint state = 0x9E3779B9u;
            for (int i = 255; i > 0; i--)
            {
                state ^= state << 13;
                state ^= state >> 17;
                state ^= state << 5;
                int j = (int)(state % (uint)(i + 1));
                int tmp = p[i];
                p[i] = p[j];
                p[j] = tmp;
            }
            int[] doubled = new int[512];
            for (int i = 0; i < 512; i++)
            {
                doubled[i] = p[i & 255];
            }
            return doubled;
        }

        private static double Gradient(int hash, double dx, double dy)
        {
            double angle = (hash & 7) * (Math.PI / 4.0);
            return Math.Cos(angle) * dx + Math.Sin(angle) * dy;
        }

        private static double Fade(double t) => t * t * t * (t * (t * 6.0 - 15.0) + 10.0);

        /// <summary>
        /// Unity's documentation says its noise can fall slightly outside 0..1; this stub clamps
        /// every result into 0..1.
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            double fx = Math.Floor((double)x);
            double fy = Math.Floor((double)y);
            int xi = (int)(long)fx & 255;
            int yi = (int)(long)fy & 255;
            double dx = x - fx;
            double dy = y - fy;
            double u = Fade(dx);
            double v = Fade(dy);
            int aa = perm[perm[xi] + yi];
            int ab = perm[perm[xi] + yi + 1];
            int ba = perm[perm[xi + 1] + yi];
            int bb = perm[perm[xi + 1] + yi + 1];
            double x1 = Gradient(aa, dx, dy) + u * (Gradient(ba, dx - 1.0, dy) - Gradient(aa, dx, dy));
            double x2 = Gradient(ab, dx, dy - 1.0) + u * (Gradient(bb, dx - 1.0, dy - 1.0) - Gradient(ab, dx, dy - 1.0));
            double n = x1 + v * (x2 - x1);
            return Clamp01((float)(0.5 + n * 0.70710678));
        }
    }
}
