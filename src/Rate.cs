/*
 * Opens a fixed app-market details page when it is called from a button.
 */
using UnityEngine;

public class Rate : MonoBehaviour
{
    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.obsanix.flappyshoot");
    }
}
