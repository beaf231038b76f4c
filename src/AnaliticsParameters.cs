/// <summary>
/// Analytics parameters; each names a member of ParametrProcessor holding its value.
/// </summary>
public enum AnaliticsParameters
{
	ApplicationStart,
	SessionLaunches,
	SessionDurationMin,
	GamesPlayed,
	TotalGameTimeMin,
	IAPPurchasesMade,
	IAP_Name,
	UserTotalCoinsEarned,
	UserCurrentCoins,
	CoinsSpentOnUpgrade,
	CoinsAfterPurchase,
	UpgradesMade,
	UpgradeName,
	UpgradePreviouslyMade,
	UserScore,
	UserBestScore,
	AchievementsTotal,
	GameDurationSec,
	UserCoinsPerSession,
	ItemsCatch,
	ItemsMissed,
	ItemsToFullBin,
	BinSentToReload,
	BatteryTaps,
	GameEndWithBattery,
	HeapTaps
}
