using System;

/// <summary>
/// TimeUtils for work whith time.
/// </summary>
public static class TimeUtils
{
    public static readonly DateTime epochTime = new DateTime(1970, 1, 1);
    
    /// <summary>
    /// Gets the time stamp.
    /// </summary>
    /// <returns>The time stamp.</returns>
	public static int GetTimeStamp()
	{
	     // Whole seconds since 1970-01-01 UTC, truncated to int.
	     return (int)(DateTime.UtcNow - epochTime).TotalSeconds;
	}
}
