/*
 * Builds an event's parameter map by reading, through reflection, the public static field of
 * ParametrProcessor whose name matches each AnaliticsParameters member. It then passes the map to
 * the Android analytics call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Sends analytics events to Flurry with the current values of their parameters.
/// </summary>
public class AnaliticsManager
{
	static AnaliticsManager instance;

	public static AnaliticsManager Instance
	{
		get
		{
			if (instance == null)
				instance = new AnaliticsManager();
			return instance;
		}
	}

	public void LogEvent(string eventName, List<AnaliticsParameters> parameters)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (AnaliticsParameters parameter in parameters)
		{
			string name = parameter.ToString();
			FieldInfo field = typeof(ParametrProcessor).GetField(name, BindingFlags.Public | BindingFlags.Static);
			// A member with no matching field is sent as an empty string. Values are formatted
			// with the invariant culture, and a repeated parameter overwrites its earlier entry.
			values[name] = field == null ? string.Empty : Convert.ToString(field.GetValue(null), CultureInfo.InvariantCulture);
		}
		FlurryAndroid.logEvent(eventName, values);
	}
}
