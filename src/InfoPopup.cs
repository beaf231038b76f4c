/*
 * Lays out an info panel in one of three ways: icon and coins, icon only, or text only. In
 * text-only mode, earlier positions and visibility are left as they were.
 */
using UnityEngine;

public class InfoPopup : MonoBehaviour {

	public UISprite iconInfo;
	public UILabel descriptionInfo;
	public UILabel coinsLabel;

	public void ShowDescription(string description, string spriteName, int coins)
	{
		if (!string.IsNullOrEmpty (spriteName) && coins > 0) {
			descriptionInfo.transform.localPosition = new Vector3 (0, 170);
			iconInfo.gameObject.SetActive (true);
			iconInfo.spriteName = spriteName;
			coinsLabel.gameObject.SetActive (true);
			coinsLabel.text = coins.ToString();
		} else if (!string.IsNullOrEmpty (spriteName)) {
			descriptionInfo.transform.localPosition = new Vector3 (0, -250);
			iconInfo.gameObject.SetActive (true);
			iconInfo.transform.localPosition = new Vector3 (0, 40);
			iconInfo.spriteName = spriteName;
		}
		
		descriptionInfo.text = description;
	}
}
