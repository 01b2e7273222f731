using System;

/// <summary>
/// Julian dates and calendar dates: the Julian calendar before 15 October 1582, the Gregorian one from then on.
/// Years are astronomical: year 0 is 1 BC.
/// </summary>
public static class TimeUtils
{
	const double GregorianStartJD = 2299160.5;

	/// <summary>
	/// Julian date of the current UTC time.
	/// </summary>
	public static double GetNowJD()
	{
		DateTime now = DateTime.UtcNow;
		return CalendarToJD(now.Year, now.Month, now.Day + now.TimeOfDay.TotalDays);
	}

	/// The day may carry the time of day as its fraction.
	public static double CalendarToJD(int year, int month, double day)
	{
		bool gregorian = year > 1582 || year == 1582 && (month > 10 || month == 10 && day >= 15);
		if (month <= 2)
		{
			year--;
			month += 12;
		}
		double jd = Math.Floor(365.25 * (year + 4716)) + Math.Floor(30.6001 * (month + 1)) + day - 1524.5;
		if (!gregorian)
			return jd;
		int century = (int)Math.Floor(year / 100.0);
		return jd + 2 - century + (int)Math.Floor(century / 4.0);
	}

	public static void JDToCalendar(double jd, out int year, out int month, out double day)
	{
		double z = Math.Floor(jd + 0.5);
		double a = z;
		if (z > GregorianStartJD)
		{
			double alpha = Math.Floor((z - 1867216.25) / 36524.25);
			a = z + 1 + alpha - Math.Floor(alpha / 4);
		}
		double b = a + 1524;
		double c = Math.Floor((b - 122.1) / 365.25);
		double e = Math.Floor((b - Math.Floor(365.25 * c)) / 30.6001);
		day = b - Math.Floor(365.25 * c) - Math.Floor(30.6001 * e) + (jd + 0.5 - z);
		month = (int)(e < 14 ? e - 1 : e - 13);
		year = (int)(month > 2 ? c - 4716 : c - 4715);
	}
}
