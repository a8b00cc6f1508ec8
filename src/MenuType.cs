/// <summary>
/// Menus of the game; Pause is the game over screen too.
/// </summary>
public enum MenuType
{
    Main,
    Shop,
    Hint,
    Sound,
    Pause,
    SaveMe
}
