/*
 * Thin singleton over Unity's Social API that posts a score to the single leaderboard id and opens
 * the platform's leaderboard screen.
 */
using UnityEngine;

/// <summary>
/// The best-score leaderboard of the sign-in service.
/// </summary>
public class LeaderBoardsManager
{
	public const string leaderboardId = "leaderboard_best_score";

	static LeaderBoardsManager instance;

	public static LeaderBoardsManager Instance
	{
		get
		{
			if (instance == null)
				instance = new LeaderBoardsManager();
			return instance;
		}
	}

	public void OnAddScoreToLeaderBoard(int score)
	{
		// The callback discards the success flag, so the caller never learns the outcome.
		Social.ReportScore(score, leaderboardId, success => { });
	}

	public void OnShowLeaderBoard()
	{
		Social.ShowLeaderboardUI();
	}
}
