using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's tuning values (field defaults) and the player's saved options and tutorial flags.
/// </summary>
public class GameSettings
{
	public enum Options
	{
		MUSIC_MUTE,
		SOUND_MUTE
	}

	static GameSettings instance;

	public static GameSettings Instance
	{
		get
		{
			if (instance == null)
				instance = new GameSettings();
			return instance;
		}
	}

	// Round: one level per entry, the first one from the start.
	public List<LevelConfig> levelConfig = new List<LevelConfig>
	{
		new LevelConfig(30f, 8, 0),
		new LevelConfig(26f, 7, 15),
		new LevelConfig(22f, 6, 40),
		new LevelConfig(18f, 5, 80),
		new LevelConfig(15f, 4, 130)
	};
	public int stepSpeed = 1;                   // a column's duration varies by this many seconds
	public int toxicItemSpawnFrequency = 15;    // a toxic item every so many catches
	public int heapSpawnFrequency = 25;         // a heap every so many catches
	public int toxicCoinsPrice = 5;             // coins for tapping a toxic item
	public int coinsMultiplier = 1;
	public int scorePerCoin = 10;
	public int[] comboBonus = { 20, 40, 80, 150, 250, 500 };   // per ComboType, GOOD to MEGA
	public float comboShowTime = 1f;
	public int gamePlayedMinScore = 50;

	// Save me: offered when the score is this close to the best.
	public int minLifeRefillScore = 1;
	public int maxLifeRefillScore = 500;
	public int scorePercentToNewRecord = 30;
	public int restoreLivesFreeTimesAtStart = 2;
	public int restoreLivesFreeTimer = 3600;    // seconds until a used-up free save comes back

	// Ads: seconds of wall-clock time and games played.
	public int adsFirstLaunchDelay = 180;
	public int adsCooldownDelay = 180;
	public int adsGamesPlayedDelay = 3;
	public int adsRewardCoinsQuantity = 50;
	public int coinsWatchAd = 50;

	public int showRateUsAfterGame = 5;
	public int showRateUsGap = 10;
	public int showIAPDialog = 1;

	public float defaultMusicVolume = 0.5f;
	public string noAdsSku = "noads";
	public string liveSaveSku = "livesave";

	public List<UpdatePopUpShowTable> updatePopUpShowTable = new List<UpdatePopUpShowTable>
	{
		new UpdatePopUpShowTable(3),
		new UpdatePopUpShowTable(5),
		new UpdatePopUpShowTable(10)
	};

	public int GetItemCoins(int coins)
	{
		return coins * coinsMultiplier;
	}

	public int GetItemScore(int coins)
	{
		return coins * scorePerCoin;
	}

	public int GetComboBonus(ComboType type)
	{
		return comboBonus[(int)type];
	}

	public bool GetBoolOption(Options option)
	{
		return PlayerPrefsExt.GetInt(option.ToString()) == 1;
	}

	public void SetBoolOption(Options option, bool value)
	{
		PlayerPrefsExt.SetInt(option.ToString(), value ? 1 : 0);
		PlayerPrefsExt.Save();
		Messenger.Broadcast<Options, object>("OnOptionChanged", option, value);
	}

	static bool GetFlag(string key) { return PlayerPrefsExt.GetInt(key, 1) == 1; }

	static void SetFlag(string key, bool value)
	{
		PlayerPrefsExt.SetInt(key, value ? 1 : 0);
		PlayerPrefsExt.Save();
	}

	// Tutorials still to show; all true for a new player.
	public bool IsPlayLearnToPlay { get { return GetFlag("IsPlayLearnToPlay"); } set { SetFlag("IsPlayLearnToPlay", value); } }
	public bool IsPlayHeapTutorial { get { return GetFlag("IsPlayHeapTutorial"); } set { SetFlag("IsPlayHeapTutorial", value); } }
	public bool IsPlayToxicTutorial { get { return GetFlag("IsPlayToxicTutorial"); } set { SetFlag("IsPlayToxicTutorial", value); } }
	public bool IsPlayBinTutorial { get { return GetFlag("IsPlayBinTutorial"); } set { SetFlag("IsPlayBinTutorial", value); } }
}
