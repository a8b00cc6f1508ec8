using UnityEngine;

/// <summary>
/// Sign in and leaderboard manager.
/// </summary>
public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public string LeaderboardId = "WRITE YOUR LEADERBOARD ID HERE";

    /// <summary>
    /// Is player signed in.
    /// </summary>
    public bool IsLogin { get; private set; }

    private void Start()
    {
        Social.localUser.Authenticate(success => IsLogin = success);
    }

    /// <summary>
    /// Method which report score to leaderboard.
    /// </summary>
    /// <param name="score">Score.</param>
    public void OnAddScoreToLeaderBoard(int score)
    {
        Social.ReportScore(score, LeaderboardId, success => Debug.Log("Leaderboard report: " + success));
    }
}
