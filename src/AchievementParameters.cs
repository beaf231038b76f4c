/// <summary>
/// The counters that achievements are measured on.
/// </summary>
public enum AchievementParameters
{
	GAMESPLAYED,
	COINS,
	BATTERIES,
	BinLevel,
	BinUpgrades,
	BinUpgrades03,
	BinUpgrades04,
	BinUpgrades05,
	BinUpgrades06,
	ItemLevel,
	ItemUpgrades,
	ItemUpgrades03,
	ItemUpgrades04,
	HeartLevel
}
