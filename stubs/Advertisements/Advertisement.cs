// Stands in for Unity Ads (UnityEngine.Advertisements): ready once initialized, every ad plays through.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed, Skipped, Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        // Test hooks: make the ads not ready, or end them with another result.
        public static bool TestNotReady;
        public static ShowResult TestResult = ShowResult.Finished;

        public static void Initialize(string gameId)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId = null)
        {
            return initialized && !TestNotReady;
        }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady(placementId))
            {
                Debug.Log("Ad shown: " + (placementId ?? "default"));
                result = TestResult;
            }
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
