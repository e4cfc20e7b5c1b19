// Stand-in for UnityEngine.Time: frame time that Engine.Step advances by the given delta (no wall clock).
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, realtimeD;
        static float scale = 1f;

        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value; } }
        public static float realtimeSinceStartup { get { return (float)realtimeD; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // deltaTime is dt times timeScale with no upper cap here, whereas Unity clamps it to
            // Time.maximumDeltaTime.
            deltaTime = dt * scale;
            timeD += deltaTime;
            realtimeD += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            timeD = realtimeD = 0;
            deltaTime = unscaledDeltaTime = 0f;
            scale = 1f;
            frameCount = 0;
        }
    }
}
