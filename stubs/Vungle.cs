// Stand-in for the Vungle ad SDK, not the SDK: no ad is played; it raises the events that a played ad would.
using System;
using UnityEngine;

public class AdFinishedEventArgs
{
    public bool WasCallToActionClicked;
    public bool IsCompletedView;
}

public static class Vungle
{
    public static event Action onInitializeEvent;
    public static event Action<string> onAdStartedEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string> onLogEvent;

    /// <summary>
    /// Initialises on the next frame: the SDK then reports itself ready and each placement playable.
    /// </summary>
    public static void init(string appId, string[] placementIds)
    {
        Debug.Log("Vungle: init " + appId);
        Engine.Later(() =>
        {
            onInitializeEvent?.Invoke();
            foreach (var id in placementIds)
            {
                adPlayableEvent?.Invoke(id, true);
            }
        });
    }

    /// <summary>
    /// The ad starts at once and is watched to its end on the next frame.
    /// </summary>
    public static void playAd(string placementId)
    {
        Debug.Log("Vungle: playing " + placementId);
        onAdStartedEvent?.Invoke(placementId);
        Engine.Later(() => onAdFinishedEvent?.Invoke(placementId, new AdFinishedEventArgs { IsCompletedView = true }));
    }

    public static void onPause() => Debug.Log("Vungle: paused");

    public static void onResume() => Debug.Log("Vungle: resumed");

    internal static void Reset()
    {
        onInitializeEvent = null;
        onAdStartedEvent = null;
        onAdFinishedEvent = null;
        adPlayableEvent = null;
        onLogEvent = null;
    }
}
