/*
 * When triggerOnStart is set, requests the rate-us alert at Start and on every later re-enable.
 */
using UnityEngine;

public class RateUsAlertTrigger : MonoBehaviour {

	bool started;

	public bool triggerOnStart = true;

	void Start()
	{
		started = true;
		if(triggerOnStart) TriggerEvent();
	}

	void OnEnable () {

		if(started && triggerOnStart)
			TriggerEvent();

	}

	public void TriggerEvent()
	{
		RateUsAlertManager.Instance.TriggerAlert();
	}
}
