using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows ads through Unity Ads, or Vungle when Unity Ads has no rewarded video.
/// </summary>
public class AdManager : MonoBehaviour
{
    #region Public fields

    /// <summary>
    /// Unity Ads manager.
    /// </summary>
    public UnityAddsManager UnityAddsManager;

    /// <summary>
    /// Vungle ads manager.
    /// </summary>
    public VungleAds VungleAds;

    /// <summary>
    /// Is banner showing.
    /// </summary>
    public bool IsBannerShowing { get; private set; }

    #endregion

    #region Private fields

    /// <summary>
    /// Shop item which waits for reward video to unlock.
    /// </summary>
    private GameObject _unlockItem;

    #endregion

    #region Unity methods

    private void Start()
    {
        GeneralSettings.NoAds = PlayerPrefs.GetInt("NoAds", 0) == 1;
        UnityAddsManager.Init();
        VungleAds.Init();
        VungleAds.Subscribe(HandleVungleResult);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Method which show interstitial ad.
    /// </summary>
    public void ShowAdd()
    {
        UnityAddsManager.ShowAd();
    }

    /// <summary>
    /// Is any reward video ready.
    /// </summary>
    public bool IsRewardVideoReady()
    {
        return UnityAddsManager.IsRewardVideoReady() || VungleAds.IsRewardVideoReady;
    }

    /// <summary>
    /// Method which show reward video for continue.
    /// </summary>
    /// <returns>True if video is shown.</returns>
    public bool ShowRewardVideoForLife()
    {
        return ShowRewardVideo();
    }

    /// <summary>
    /// Method which show reward video for unlocking shop item.
    /// </summary>
    /// <param name="item">Shop item which gets the video result.</param>
    public void ShowRewardBasedVideoForUnlock(GameObject item)
    {
        GameManager.videoForUnlock = true;
        _unlockItem = item;
        if (!ShowRewardVideo())
        {
            GameManager.videoForUnlock = false;
        }
    }

    /// <summary>
    /// Method which show banner.
    /// </summary>
    public void RequestBanner()
    {
        if (GeneralSettings.NoAds)
        {
            return;
        }
        Advertisement.Banner.Show("banner");
        IsBannerShowing = true;
    }

    /// <summary>
    /// Method which hide banner.
    /// </summary>
    public void RemoveAds()
    {
        Advertisement.Banner.Hide();
        IsBannerShowing = false;
    }

    #endregion

    #region Private methods

    private bool ShowRewardVideo()
    {
        if (UnityAddsManager.IsRewardVideoReady())
        {
            UnityAddsManager.ShowRewardeVideo(new ShowOptions { resultCallback = HandleShowResult });
            return true;
        }
        if (VungleAds.IsRewardVideoReady)
        {
            VungleAds.PlayRewardVideo();
            return true;
        }
        return false;
    }

    private void HandleShowResult(ShowResult result)
    {
        UnityAddsManager.HandleShowResult(result);
        OnVideoResult("HandleRewardResult", result, result == ShowResult.Finished);
    }

    private void HandleVungleResult(VungleResult result)
    {
        if (result != VungleResult.Started)
        {
            OnVideoResult("VungleEventHandler", result, result == VungleResult.IsComplete);
        }
    }

    /// <summary>
    /// The result goes to the shop item that waits for it; else, for a continue, a video watched to the end
    /// continues the run and any other ends it.
    /// </summary>
    private void OnVideoResult(string itemHandler, object result, bool isWatched)
    {
        if (GameManager.videoForUnlock)
        {
            GameManager.videoForUnlock = false;
            _unlockItem.SendMessage(itemHandler, result);
        }
        else if (GameManager.videoForContinue && isWatched)
        {
            Singleton<GameManager>.Instance.CountinueGame();
        }
        else if (GameManager.videoForContinue)
        {
            Singleton<GameManager>.Instance.OnDeath(false);
        }
    }

    #endregion
}
