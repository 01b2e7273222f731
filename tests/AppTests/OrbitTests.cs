using System;
using System.Globalization;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Xunit;

namespace AppTests
{
	/// <summary>
	/// Bodies placed by the IBodyMath that Planet hands to its PlanetTrajectory. Distances are
	/// compared as ratios, so no unit is assumed.
	/// </summary>
	public class OrbitTests
	{
		const double Jan4of2024 = 2460313.5;
		const double Jul5of2024 = 2460496.5;

		static double Distance(IBodyMath body, double jd)
		{
			return body.GetPosition(jd).magnitude;
		}

		/// <summary>
		/// Mean of the Earth's least and greatest distance from the Sun over a year: 1 AU.
		/// </summary>
		static double AstronomicalUnit()
		{
			double min = double.MaxValue, max = 0;
			for (int day = 0; day < 366; day++)
			{
				double r = Distance(PrimaryPlanets.earth, Jan4of2024 + day);
				min = Math.Min(min, r);
				max = Math.Max(max, r);
			}
			return (min + max) / 2;
		}

		[Fact]
		public void EarthIsNearerTheSunInJanuaryThanInJuly()
		{
			double ratio = Distance(PrimaryPlanets.earth, Jan4of2024) / Distance(PrimaryPlanets.earth, Jul5of2024);
			Assert.InRange(ratio, 0.965, 0.969);
		}

		[Fact]
		public void MarsReturnsToItsPlaceAfter687Days()
		{
			Vector3D start = PrimaryPlanets.mars.GetPosition(Jan4of2024);
			double bestDay = 0, bestGap = double.MaxValue;
			for (double day = 600; day <= 780; day += 0.25)
			{
				double gap = Vector3D.Distance(start, PrimaryPlanets.mars.GetPosition(Jan4of2024 + day));
				if (gap < bestGap)
				{
					bestGap = gap;
					bestDay = day;
				}
			}
			Assert.InRange(bestDay, 686, 688);
			Assert.True(bestGap < 0.002 * start.magnitude);
		}

		[Fact]
		public void MoonIsAbout0_00257OfTheSunsDistanceFromEarth()
		{
			double moon = 0, sun = 0;
			for (int day = 0; day < 365; day++)
			{
				double m = Distance(PrimaryPlanets.moon, Jan4of2024 + day), s = Distance(PrimaryPlanets.earth, Jan4of2024 + day);
				Assert.InRange(m / s, 0.0023, 0.0028);
				moon += m;
				sun += s;
			}
			Assert.InRange(moon / sun, 0.00253, 0.00261);
		}

		[Fact]
		public void SatelliteStaysInLowOrbitAndGoesRoundInItsPeriod()
		{
			var orbit = TleOrbits.GetDefaultOrbits()["sat25544"];
			var satellite = new ArtificialSatelliteObjectMath(orbit);
			string line1, line2;
			orbit.getTLEStrings(out line1, out line2);
			double revolutionsPerDay = double.Parse(line2.Substring(52, 11), CultureInfo.InvariantCulture);
			double jd = orbit.Epoch.Date + 0.3;
			double period = satellite.OrbitPeriod(jd);
			Assert.InRange(period * revolutionsPerDay, 0.999999, 1.000001);

			// The Earth's radius is 1/23481 AU; low orbits fly 160 to 2000 km above it.
			double earthRadius = AstronomicalUnit() / 23481.07;
			Vector3D start = satellite.GetPosition(jd);
			for (int k = 0; k < 20; k++)
				Assert.InRange(Distance(satellite, jd + period * k / 20) / earthRadius, 1.025, 1.31);
			Assert.True(Vector3D.Distance(start, satellite.GetPosition(jd + period)) < 0.002 * start.magnitude);
			Assert.True(Vector3D.Distance(start, satellite.GetPosition(jd + period / 2)) > 1.9 * start.magnitude);
		}

		/// <summary>
		/// At the perihelion time the elements give, the body lies at the pericentre distance in the
		/// pericentre's direction; half a period later at the apocentre distance.
		/// </summary>
		[Theory]
		[InlineData("Halley", 0.5859764694080004, 0.967143, 162.26269, 58.420081, 111.332485, 38.384264, 27506.9775, 2449400.5)]
		[InlineData("Ceres", 2.5466562, 0.0793, 10.584, 80.483, 74.043, 232.067, 1680.201135, 2452600.5)]
		public void SmallBodyLiesWhereItsElementsSay(string name, double pericentre, double e, double i, double node,
			double argOfPericentre, double meanAnomaly, double period, double epoch)
		{
			IBodyMath body = name == "Halley" ? Comets.Halley : Dwarfs.Ceres;
			double perihelion = epoch - meanAnomaly / 360 * period;
			double au = AstronomicalUnit();
			Vector3D p = body.GetPosition(perihelion);
			Assert.InRange(p.magnitude / au / pericentre, 0.998, 1.002);
			Assert.InRange(Distance(body, perihelion + period / 2) / au / (pericentre * (1 + e) / (1 - e)), 0.998, 1.002);

			double d = Math.PI / 180, o = node * d, w = argOfPericentre * d, inc = i * d;
			var ecliptic = new Vector3D(Math.Cos(o) * Math.Cos(w) - Math.Sin(o) * Math.Sin(w) * Math.Cos(inc),
				Math.Sin(o) * Math.Cos(w) + Math.Cos(o) * Math.Sin(w) * Math.Cos(inc), Math.Sin(w) * Math.Sin(inc));
			// The scene holds ecliptic (x, y, z) as (-x, z, -y).
			var expected = new Vector3D(-ecliptic.x, ecliptic.z, -ecliptic.y);
			Assert.True(Vector3D.Distance(expected, p.normalized) < 1e-3);
		}
	}
}
