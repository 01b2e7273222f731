// Stand-in for the Zeptomoby OrbitTools library's Tle: reads the mean elements of a two-line element set.
using System.Globalization;

namespace Zeptomoby.OrbitTools
{
	public class Tle
	{
		internal readonly string Line1;
		internal readonly string Line2;
		internal readonly string NoradId;
		internal readonly int EpochYear;
		internal readonly double EpochDay;
		// Degrees; mean motion in revolutions a day.
		internal readonly double Inclination;
		internal readonly double RightAscension;
		internal readonly double Eccentricity;
		internal readonly double ArgPerigee;
		internal readonly double MeanAnomaly;
		internal readonly double MeanMotion;

		/// <summary>
		/// The name argument is ignored in this stub, while the library's Tle keeps it as the
		/// element set's name.
		/// </summary>
		public Tle(string name, string line1, string line2)
		{
			Line1 = line1;
			Line2 = line2;
			NoradId = line1.Substring(2, 5).Trim();
			int year = int.Parse(line1.Substring(18, 2), CultureInfo.InvariantCulture);
			EpochYear = year < 57 ? 2000 + year : 1900 + year;
			EpochDay = Field(line1, 20, 12);
			Inclination = Field(line2, 8, 8);
			RightAscension = Field(line2, 17, 8);
			Eccentricity = double.Parse("0." + line2.Substring(26, 7), CultureInfo.InvariantCulture);
			ArgPerigee = Field(line2, 34, 8);
			MeanAnomaly = Field(line2, 43, 8);
			MeanMotion = Field(line2, 52, 11);
		}

		static double Field(string line, int start, int length)
		{
			return double.Parse(line.Substring(start, length), CultureInfo.InvariantCulture);
		}
	}
}
