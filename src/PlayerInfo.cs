using UnityEngine;

/// <summary>
/// The player's saved totals. Each property is kept in PlayerPrefs, so it survives a restart.
/// </summary>
public class PlayerInfo
{
	static PlayerInfo instance;

	public static PlayerInfo Instance
	{
		get
		{
			if (instance == null)
				instance = new PlayerInfo();
			return instance;
		}
	}

	static int Get(string key) { return PlayerPrefsExt.GetInt(key); }

	static void Set(string key, int value)
	{
		PlayerPrefsExt.SetInt(key, value);
		PlayerPrefsExt.Save();
	}

	public int Balance { get { return Get("Balance"); } set { Set("Balance", value); } }
	public int BalanceInGames { get { return Get("BalanceInGames"); } set { Set("BalanceInGames", value); } }
	public int BalanceInUpgrade { get { return Get("BalanceInUpgrade"); } set { Set("BalanceInUpgrade", value); } }
	public int BestScore { get { return Get("BestScore"); } set { Set("BestScore", value); } }
	public int Score { get { return Get("Score"); } set { Set("Score", value); } }
	public int GameCoins { get { return Get("GameCoins"); } set { Set("GameCoins", value); } }
	public int GamesPlayed { get { return Get("GamesPlayed"); } set { Set("GamesPlayed", value); } }
	public int TotalTimeInGame { get { return Get("TotalTimeInGame"); } set { Set("TotalTimeInGame", value); } }

	/// <summary>
	/// Stores the results of a round; best is -1 when the round did not beat the best score.
	/// </summary>
	public void SetData(int balance, int balanceInGames, int score, int best, int gameCoins)
	{
		Balance = balance;
		BalanceInGames = balanceInGames;
		Score = score;
		if (best != -1)
			BestScore = best;
		GameCoins = gameCoins;
		Messenger.Broadcast("OnDataChanged");
	}
}
