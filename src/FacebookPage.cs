/*
 * Opens PageId as a URL first. After one second it opens PageLink only if no application pause was
 * seen in between. _isClicked drops repeat clicks until that check ends.
 */
using System.Collections;
using UnityEngine;

public class FacebookPage : MonoBehaviour
{
    private bool _isClicked;
    private bool _leftApp;

    public string PageLink = string.Empty;
    public string PageId = string.Empty;
    public string PageIdIOS = string.Empty;

    public void OnClick()
    {
        if (_isClicked) return;
        _isClicked = true;
        _leftApp = false;
        StartCoroutine(OpenFacebookPage());
    }

    private IEnumerator OpenFacebookPage()
    {
        Application.OpenURL(PageId);
        yield return new WaitForSeconds(1);
        if (_leftApp)
        {
            _leftApp = false;
        }
        else
        {
            Application.OpenURL(PageLink);
        }
		_isClicked = false;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Any pause event, whether pausing or resuming, counts as having left the app.
        _leftApp = true;
    }
}
