/*
 * Shows a message for ShowingTime seconds through an animation, then reverts it and clears the
 * text one second later. Show stops any running cycle first, so a new message restarts the timer
 * rather than overlapping it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanel : MonoBehaviour
{
    public AnimationCurveBehaviour AnimBehaviour;
    public Text Text;

    private string _message;

    public float ShowingTime = 5f;

    public void SetMessage(string message) {
        _message = message;
        Text.text = _message;
    }

    public void Show() {
        StopAllCoroutines();
        StartCoroutine(_Show());
    }

    private IEnumerator _Show() {
        AnimBehaviour.StartAnimate();
        yield return new WaitForSeconds(ShowingTime);
        AnimBehaviour.Revert();
        yield return new WaitForSeconds(1);
        Text.text = string.Empty;
    }
}
