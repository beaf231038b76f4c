/*
 * Keeps one persistent controller that initializes Unity Ads and shows interstitial and rewarded
 * ads. Show is gated by a no-ads purchase, a time cooldown and a played-games counter that the
 * "OnLevelCompleted" and "GameOver" messages raise. ShowRewardableAd bypasses those gates and
 * broadcasts each result as "OnRewardableAdViewed".
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsController : MonoBehaviour {
    /// <summary>
    /// Set only by the first controller's Awake; null before that.
    /// </summary>
    private static UnityAdsController _instance;

    public static UnityAdsController Instance
    {
        get { return _instance; }
    }

    #region Settings

    //Ad id for iphone
    public string iosAppId;

    //Ad id for android
    public string androidAppId;
    //Test mode
    public bool testMode;

    #endregion

    #region Private fields

    private int gamesPlayedCounter;

    private bool isBouthNoads;

    #endregion

    private int NextTimeForAd
    {
        get; set;
    }

    #region Unity Functions

    void Awake() {

        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        } else {
            // Destroy is deferred, so the rest of Awake still runs on a duplicate.
            Destroy(this.gameObject);
        }

        if (Advertisement.isSupported) {
            Advertisement.allowPrecache = true;
            // Initialized with androidAppId and testMode.
            Advertisement.Initialize(androidAppId, testMode);
        }
        else {
            Debug.Log("UnityAds platform not supported");
        }

        // The stored value 1 under "NoAdsBouth" means no-ads was bought; the default is 0.
        isBouthNoads = PlayerPrefsExt.GetInt("NoAdsBouth", 0) == 1 ? true : false;
        gamesPlayedCounter = 0;

    }

    void Start() {
        // Timestamps come from TimeUtils.GetTimeStamp, so the first ad waits adsFirstLaunchDelay
        // in those units.
        NextTimeForAd = GetCurrentTime() + GameSettings.Instance.adsFirstLaunchDelay;
    }

    void OnEnable()
    {
        Messenger.AddListener("OnLevelCompleted", OnLevelCompleted);
        Messenger.AddListener("GameOver", OnLevelCompleted);

        Messenger.AddListener("PurchaseNoAdsComplete", OnPurchaseNoAds);
        Messenger.AddListener("SettingsLoaded", ReloadSettings);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnLevelCompleted", OnLevelCompleted);
        Messenger.RemoveListener("GameOver", OnLevelCompleted);

        Messenger.RemoveListener("PurchaseNoAdsComplete", OnPurchaseNoAds);
        Messenger.RemoveListener("SettingsLoaded", ReloadSettings);
    }

    private void ReloadSettings()
    {
        NextTimeForAd = GetCurrentTime() + GameSettings.Instance.adsFirstLaunchDelay;
    }

    #endregion

    #region Public Interface
    public void Show(string zoneId = null)
    {
        if (isBouthNoads)
        {
            return;
        }

        if (GetCurrentTime() < NextTimeForAd)
        {
            // Before NextTimeForAd an ad shows only when adsGamesPlayedDelay is nonzero and
            // reached, e.g. a delay of 3 with 3 games played; once the time passes, the counter is
            // not checked.
            if (GameSettings.Instance.adsGamesPlayedDelay == 0 ||
                (GameSettings.Instance.adsGamesPlayedDelay != 0 &&
                gamesPlayedCounter < GameSettings.Instance.adsGamesPlayedDelay))
            {

                return;
            }
        }


        // Skipped on a carrier data network or when the zone is not ready.
        if (Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork && Advertisement.isReady(zoneId))
        {
            Advertisement.Show(zoneId, new ShowOptions
            {
                pause = true,
                resultCallback = result =>
                {
                    if (result != ShowResult.Failed)
                    {
                        // Any result other than Failed, including Skipped, restarts the cooldown
                        // and clears the game count.
                        NextTimeForAd = GetCurrentTime() + GameSettings.Instance.adsCooldownDelay;
                        gamesPlayedCounter = 0;
                    }
                }
            });
        }
        else
        {
            Debug.LogWarning("Unable to show ads: default zone is not ready.");
        }
    }

    public void ShowRewardableAd(string zoneId = null, int coinsForWatch = 0)
    {
        if (Application.internetReachability != NetworkReachability.ReachableViaCarrierDataNetwork && Advertisement.isReady(zoneId))
        {
            Advertisement.Show(zoneId, new ShowOptions
            {
                pause = true,
                resultCallback = (result =>
                {
                    // Every result is broadcast along with the zone and coins, and listeners
                    // decide on the reward.
                    Messenger.Broadcast<ShowResult, string, int>("OnRewardableAdViewed", result, zoneId, coinsForWatch);
                })
            });
        }
        else
        {
            PopupStack.Instance.ShowMessage(Localization.Get("lblNoVideo"));
        }
    }

    public void ShowRewardableAd(string zoneId = null)
    {
        // Same as passing zero coins.
        this.ShowRewardableAd(zoneId, 0);
    }


    #region Private Functions
    private int GetCurrentTime()
    {
        return TimeUtils.GetTimeStamp();
    }

    private void OnLevelCompleted()
    {
        // Counts both level completions and game overs.
        gamesPlayedCounter++;
    }

    private void OnPurchaseNoAds()
    {
        isBouthNoads = PlayerPrefsExt.GetInt("NoAdsBouth", 0) == 1 ? true : false;
    }
    #endregion

    #endregion
}
