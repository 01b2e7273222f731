// Stand-in for the Zeptomoby OrbitTools library's Julian: a Julian date.
using System;

namespace Zeptomoby.OrbitTools
{
	public class Julian
	{
		/// <summary>
		/// Day 1.0 is 0h UTC on 1 January of the year.
		/// </summary>
		public Julian(int year, double day)
		{
			DateTime start = new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			Date = 2451545.0 + (start - new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)).TotalDays + day - 1;
		}

		public double Date { get; private set; }
	}
}
