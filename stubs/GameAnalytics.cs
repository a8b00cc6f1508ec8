// Stand-in for the GameAnalytics SDK, not the SDK: it prints the events it is sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete
    }

    public static class GameAnalytics
    {
        public static void Initialize() => Debug.Log("GameAnalytics: initialized");

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) =>
            Debug.Log($"GameAnalytics: {status} {progression01}");

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) =>
            Debug.Log($"GameAnalytics: {status} {progression01}, score {score}");
    }
}
