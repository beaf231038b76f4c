using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logs an analytics event with the parameters set on it.
/// </summary>
public class AnaliticsEventTrigger : MonoBehaviour
{
	public string eventName;
	public List<AnaliticsParameters> parameters = new List<AnaliticsParameters>();

	public void TriggerEvent()
	{
		AnaliticsManager.Instance.LogEvent(eventName, parameters);
	}
}
