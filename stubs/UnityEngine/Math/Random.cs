// Stand-in for UnityEngine.Random: a seeded System.Random, only the members used.
using System;

namespace UnityEngine
{
    // A sealed class, not static, as in the Unity version the game was written for (it does `new Random()`).
    public sealed class Random
    {
        static System.Random rng = new System.Random();

        // Stand-in and Unity: sets the seed so a test can repeat a run.
        public static void InitState(int seed) { rng = new System.Random(seed); }


        // Inclusive of both ends.
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }

        // Max is exclusive; an empty range returns min.
        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

    }
}
