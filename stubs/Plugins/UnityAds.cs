// Stand-in for UnityEngine.Advertisements (Unity Ads). The ad service is not rebuilt: no ad is
// ready, and Show answers Failed as the SDK does; only a test's own call to GiveTestAd readies one
// ad, which Show plays to the end and answers Finished a frame later.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool adReady;

        public static bool isSupported
        {
            get { return true; }
        }

        /// <summary>
        /// A test's call: one ad is ready to show.
        /// </summary>
        public static void GiveTestAd()
        {
            adReady = true;
        }

        public static bool IsReady(string zoneId)
        {
            return adReady;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = adReady ? ShowResult.Finished : ShowResult.Failed;
            adReady = false;
            if (options != null && options.resultCallback != null)
            {
                Engine.Post(() => options.resultCallback(result));
            }
        }
    }
}
