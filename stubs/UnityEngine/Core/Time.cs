// Stand-in for the Unity engine's Time and Random (UnityEngine): a frame clock driven by the player
// (deltaTime = step * timeScale) and a seedable random number source.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static float mTimeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This follows the player's frame clock here, unlike Unity, where it is real elapsed time
        /// that also advances within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        /// <summary>
        /// The plain deltaTime is returned here, unlike Unity, which smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return mTimeScale; } set { mTimeScale = Math.Max(0f, value); } }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * mTimeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            mTimeScale = 1f;
        }
    }

    public static class Random
    {
        static int mSeed = Environment.TickCount;
        static System.Random mRandom = new System.Random(mSeed);

        public static void InitState(int seed)
        {
            mSeed = seed;
            mRandom = new System.Random(seed);
        }

        public static int seed { get { return mSeed; } set { InitState(value); } }

        public static float value { get { return (float)mRandom.NextDouble(); } }

        // Both ends included for floats; the upper end excluded for ints.
        public static float Range(float min, float max) { return min + (float)mRandom.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : mRandom.Next(min, max); }

        [Obsolete("Use Random.Range instead")]
        public static float RandomRange(float min, float max) { return Range(min, max); }
        [Obsolete("Use Random.Range instead")]
        public static int RandomRange(int min, int max) { return Range(min, max); }
    }
}
