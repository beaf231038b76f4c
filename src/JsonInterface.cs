using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// An object read from and written to a decoded JSON object (MiniJSON's Hashtable).
/// </summary>
public abstract class JsonInterface
{
	public abstract void FromJson(Hashtable json);
	public abstract void ToJsonObject(Hashtable json);

	protected static int ToInt(object value)
	{
		return Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	protected static float ToFloat(object value)
	{
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}
}
