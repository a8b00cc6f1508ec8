/*
 * Offers a save-me choice. Enabling the object starts a heart animation and a five-second
 * countdown that calls OnSkipClick if nothing is pressed. _isClicked blocks repeated save clicks
 * until the object is disabled. Both choices stop the countdown and forward to GameManager.
 */
using UnityEngine;
using System.Collections;

public class SaveME : MonoBehaviour {
    public AnimationCurveBehaviour HeartAnimation;

    bool _isClicked = false;

    void OnEnable() {
        HeartAnimation.StartAnimate();
        StartCoroutine(StartCounter());
    }

	void OnDisable() {
		_isClicked = false;
		StopAllCoroutines();
	}
	
	IEnumerator StartCounter() {
        yield return new WaitForSeconds(5);
        OnSkipClick();
    }

    public void OnSaveClick() {
        if (_isClicked) return;
        _isClicked = true;
        if (Application.isEditor)
            gameObject.SetActive(false);
        StopAllCoroutines();
        Singleton<GameManager>.Instance.OnSaveMeClick();
    }

    public void OnSkipClick() {
        if(Application.isEditor)
            gameObject.SetActive(false);
        StopAllCoroutines();
        Singleton<GameManager>.Instance.OnSkipClick();
    }
}
