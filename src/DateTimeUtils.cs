/*
 * Converts between DateTime values and whole seconds since the Unix epoch; FromDateTime converts
 * to UTC first, and FromUnixTime returns local time.
 */
using System;

public static class DateTimeUtils
{

	private static readonly DateTime UNIX_EPOCH =
		new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Now this instance.
	/// </summary>
	public static long Now ()
	{
		return FromDateTime (DateTime.UtcNow);
	}

	public static DateTime FromUnixTime (long unixTime)
	{
		var utcStart = UNIX_EPOCH;
		return utcStart.AddSeconds (unixTime).ToLocalTime ();
	}

	public static long FromDateTime (DateTime dateTime)
	{
		double a = (dateTime.ToUniversalTime () - UNIX_EPOCH).TotalSeconds;
		// The cast truncates toward zero, so 1.9 s after the epoch gives 1 and 1.9 s before it
		// gives -1.
		return (long)(a);
	}
}
