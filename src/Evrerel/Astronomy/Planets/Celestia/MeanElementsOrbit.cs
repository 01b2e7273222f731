using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia
{
	/// <summary>
	/// Mean elements at J2000 with linear rates per Julian century, as in JPL's approximate
	/// planetary elements: semi-major axis (km), eccentricity, inclination, mean longitude,
	/// longitude of pericentre and ascending node (degrees).
	/// </summary>
	public class MeanElementsOrbit : Orbit
	{
		const double J2000 = 2451545.0;

		readonly double[] _elements;
		readonly double[] _rates;

		public MeanElementsOrbit(double a, double e, double i, double meanLongitude, double longPericentre, double node,
			double aRate, double eRate, double iRate, double meanLongitudeRate, double longPericentreRate, double nodeRate)
		{
			_elements = new[] { a, e, i, meanLongitude, longPericentre, node };
			_rates = new[] { aRate, eRate, iRate, meanLongitudeRate, longPericentreRate, nodeRate };
		}

		public override Vector3D PositionAtTime(double jd)
		{
			double t = (jd - J2000) / 36525;
			var el = new double[6];
			for (int k = 0; k < 6; k++)
				el[k] = _elements[k] + _rates[k] * t;
			return Position(el[0], el[1], el[2], el[5], el[4] - el[5], el[3] - el[4]);
		}

		/// <summary>
		/// Sidereal period from the rate of the mean longitude.
		/// </summary>
		public override double Period
		{
			get { return 36525 * 360 / _rates[3]; }
		}

		public override double BoundingRadius
		{
			get { return _elements[0] * (1 + _elements[1]); }
		}
	}
}
