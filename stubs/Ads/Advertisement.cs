// Stand-in for the Unity Ads service (UnityEngine.Advertisements): Advertisement, ShowOptions, ShowResult.
// Ready once initialised; Show plays the video at once (the game waits meanwhile) and reports Finished.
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
        private static bool sInitialized;

        public static bool isInitialized { get { return sInitialized; } }

        public static void Initialize(string appId, bool testMode = false)
        {
            sInitialized = true;
            PlayerRuntime.Resetting -= OnReset;
            PlayerRuntime.Resetting += OnReset;
            PlayerRuntime.Print("ad: initialised " + appId + (testMode ? " (test mode)" : ""));
        }

        private static void OnReset() { sInitialized = false; }

        /// <summary>
        /// Ready for any zone once initialised, unlike Unity Ads, where a placement can still be
        /// loading.
        /// </summary>
        public static bool isReady(string zoneId = null) { return sInitialized; }

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            ShowResult result = sInitialized ? ShowResult.Finished : ShowResult.Failed;
            PlayerRuntime.Print(sInitialized ? "ad: shown " + (zoneId ?? "default") : "ad: not shown, not initialised");
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
