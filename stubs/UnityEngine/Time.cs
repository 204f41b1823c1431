// Stand-in for UnityEngine.Time: driven by Engine.Frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        private static float delta;
        private static float elapsed;
        private static float real;
        private static float levelLoad;

        public static float timeScale = 1f;

        public static float deltaTime
        {
            get { return delta * timeScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return delta; }
        }

        public static float time
        {
            get { return elapsed; }
        }

        /// <summary>
        /// realtimeSinceStartup only moves when a frame advances it here, whereas Unity's follows
        /// the wall clock, even between frames.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return real; }
        }

        public static float timeSinceLevelLoad
        {
            get { return elapsed - levelLoad; }
        }

        internal static void Advance(float deltaTime)
        {
            delta = deltaTime;
            elapsed += deltaTime * timeScale;
            real += deltaTime;
        }

        internal static void LevelLoaded()
        {
            levelLoad = elapsed;
        }

        internal static void Reset()
        {
            delta = 0f;
            elapsed = 0f;
            real = 0f;
            levelLoad = 0f;
            timeScale = 1f;
        }
    }
}
