/*
 * Wraps the Vungle SDK behind IAdManager for a rewarded placement. When allowed, Init snapshots
 * the placement ids, starts the SDK with the Android app id and subscribes to its events. Those
 * events update each placement's playable flag and set IsInitialized. They also pause and resume
 * background music and forward Started, IsComplete or Closed to listeners added with Subscribe.
 * OnApplicationPause passes the app's pause state on to the SDK.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using System.Linq;

public class VungleResultEvent : UnityEvent<VungleResult> { }

[Serializable]
public class VungleProperties {
    public string iOSAppID = "YOUR_VUNGLE_IOS_APP_ID";
    public string androidAppID = "YOUR_VUNGLE_ANDROID_APP_ID";
    public string windowsAppID = "YOUR_VUNGLE_WINDOWS_APP_ID";
}

public class VungleAds : MonoBehaviour, IAdManager {
    public VungleProperties Properties;

    //placements IDs names in Vungle Dashboard
    Dictionary<string, bool> placements = new Dictionary<string, bool>() { { "DEFAULT9448760",  false } };
    /// <summary>
    /// Filled only by Init, so PlayRewardVideo needs Init to have run; it plays the first id.
    /// </summary>
    List<string> _placementIdList;

    public bool isVungleAllowed = false;

    readonly VungleResultEvent AdResult = new VungleResultEvent();

    bool NoAds => GeneralSettings.NoAds;

    public bool IsInitialized { get; private set; }
    public bool IsRewardVideoReady
    {
        get
        {
            // Reports only the first placement's flag, which adPlayableEvent updates; before any
            // event it is false.
            return placements.First().Value;
        }
    }

    public bool Init() {
        try
        {
            if (!isVungleAllowed)
            {
                return false;
            }
            DebugLog("Initializing the Vungle SDK");
            _placementIdList = new List<string>(placements.Keys);

            // Vungle.init receives the ids as an array, copied here from the dictionary keys.
            var ids = new string[placements.Keys.Count];
            placements.Keys.CopyTo(ids, 0);
            var appId = Properties.androidAppID;
            Vungle.init(appId, ids);
            initializeEventHandlers();

            return true;
        }
        catch (Exception err)
        {
            Debug.Log(string.Format("ERROR in Vungle Ads Init --- {0}", err.Message));
        }

        return false;
    }

    public void Subscribe(UnityAction<VungleResult> action) {
        AdResult.AddListener(action);
    }

    public void Unsubscribe(UnityAction<VungleResult> action) {
        AdResult.RemoveListener(action);
    }

    public void UnsubscribeAll() {
        AdResult.RemoveAllListeners();
    }

    public void PlayRewardVideo() {
        if (!isVungleAllowed) return;
        Vungle.playAd(_placementIdList[0]);
    }

    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            Vungle.onPause();
        }
        else {
            Vungle.onResume();
        }
    }

    private void initializeEventHandlers() {
        Vungle.onAdStartedEvent += (placementID) => {
            this.DebugLog("Ad " + placementID + " is starting!  Pause your game  animation or sound here.");
            Singleton<GameManager>.Instance.StopBackgroundMusic(true);
            AdResult.Invoke(VungleResult.Started);
        };
        // A completed view is reported as IsComplete and anything else as Closed; background music
        // restarts in both cases.
        Vungle.onAdFinishedEvent += (placementID, args) => {
            this.DebugLog("Ad finished - placementID " + placementID
                + ", was call to action clicked:" + args.WasCallToActionClicked
                + ", is completed view:" + args.IsCompletedView);
            if (args.IsCompletedView) {
                AdResult.Invoke(VungleResult.IsComplete);
            }
            else {
                AdResult.Invoke(VungleResult.Closed);
            }

            Singleton<GameManager>.Instance.PlayBackgroundMusic(true);
        };
        Vungle.adPlayableEvent += (placementID, adPlayable) => {
            this.DebugLog("Ad's playable state has been changed! placementID " + placementID + ". Now: " + adPlayable);
            // Assigning through the indexer adds an id the dictionary did not yet hold, so unknown
            // placements are recorded too.
            placements[placementID] = adPlayable;
        };
        Vungle.onLogEvent += (log) => {
            this.DebugLog("Log: " + log);
        };
        Vungle.onInitializeEvent += () => {
            this.IsInitialized = true;
            this.DebugLog("SDK initialized");
        };
    }

    private void DebugLog(string message) {
        // DateTime.Today carries only the date, with its time set to midnight.
        Debug.Log(string.Format("VungleUnitySample {0}: {1}", DateTime.Today, message));
    }
}
