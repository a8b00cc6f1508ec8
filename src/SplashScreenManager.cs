/*
 * Plays the opening splash sequence and then hands over to the main menu. Start keeps the splash
 * object shown and runs either the full timed animation or a short path chosen by IsSkipAnimation.
 * Both paths restart the particles and slide the name in. Both end in OnDone, which turns on the
 * menu items and opens the main menu through MenuManager.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Manager of splash screen.
/// </summary>
public class SplashScreenManager : MonoBehaviour
{
    #region Public fields
    /// <summary>
    /// Menu manager.
    /// </summary>
    public MenuManager MenuManager;

    /// <summary>
    /// Menu items.
    /// </summary>
    public GameObject[] MenuItems;
    
    #region Animation items

    /// <summary>
    /// Particle system.
    /// </summary>
    [Header("Animation Items")]
    public ParticleSystem Particles;

    /// <summary>
    /// Logo animator.
    /// </summary>
    public AnimationCurveBehaviour OBSANIXAnimator;

    /// <summary>
    /// Name animator.
    /// </summary>
    public AnimationCurveBehaviour NameAnimator;

    /// <summary>
    /// Buttons animator.
    /// </summary>
    public AnimationCurveBehaviour Buttons;

    /// <summary>
    /// Splash screen object.
    /// </summary>
    public GameObject SplashScreen;
    
    #endregion
    
    #endregion

    /// <summary>
    /// Is skip animation.
    /// </summary>
    public bool IsSkipAnimation;
    
    #region Unity methods

    private void Start()
    {
        SplashScreen.gameObject.SetActive(true);
        if (IsSkipAnimation)
        {
            StartCoroutine(StartWithoutAnimation());
        }
        else
        {
            StartCoroutine(_Start());
        }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Method which start animations.
    /// </summary>
    private IEnumerator _Start()
    {
        yield return new WaitForSeconds(Time.deltaTime);
        // The particle object is switched off and back on across two short waits, each one frame's
        // duration long, before anything else is shown.
        Particles.gameObject.SetActive(false);
        yield return new WaitForSeconds(Time.deltaTime);
        Particles.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        // The name slides from y 1000 to y 300 over 2 seconds, and the next wait of the same
        // length lets it finish before the buttons appear.
        NameAnimator.Origin = new Vector3(0, 1000, 0);
        NameAnimator.Target = new Vector3(0, 300, 0);
        NameAnimator.Duration = 2f;
        NameAnimator.StartAnimate();
        yield return new WaitForSeconds(2f);
        Buttons.gameObject.SetActive(true);
        Buttons.Duration = 0.7f;
        Buttons.StartAnimate();
        yield return new WaitForSeconds(1f);
        NameAnimator.Duration = 1f;
        Buttons.Duration = 1f;
        NameAnimator.Origin = new Vector3(0, 1000, 0);
        // The full path reaches the menu about six seconds after start.
        OnDone();
    }

    private IEnumerator StartWithoutAnimation()
    {
        yield return new WaitForSeconds(Time.deltaTime);
        Particles.gameObject.SetActive(false);
        yield return new WaitForSeconds(Time.deltaTime);
        Particles.gameObject.SetActive(true);
        NameAnimator.Target = new Vector3(0, 300, 0);
        NameAnimator.Origin = new Vector3(0, 1000, 0);
        // Duration is not set here, so the name uses whatever value the animator already holds,
        // and OnDone runs at once without waiting for the slide.
        NameAnimator.StartAnimate();
        OnDone();
    }


    private void OnDone()
    {
        foreach (var menuItem in MenuItems)
        {
            menuItem.SetActive(true);
        }
        MenuManager.OnMainMenuClick();
        SplashScreen.gameObject.SetActive(true);
    }
    #endregion

}
