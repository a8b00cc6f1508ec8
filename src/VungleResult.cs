/// <summary>
/// State of a Vungle video.
/// </summary>
public enum VungleResult
{
    Started,
    IsComplete,
    Closed
}
