/*
 * Shows the reward amount on a label and, on request, asks its AdvertisementTrigger for a rewarded
 * ad worth coinsWatchAd. While enabled it listens for "OnRewardableAdViewed": a finished view
 * shows a coin popup and broadcasts the raised balance, and a failed one shows a no-video message.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class WatchAd : MonoBehaviour
{

    public UILabel description;
    public AdvertisementTrigger trigger;


    void OnEnable()
    {
        description.text = string.Format(Localization.Get("lblWatchAd"), GameSettings.Instance.coinsWatchAd);
        Messenger.AddListener<ShowResult, string, int>("OnRewardableAdViewed", CheckRewardableAds);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<ShowResult, string, int>("OnRewardableAdViewed", CheckRewardableAds);
    }

    public void ShowRevardebleAd()
    {
        trigger.ShowAd(GameSettings.Instance.coinsWatchAd);
    }

    private void CheckRewardableAds(ShowResult result, string zoneId, int coins)
    {
        // Each enabled WatchAd reacts to every broadcast, whatever its zone; a Skipped result
        // gives nothing.
        if (result == ShowResult.Finished)
        {
            PopupStack.Instance.ShowMessegeIcon(Localization.Get("lbCoinsReceived"), "Coins_Tier3", coins);
            // PlayerInfo is not changed here; the new total is broadcast as "OnBalance".
            Messenger.Broadcast<int, bool>("OnBalance", PlayerInfo.Instance.Balance + coins, false);
        }
        else if (result == ShowResult.Failed)
        {
            PopupStack.Instance.ShowMessage(Localization.Get("lblNoVideo"));
        }
    }
}
