/*
 * Switches between menu screens. Open activates the item of the requested type and deactivates
 * every other item. Each item runs a coroutine on its manager that sets IsBlockInput while it
 * shows or hides its menu with a 0.1 s delay, and the click handlers return early while input is
 * blocked. Start hands each item its Manager, so it must run before any Open. The main-menu
 * handler also restarts the snow particles and puts the turret into menu mode.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class MenuItemOLD
{
    public MenuType Type;

    public GameObject Menu;
    public AnimationCurveBehaviour[] AnimationCurveBehaviours;

    public MenuManager Manager;

    /// <summary>
    /// Shared by every item. Together with IsFirstTime it skips StartAnimate for the first two
    /// behaviours iterated after launch, across all items and activations. Every later behaviour
    /// animates; for example, with two items of two behaviours each, only the second item's
    /// behaviours animate on first showing.
    /// </summary>
    public static bool IsSecondTime = false;

    public void Activate()
    {
        Manager.StartCoroutine(this._Activate());
    }

    private IEnumerator _Activate()
    {
        // Input is blocked before the delay, so clicks during the 0.1 s transition are ignored by
        // the manager's handlers.
        Manager.IsBlockInput = true;
        yield return new WaitForSeconds(0.1f);
        Menu.gameObject.SetActive(true);
        foreach (var behaviour in AnimationCurveBehaviours) {
            if (IsFirstTime) {
                IsFirstTime = false;
                IsSecondTime = true;
            }
            else if (IsSecondTime) {
                IsSecondTime = false;
            }
            else {
                behaviour.StartAnimate();
            }
        }
        Manager.IsBlockInput = false;
    }

    public static bool IsFirstTime = true; 

    public void Deactivate()
    {
        // An already inactive menu is skipped, so it neither reverts its animations nor toggles
        // IsBlockInput.
        if (Menu.activeSelf) {
            Manager.StartCoroutine(_Deactivate());
        }
           
    }

    private IEnumerator _Deactivate()
    {
        Manager.IsBlockInput = true;
        foreach (var behaviour in AnimationCurveBehaviours) {
            behaviour.Revert();
        }
        yield return new WaitForSeconds(0.1f);
        Menu.gameObject.SetActive(false);
        Manager.IsBlockInput = false;
    }
}

public class MenuManager : MonoBehaviour
{
    public List<MenuItemOLD> Menus;

    public bool IsBlockInput;

    public Turret TurretScript;
    public WallManager WallManager;
    public ParticleSystem SnowParticles;
    public NotificationPanel NotificationPanel;

    public GameObject FacebookButton;

	/// <summary>
	/// Becomes false after the first main-menu open. Opening Shop, Hint or Sound sets it true
	/// again, so the next main-menu open skips the particle restart; only consecutive main-menu
	/// opens restart them.
	/// </summary>
	private bool _isFirstTime = true;

    private void Start () {
		foreach(var item in Menus) {
            item.Manager = this;
        }
    }

	

	public void Open(MenuType type) {
        foreach (var item in Menus) {
            if (item.Type == type) {
                // A pause menu that is already visible is left as it is instead of running its
                // activation again.
                if (item.Type == MenuType.Pause && item.Menu.activeInHierarchy) {
                    continue;
                }
                item.Activate();
            }
            else {
                item.Deactivate();
            }
        }
        
		// The GameManager's turret is hidden whatever menu type was opened.
		Singleton<GameManager>.Instance.Turret.gameObject.SetActive(false);
    }

    private IEnumerator ShowParticles()
    {
        // Toggling the object off and, a frame later, on again restarts it. Emission is then
        // forced on for the root system and every child system.
        SnowParticles.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        SnowParticles.gameObject.SetActive(true);
        var systems = SnowParticles.GetComponentsInChildren<ParticleSystem>();
        if (SnowParticles.isStopped || SnowParticles.isPaused || !SnowParticles.isPlaying)
        {
            SnowParticles.Play(true);
        }
        foreach (var system in systems) {
            var emission = system.emission;
            emission.enabled = true;
        }
        var snowEmission = SnowParticles.emission;
        snowEmission.enabled = true;
    }

    public void HideAll() {
        foreach (var item in Menus) {
            item.Deactivate();
        }
    }

    public void OnShopClick() {
        if (IsBlockInput) return;
        Open(MenuType.Shop);
		_isFirstTime = true;
    }

    public void OnMainMenuClick() {
        if (IsBlockInput) return;
        GameManager.IsPause = false;
        Open(MenuType.Main);
		if (!_isFirstTime) {
            StartCoroutine(ShowParticles());
        }
        else
        {
            _isFirstTime = false;
        }
        WallManager.gameObject.SetActive(false);
        TurretScript.gameObject.SetActive(true);
        TurretScript.SetMode(false, true);
    }

    public void OnHintClick() {
        if (IsBlockInput) return;
        Open(MenuType.Hint);
		_isFirstTime = true;
    }

    public void ShowNotification(string message) {
        NotificationPanel.SetMessage(message);
        NotificationPanel.Show();
    }

    public void OnSoundClick() {
        if (IsBlockInput) return;
        Open(MenuType.Sound);
		_isFirstTime = true;
    }
}
