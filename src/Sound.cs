/*
 * A sound button whose icon shows the music flag or the SFX flag, chosen by IsSFX. The actual
 * toggling is done by GameManager; the button only refreshes its icon after each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sound : MonoBehaviour
{
    public Image SpriteRenderer;
    public Sprite SoundOnSprite;
    public Sprite SoundOffSprite;
    public bool IsSFX;
    
    void Start()
    {
        // The icon is set in Start, so the saved flags must already be loaded by then.
        SetSprite();
    }

    #region Methods

    public void OnClick()
    {
        Singleton<GameManager>.Instance.OnSoundClick();
        // The refresh runs after GameManager's call, so the icon shows the new state.
        SetSprite();
    }

    
    public void OnSFXClick()
    {
        Singleton<GameManager>.Instance.OnSFXClick();
        SetSprite();
    }
    
    #endregion

    private void SetSprite()
    {
        // Both click methods end up here. Which flag is read depends only on IsSFX, not on which
        // method was called.
        if (IsSFX)
        {
            SpriteRenderer.sprite = GeneralSettings.IsSFXOn
                ? SoundOnSprite
                : SoundOffSprite;
        }
        else
        {
            SpriteRenderer.sprite = GeneralSettings.IsSoundOn
                ? SoundOnSprite
                : SoundOffSprite;
        }
    }
}
