/*
 * A toggle menu that plays the open animation on every item, or reverts it, and tracks which state
 * it is in. Disabling the menu resets it, so it reappears closed with every item except the first
 * hidden.
 */
using UnityEngine;

public class Settings_OLD : MonoBehaviour
{
    public AnimationCurveBehaviour[] Items;

    private bool _isOpen;

    #region UnityMethods

    private void OnEnable()
    {
        // If the menu was somehow left open when re-enabled, it is closed by reverting the
        // animations.
        if (_isOpen)
        {
            Close();
        }
    }
    
    private void OnDisable()
    {
        Reset();
    }

    #endregion
    
    #region Methods

    public void OnClick()
    {
        if (_isOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    #endregion

    private void Open()
    {
        foreach (AnimationCurveBehaviour item in Items)
        {
            item.StartAnimate();
        }

        _isOpen = true;
    }
    
    private void Close()
    {
        foreach (AnimationCurveBehaviour item in Items)
        {
            item.Revert();
        }
        
        _isOpen = false;
    }

    private void Reset()
    {
        _isOpen = false;
        // Index 0 is skipped, so the first item stays visible; the other items are shrunk to zero
        // scale.
        for (int i = 0; i < Items.Length; i++)
        {
            if (i == 0)
            {
                continue;
            }
            
            AnimationCurveBehaviour item = Items[i];
            item.transform.localScale = Vector3.zero;
        }
    }
}
