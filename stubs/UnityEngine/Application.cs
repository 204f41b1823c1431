// Stand-in for the small static engine classes the game reads: Application, Screen, SystemInfo,
// SleepTimeout and Handheld.
namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Engine.DataPath; }
        }

        /// <summary>
        /// Adds a registered scene to the running ones; it is built at the start of the next
        /// frame.
        /// </summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return Engine.LoadScene(levelName);
        }
    }

    public static class Screen
    {
        public static int sleepTimeout;

        public static int width
        {
            get { return Engine.ScreenWidth; }
        }

        public static int height
        {
            get { return Engine.ScreenHeight; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Desktop stand-in"; }
        }
    }

    /// <summary>
    /// The device: it has no motor to vibrate.
    /// </summary>
    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }
}
