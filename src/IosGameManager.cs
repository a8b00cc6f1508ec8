/*
 * Holds a leaderboard id as an inspector-set string and has no behaviour.
 */
using UnityEngine;

public class IosGameManager : MonoBehaviour
{
	public string LeaderboardId = "WRITE YOUR LEADERBOARD ID HERE";
}
