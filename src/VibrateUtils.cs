using UnityEngine;

/// <summary>
/// Device vibration.
/// </summary>
public static class VibrateUtils
{
    /// <summary>
    /// Method which vibrate device.
    /// </summary>
    /// <param name="milliseconds">Vibration length; the handheld vibrates for its own default time.</param>
    public static void Vibrate(long milliseconds)
    {
        Handheld.Vibrate();
    }
}
