/*
 * Represents one turret in the shop. Its lock and selection state are read from PlayerPrefs at
 * Start and shown by UpdateControls. A click selects an unlocked item through ShopManager, which
 * deselects the rest, or requests a reward video from AdManager for a locked one. Unlock saves the
 * unlocked state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class ShopItem : MonoBehaviour, IPointerClickHandler
{
    public int Identifier;
    public AdManager AdManager;
    public ShopManager ShopManager;
    public Button WatchButton;
    public Image Image;

    bool _isLocked = false;
    bool _isSelected = false;

    public GameObject Background;
    public GameObject SelectedBakcground;
    public Text SelectText;

    void Start () {
        SelectText = Background.transform.GetChild(0).GetComponent<Text>();
        // Identifier 0 is always unlocked. Other items are unlocked only if their key holds a
        // non-zero value; for example, key ShopItem3 = 1 unlocks item 3.
        if (Identifier == 0) {
            _isLocked = false;
        }
        else {
            _isLocked = PlayerPrefs.GetInt("ShopItem" + Identifier, 0) == 0;
        }

        // An item is selected when its identifier equals the saved SelectedTurret, which defaults
        // to 0, so item 0 starts selected.
        _isSelected = PlayerPrefs.GetInt("SelectedTurret", 0) == Identifier;
        UpdateControls();

        WatchButton.onClick.AddListener(OnWatchVideo);
    }

    public void Select() {
        _isSelected = true;
        ShopManager.Select(this);
        UpdateControls();
    }

    public void Deselect() {
        _isSelected = false;
        UpdateControls();
    }

    public void Unlock() {
        _isLocked = false;
        UpdateControls();
        PlayerPrefs.SetInt("ShopItem" + Identifier, 1);
    }

    void UpdateControls() {
        Background.gameObject.SetActive(!_isSelected);
        SelectedBakcground.gameObject.SetActive(_isSelected);
        WatchButton.gameObject.SetActive(_isLocked);
        // SelectText is looked up here too, in case UpdateControls runs through Select or Unlock
        // before Start has set it.
        if (SelectText == null) {
            SelectText = Background.transform.GetChild(0).GetComponent<Text>();
        }
        // The select label shows only on an unlocked item that isn't selected; a locked item shows
        // the watch button instead.
        SelectText.gameObject.SetActive(!_isSelected && !_isLocked);
    }

    void OnWatchVideo() {
        Debug.Log("Click");
        AdManager.ShowRewardBasedVideoForUnlock(gameObject);
    }

    void HandleRewardResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Unlock();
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

    void VungleEventHandler(VungleResult result)
    {
        switch(result)
        {
            case VungleResult.Started:
                break;
            case VungleResult.IsComplete:
                Unlock();
                break;
            case VungleResult.Closed:
                break;
            default:
                break;
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_isLocked) {
            Select();
        }
        else {
            OnWatchVideo();
        }
    }
}
