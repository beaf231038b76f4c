using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logs an analytics event with the parameters set on it, when told to or (triggerOnEnable) each time
/// its object is shown.
/// </summary>
public class AnaliticsEventTrigger : MonoBehaviour
{
	public string eventName;
	public List<AnaliticsParameters> parameters = new List<AnaliticsParameters>();
	public bool triggerOnEnable;

	void OnEnable()
	{
		if (triggerOnEnable)
			TriggerEvent();
	}

	public void TriggerEvent()
	{
		AnaliticsManager.Instance.LogEvent(eventName, parameters);
	}
}
