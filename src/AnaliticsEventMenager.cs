/*
 * Counts launches and play time, and logs exit and purchase events through AnaliticsManager, with
 * each parameter value first staged in a static field on ParametrProcessor. Start raises the
 * stored launch counters in memory only; OnApplicationQuit writes them back and logs either
 * FIRST_EXIT_GAME or EXIT_GAME. Pause and resume move startGameTime so that time in the background
 * is not added to PlayerInfo.TotalTimeInGame. While enabled, the "PurchaseCoinsComplete" message
 * triggers a purchase event for the given sku.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnaliticsEventMenager : MonoBehaviour {

    /// <summary>
    /// Start of the current counted span: set in Start and again on each resume.
    /// </summary>
    private DateTime startGameTime;

	void Start () {
        startGameTime = DateTime.Now;

        // Stored value plus one, e.g. 4 saved gives 5; nothing is persisted until
        // OnApplicationQuit.
        ParametrProcessor.SessionLaunches = PlayerPrefsExt.GetInt("SessionLaunches") + 1;
        ParametrProcessor.ApplicationStart = PlayerPrefsExt.GetInt("ApplicationStart") + 1;
    }

    void OnEnable()
    {
        Messenger.AddListener<string>("PurchaseCoinsComplete", Analitic_IAP_Made);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<string>("PurchaseCoinsComplete", Analitic_IAP_Made);
    }

    void OnApplicationQuit()
    {
        // Saved first, because ExitApplication is chosen by this value: a stored 0 at launch
        // becomes 1 here, marking the first run's exit.
        PlayerPrefsExt.SetInt("ApplicationStart", ParametrProcessor.ApplicationStart);

        ExitApplication(ParametrProcessor.ApplicationStart == 1);

        PlayerPrefsExt.SetInt("SessionLaunches", ParametrProcessor.SessionLaunches);
        // Convert.ToInt32 rounds to the nearest whole number, with ties to even, so a 2.5-minute
        // span adds 2 and 3.5 adds 4.
        PlayerInfo.Instance.TotalTimeInGame += Convert.ToInt32( (DateTime.Now - startGameTime).TotalMinutes );

        //FLURRY
        FlurryAndroid.onEndSession();
        FlurryAndroid.onEndSession();

    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // On pause, minutes since Start or the last resume are added; resuming restarts the
            // span, so pauses are not counted twice.
            PlayerInfo.Instance.TotalTimeInGame += Convert.ToInt32((DateTime.Now - startGameTime).TotalMinutes);
        }
        else
        {
            startGameTime = DateTime.Now;
        }
        
    }

    #region Private functions

    private void ExitApplication(bool isFirstExit)
    {
        // Measured from Start or the last resume only, not from launch, when the app was paused in
        // between.
        ParametrProcessor.SessionDurationMin = Convert.ToInt32((DateTime.Now - startGameTime).TotalMinutes);
        ParametrProcessor.GamesPlayed = PlayerInfo.Instance.GamesPlayed;
        ParametrProcessor.IAPPurchasesMade = PlayerPrefsExt.GetInt("IAPPurchasesMade");
        // The stored total does not hold this session yet: it is added after the event.
        ParametrProcessor.TotalGameTimeMin = PlayerInfo.Instance.TotalTimeInGame + ParametrProcessor.SessionDurationMin;
        ParametrProcessor.UserTotalCoinsEarned = PlayerInfo.Instance.BalanceInGames;


        ParametrProcessor.UserCurrentCoins = PlayerInfo.Instance.Balance;
        ParametrProcessor.CoinsSpentOnUpgrade = PlayerInfo.Instance.BalanceInUpgrade;
        ParametrProcessor.UpgradesMade = ShopManager.Instance.GetBougtProducts().Length - 11;
        ParametrProcessor.UserBestScore = PlayerInfo.Instance.BestScore;
        ParametrProcessor.UserScore = PlayerInfo.Instance.Score;
        // AchievementsTotal is forced to 0 and only sent with the first-exit event.
        if (isFirstExit)
        {
            ParametrProcessor.AchievementsTotal = 0;
        }
        List<AnaliticsParameters> parameters = new List<AnaliticsParameters>();
        parameters.Clear();
        parameters.Add(AnaliticsParameters.SessionDurationMin);
        parameters.Add(AnaliticsParameters.IAPPurchasesMade);
        parameters.Add(AnaliticsParameters.UserTotalCoinsEarned);
        parameters.Add(AnaliticsParameters.UserCurrentCoins);
        parameters.Add(AnaliticsParameters.CoinsSpentOnUpgrade );
        parameters.Add(AnaliticsParameters.TotalGameTimeMin);
        parameters.Add(AnaliticsParameters.UserScore );
        parameters.Add(AnaliticsParameters.UserBestScore);
        if (isFirstExit)
        {
            parameters.Add(AnaliticsParameters.AchievementsTotal);
        }
        // The event name and the FlurryAndroid timed event name are both chosen by isFirstExit.
        AnaliticsManager.Instance.LogEvent(isFirstExit ? "FIRST_EXIT_GAME" : "EXIT_GAME", parameters);


        //FLURRY
        FlurryAndroid.endTimedEvent(isFirstExit ? "FIRST_EXIT_GAME" : "EXIT_GAME");

    }

    private void Analitic_IAP_Made(string sku)
    {
        ParametrProcessor.GamesPlayed = PlayerInfo.Instance.GamesPlayed;
        // Unlike the exit event, this uses only the stored total, without the current span.
        ParametrProcessor.TotalGameTimeMin = PlayerInfo.Instance.TotalTimeInGame;
        ParametrProcessor.CoinsSpentOnUpgrade = PlayerInfo.Instance.BalanceInUpgrade;
        ParametrProcessor.UpgradesMade = ShopManager.Instance.GetBougtProducts().Length - 11;
        ParametrProcessor.IAP_Name = sku;
        ParametrProcessor.IAPPurchasesMade = PlayerPrefsExt.GetInt("IAPPurchasesMade");

        string nameEvent = string.Empty;
        List<AnaliticsParameters> parameters = new List<AnaliticsParameters>();

        // The saved purchase count picks the event: exactly 1 gives "1.FIRST_IAP_MADE" with name
        // and count only; any other value gives "2.IAP_MADE", which also reports coins earned and
        // CoinsAfterPurchase.
        if (PlayerPrefsExt.GetInt("IAPPurchasesMade") == 1)
        {
            nameEvent = "1.FIRST_IAP_MADE";
            parameters.Add(AnaliticsParameters.IAP_Name);
            parameters.Add(AnaliticsParameters.IAPPurchasesMade);
        }
        else
        {
            ParametrProcessor.UserTotalCoinsEarned = PlayerInfo.Instance.BalanceInGames;
            nameEvent = "2.IAP_MADE";
            parameters.Add(AnaliticsParameters.IAPPurchasesMade);
            parameters.Add(AnaliticsParameters.IAP_Name);
            parameters.Add(AnaliticsParameters.UserTotalCoinsEarned);
            parameters.Add(AnaliticsParameters.CoinsAfterPurchase);

        }
        
        // These four parameters are appended to both events.
        parameters.Add(AnaliticsParameters.GamesPlayed);
        parameters.Add(AnaliticsParameters.CoinsSpentOnUpgrade );
        parameters.Add(AnaliticsParameters.TotalGameTimeMin);
        parameters.Add(AnaliticsParameters.UpgradesMade );
        
        AnaliticsManager.Instance.LogEvent(nameEvent, parameters);
    }
    #endregion
}
