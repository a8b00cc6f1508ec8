// Stand-in for the Unity Ads SDK (an ad service), not the SDK: no ad is shown; it prints what it is asked to show.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>
        /// What the next video reports; a test may make it Skipped or Failed.
        /// </summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log($"Unity Ads: initialized, game id '{gameId}', test mode {testMode}");
        }

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show() => Debug.Log("Unity Ads: interstitial shown");

        public static void Show(string placementId, ShowOptions options)
        {
            var result = NextResult;
            NextResult = ShowResult.Finished;
            Debug.Log($"Unity Ads: {placementId} shown, {result}");
            options.resultCallback?.Invoke(result);
        }

        internal static void Reset()
        {
            isInitialized = false;
            NextResult = ShowResult.Finished;
        }

        public static class Banner
        {
            public static void Show(string placementId) => Debug.Log($"Unity Ads: banner shown in {placementId}");

            public static void Hide() => Debug.Log("Unity Ads: banner hidden");
        }
    }
}
