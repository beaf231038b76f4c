/*
 * Each time the object is enabled, waits delay seconds, then triggers the rate-us alert if the
 * player has not opted out and GamesPlayed lands exactly on a scheduled game.
 */
using UnityEngine;
using System.Collections;

public class RateUsAlertActivator : MonoBehaviour {

	public float delay = 1f;

	void OnEnable()
	{
		StartCoroutine (ShowRateUsCoroutine ());

	}

	IEnumerator ShowRateUsCoroutine()
	{
		if(delay > 0f)
			yield return new WaitForSeconds (delay);

		if(PlayerPrefsExt.GetInt("NeverAskAgainRateUs") == 0)
		{
			if(PlayerInfo.Instance.GamesPlayed == NextShow(PlayerInfo.Instance.GamesPlayed))
			{
					RateUsAlertManager.Instance.TriggerAlert();

			}
		}
	}

	/// <summary>
	/// Returns showRateUsAfterGame plus the fewest showRateUsGap steps reaching currentGame. With 3
	/// and 5, game 12 gives 13, so no alert, and game 13 gives 13.
	/// </summary>
	int NextShow(int currentGame)
	{
		int [] gaps = new int[2] {GameSettings.Instance.showRateUsAfterGame, GameSettings.Instance.showRateUsGap};
		int next = gaps [0];
		int change = 1;
		
		while(currentGame > next)
		{
			next += gaps[change];
			change++;
			if(change >= gaps.Length - 1) { change = gaps.Length -1;}
		}
		
		return next;
	}
}
