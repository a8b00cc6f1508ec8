/*
 * Wraps Unity Ads behind IAdManager. Init starts the SDK, and isUnityAdsAllowed gates every show
 * call and Init's result. Interstitials are also skipped when GeneralSettings.NoAds is set, but
 * rewarded videos are not. Rewarded videos log their outcome by default.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

[Serializable]
public class UnityAdsProperties
{
    public string GameId_Android = string.Empty;
    public string GameId_iOS = string.Empty;
}

public class UnityAddsManager : MonoBehaviour, IAdManager
{
    public bool IsTestMode;
    public UnityAdsProperties Properties;

    public bool isUnityAdsAllowed;

    public bool IsInitialized => Advertisement.isInitialized;

    bool NoAds => GeneralSettings.NoAds;

    public bool Init()
    {
        try
        {
            if (Advertisement.isSupported)
            {
                // The SDK is initialized before the allowed flag is checked, so Init still starts
                // the SDK when it returns false for disallowed ads.
                Advertisement.Initialize(Properties.GameId_Android, IsTestMode);
                if (!isUnityAdsAllowed)
                {
                    return false;
                }
                return true;
            }
            else
            {
                Debug.Log("Unity Ads is not supported");
                return false;
            }
        }
        catch (Exception err)
        {
            // Exceptions are only logged, and Init falls through to return false.
            Debug.Log(string.Format("ERROR int Unity Ads Init --- {0}", err.Message));
        }

        return false;

    }

    public void ShowAd()
    {
        if (NoAds || !isUnityAdsAllowed) return;
        Advertisement.Show();
    }

    /// <summary>
    /// Null options are replaced with ones that route the result to HandleShowResult; callers
    /// passing their own options handle the result themselves.
    /// </summary>
    public void ShowRewardeVideo(ShowOptions options = null)
    {
        if (!isUnityAdsAllowed) return;
        if (options == null)
        {
            options = new ShowOptions() { resultCallback = HandleShowResult };
        }
        Debug.Log("********************Reward video********************");
        Advertisement.Show("rewardedVideo", options);
    }

    public bool IsRewardVideoReady()
    {
        if (!isUnityAdsAllowed) return false;
        return Advertisement.IsReady("rewardedVideo");
    }

    public void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed");
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
}
