/// <summary>
/// The current values of the analytics parameters, each named like its AnaliticsParameters member.
/// </summary>
public static class ParametrProcessor
{
	/// <summary>
	/// AnaliticsManager reads these by reflection, matching field names exactly to
	/// AnaliticsParameters members, so a name that differs from its member is sent as an empty
	/// string.
	/// </summary>
	public static int ApplicationStart;
	public static int SessionLaunches;
	public static int SessionDurationMin;
	public static int GamesPlayed;
	public static int TotalGameTimeMin;
	public static int IAPPurchasesMade;
	/// <summary>
	/// Converted with Convert.ToString, so a null string is sent as empty and a bool as True or
	/// False.
	/// </summary>
	public static string IAP_Name;
	public static int UserTotalCoinsEarned;
	public static int UserCurrentCoins;
	public static int CoinsSpentOnUpgrade;
	public static int CoinsAfterPurchase;
	public static int UpgradesMade;
	public static string UpgradeName;
	public static bool UpgradePreviouslyMade;
	public static int UserScore;
	public static int UserBestScore;
	public static int AchievementsTotal;
	/// <summary>
	/// Sent with a dot as the decimal separator, whatever the device culture.
	/// </summary>
	public static double GameDurationSec;
	public static int UserCoinsPerSession;
	public static int ItemsCatch;
	public static int ItemsMissed;
	public static int ItemsToFullBin;
	public static int BinSentToReload;
	public static int BatteryTaps;
	public static bool GameEndWithBattery;
	public static int HeapTaps;
}
