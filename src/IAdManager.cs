/// <summary>
/// Ad network manager.
/// </summary>
public interface IAdManager
{
    /// <summary>
    /// Method which initialize ad network, true if its ads may be shown.
    /// </summary>
    bool Init();

    /// <summary>
    /// Is ad network initialized.
    /// </summary>
    bool IsInitialized { get; }
}
