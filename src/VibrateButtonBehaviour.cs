/*
 * A vibration button that loads the saved setting into GeneralSettings on Awake, flips and saves
 * it on click, and shows the matching icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class VibrateButtonBehaviour : MonoBehaviour
{
    public Image SpriteRenderer;
    public Sprite VibrationOnSprite;
    public Sprite VibrationOffSprite;

    #region UnityMethods

    private void Awake()
    {
        // The value is stored as an integer; a missing key defaults to 1, so vibration starts on.
        GeneralSettings.IsVibrationOn =
            System.Convert.ToBoolean(PlayerPrefs.GetInt("IsVibrationOn", 1));
        SetSprite();
    }

    #endregion
    
    #region Methods

    public void OnClick()
    {
        GeneralSettings.IsVibrationOn = !GeneralSettings.IsVibrationOn;
        // The setting is saved at once, so it persists even if the app closes without saving
        // later.
        PlayerPrefs.SetInt("IsVibrationOn", GeneralSettings.IsVibrationOn ? 1 : 0);
        SetSprite();
        
    }

    #endregion

    private void SetSprite()
    {
        SpriteRenderer.sprite = GeneralSettings.IsVibrationOn
            ? VibrationOnSprite
            : VibrationOffSprite;
    }
}
