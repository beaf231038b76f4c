/*
 * Shows an ad after an optional delay by passing the request to the UnityAdsController singleton.
 * When showOnStart is set, Start, each later re-enable and OnViewEnter all trigger a show. ShowAd
 * can also be called directly, with a coin amount for rewardable ads.
 */
using UnityEngine;
using System.Collections;

public class AdvertisementTrigger : MonoBehaviour
{
    public bool showOnStart = true;
    public float delay;
    public string regionId;
    public string regionIdAndroid;
    public string regionIdApple;
    public bool rewardable;
    private bool mStarted = false;

    void Start()
    {
        mStarted = true;
        if (showOnStart)
        {
            ShowAd();
        }
    }

    /// <summary>
    /// Unity runs the first OnEnable before Start, so mStarted keeps that first enable from showing
    /// a second ad next to Start's.
    /// </summary>
    void OnEnable()
    {
        if (mStarted && showOnStart)
        {
            ShowAd();
        }
    }

    void OnViewEnter()
    {
        if (showOnStart)
        {
            ShowAd();
        }
    }

    public void ShowAd()
    {
            StartCoroutine(ShowAdCoroutine(0));
    }

    public void ShowAd(int coins)
    {
            StartCoroutine(ShowAdCoroutine(coins));
    }

    private IEnumerator ShowAdCoroutine(int coins)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (rewardable)
        {
            // Both branches pass regionIdAndroid, and an empty value is passed as null.
            UnityAdsController.Instance.ShowRewardableAd(string.IsNullOrEmpty(regionIdAndroid) ? null : regionIdAndroid, coins);
        }
        else
        {
            UnityAdsController.Instance.Show(string.IsNullOrEmpty(regionIdAndroid) ? null : regionIdAndroid);
        }
    }

}
