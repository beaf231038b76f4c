/*
 * Keeps one saved counter per achievement parameter and reports an achievement through Unity's
 * Social API the first time its counter reaches its goal. Counters and done flags are stored in
 * PlayerPrefs through PlayerPrefsExt, under keys built from the parameter name or the achievement
 * id. IncrementParameterValue reads a counter and then calls SetParameterValue, which is the only
 * place goals are checked. Several achievements can share one parameter with different goals, so a
 * single call can complete more than one of them.
 */
using UnityEngine;
using GameMarketing;

/// <summary>
/// Keeps the achievement counters (saved) and reports each achievement once when its counter reaches
/// the goal.
/// </summary>
public class AchievementsManager
{
	static AchievementsManager instance;

	public static AchievementsManager Instance
	{
		get
		{
			// Created lazily on first access and kept for the life of the process.
			if (instance == null)
				instance = new AchievementsManager();
			return instance;
		}
	}

	/// <summary>
	/// Each entry pairs an achievement id with the counter it watches and the goal that counter
	/// must reach. A parameter may appear several times; for example, GAMESPLAYED appears with
	/// goals 1, 10 and 50.
	/// </summary>
	static readonly Achievement[] achievements =
	{
		new Achievement("achievement_first_game", AchievementParameters.GAMESPLAYED, 1),
		new Achievement("achievement_10_games", AchievementParameters.GAMESPLAYED, 10),
		new Achievement("achievement_50_games", AchievementParameters.GAMESPLAYED, 50),
		new Achievement("achievement_1000_coins", AchievementParameters.COINS, 1000),
		new Achievement("achievement_10000_coins", AchievementParameters.COINS, 10000),
		new Achievement("achievement_10_batteries", AchievementParameters.BATTERIES, 10),
		new Achievement("achievement_100_batteries", AchievementParameters.BATTERIES, 100),
		new Achievement("achievement_bin_level_3", AchievementParameters.BinLevel, 3),
		new Achievement("achievement_bin_level_6", AchievementParameters.BinLevel, 6),
		new Achievement("achievement_all_bins_level_2", AchievementParameters.BinUpgrades, 5),
		new Achievement("achievement_all_bins_level_3", AchievementParameters.BinUpgrades03, 5),
		new Achievement("achievement_all_bins_level_4", AchievementParameters.BinUpgrades04, 5),
		new Achievement("achievement_all_bins_level_5", AchievementParameters.BinUpgrades05, 5),
		new Achievement("achievement_all_bins_level_6", AchievementParameters.BinUpgrades06, 5),
		new Achievement("achievement_item_level_4", AchievementParameters.ItemLevel, 4),
		new Achievement("achievement_all_items_level_2", AchievementParameters.ItemUpgrades, 5),
		new Achievement("achievement_all_items_level_3", AchievementParameters.ItemUpgrades03, 5),
		new Achievement("achievement_all_items_level_4", AchievementParameters.ItemUpgrades04, 5),
		new Achievement("achievement_5_lives", AchievementParameters.HeartLevel, 5),
		new Achievement("achievement_7_lives", AchievementParameters.HeartLevel, 7)
	};

	public int GetParameterValue(AchievementParameters parameter)
	{
		// A counter that was never written reads as 0, the default of the one-argument GetInt.
		return PlayerPrefsExt.GetInt("achievement_param_" + parameter);
	}

	public void SetParameterValue(AchievementParameters parameter, int value)
	{
		// Stores the value as given, even if it is lower than before; a lower counter never clears
		// a done flag.
		PlayerPrefsExt.SetInt("achievement_param_" + parameter, value);
		foreach (Achievement a in achievements)
		{
			string doneKey = "achievement_done_" + a.id;
			// Skips achievements for other parameters, achievements whose goal is not yet reached,
			// and achievements already flagged done. For example, setting GAMESPLAYED to 10
			// completes achievement_first_game and achievement_10_games if neither is flagged yet,
			// but not achievement_50_games.
			if (a.parameter != parameter || value < a.goal || PlayerPrefsExt.GetInt(doneKey) == 1)
				continue;
			// The done flag is set and saved before the report, and the empty callback ignores its
			// result. So whatever the outcome, the achievement is not reported again on later
			// calls, even after a restart. Progress 100 marks the achievement as complete.
			PlayerPrefsExt.SetInt(doneKey, 1);
			PlayerPrefsExt.Save();
			Social.ReportProgress(a.id, 100, success => { });
		}
	}

	public void IncrementParameterValue(AchievementParameters parameter, int value)
	{
		// Adding through SetParameterValue means increments also run the goal check; value may be
		// negative.
		SetParameterValue(parameter, GetParameterValue(parameter) + value);
	}
}
