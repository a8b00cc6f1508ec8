/// <summary>
/// General settings.
/// </summary>
public class GeneralSettings
{
    #region Public fields

    /// <summary>
    /// Is sound turned on.
    /// </summary>
    public static bool IsSoundOn = true;

    /// <summary>
    /// Is SFX turned on.
    /// </summary>
    public static bool IsSFXOn = true;

    /// <summary>
    /// Is vibration turne on.
    /// </summary>
    public static bool IsVibrationOn = true;

    #endregion

    #region Game balans settings

    /// <summary>
    /// Values every fresh run begins with; DifficultyManager raises them during play.
    /// </summary>
    public static void Reset()
    {
        MinBrickValue = 1;
        // MinBrickValue and MaxBrickValue are read elsewhere; keep Min not above Max when changing
        // either default.
        MaxBrickValue = 4;
        // WallsSpeed divides the spawn delay in WallManager, so it must stay above zero.
        WallsSpeed = 1f;
    }
    
    /// <summary>
    /// Minimum brick value.
    /// </summary>
    public static int MinBrickValue = 1;

    /// <summary>
    /// Maximum brick value.
    /// </summary>
    public static int MaxBrickValue = 4;

    /// <summary>
    /// Wall speed;
    /// </summary>
    public static float WallsSpeed = 1f;

    /// <summary>
    /// Is no ads.
    /// </summary>
    public static bool NoAds;

    #endregion
}
