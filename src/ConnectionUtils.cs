using UnityEngine;

/// <summary>
/// Internet connection state.
/// </summary>
public class ConnectionUtils
{
    public static readonly ConnectionUtils Instance = new ConnectionUtils();

    /// <summary>
    /// Is device connected to the internet.
    /// </summary>
    public bool IsConnected
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }
}
