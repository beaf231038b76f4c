/*
 * At Start, shows the IAP alert when showIAPDialog is 1 and its key is unsaved, then saves the key
 * so later starts skip it.
 */
using UnityEngine;

public class IAPAlertTrigger : MonoBehaviour
{

	private const string _iapAlertShowKey = "IAPAlertShown";

	void Start () {

		if(!PlayerPrefsExt.HasKey(_iapAlertShowKey) && GameSettings.Instance.showIAPDialog == 1)
		{
			NativePluginManager.ShowAlert ("IAPAlert", Localization.Get ("iap_alert_title"), Localization.Get ("iap_alert_message"), Localization.Get ("iap_alert_positive_button"), null, null, true, null);
			PlayerPrefsExt.SetInt(_iapAlertShowKey, 1);
			PlayerPrefsExt.Save();
		}
	
	}

}
