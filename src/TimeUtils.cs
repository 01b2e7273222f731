using System;

public static class TimeUtils
{
	/// <summary>
	/// Julian date of the current UTC time.
	/// </summary>
	public static double GetNowJD()
	{
		return 2451545.0 + (DateTime.UtcNow - new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)).TotalDays;
	}
}
