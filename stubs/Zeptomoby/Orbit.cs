// Stand-in for the Zeptomoby OrbitTools library's Orbit: the TLE mean elements propagated as a two-body Kepler orbit (no SGP4 perturbations).
using System;

namespace Zeptomoby.OrbitTools
{
	public class Orbit
	{
		const double Mu = 398600.4418;
		const double Deg = Math.PI / 180;

		readonly Tle _tle;
		readonly double _motion;
		readonly double _a;

		public Orbit(Tle tle)
		{
			_tle = tle;
			Epoch = new Julian(tle.EpochYear, tle.EpochDay);
			_motion = tle.MeanMotion * 2 * Math.PI / 86400;
			_a = Math.Pow(Mu / (_motion * _motion), 1.0 / 3);
		}

		public Julian Epoch { get; private set; }

		public string SatNoradId
		{
			get { return _tle.NoradId; }
		}

		public TimeSpan Period
		{
			get { return TimeSpan.FromDays(1 / _tle.MeanMotion); }
		}

		public void getTLEStrings(out string line1, out string line2)
		{
			line1 = _tle.Line1;
			line2 = _tle.Line2;
		}

		/// <summary>
		/// Position the given minutes after the epoch, in Earth radii until Eci.SetUnitsKm.
		/// </summary>
		public Eci getPosition(double minutes)
		{
			double e = _tle.Eccentricity;
			double m = _tle.MeanAnomaly * Deg + _motion * minutes * 60;
			double E = m;
			for (int k = 0; k < 20; k++)
				E -= (E - e * Math.Sin(E) - m) / (1 - e * Math.Cos(E));
			double px = _a * (Math.Cos(E) - e);
			double py = _a * Math.Sqrt(1 - e * e) * Math.Sin(E);
			double w = _tle.ArgPerigee * Deg, node = _tle.RightAscension * Deg, i = _tle.Inclination * Deg;
			double xw = px * Math.Cos(w) - py * Math.Sin(w);
			double yw = px * Math.Sin(w) + py * Math.Cos(w);
			double x = xw * Math.Cos(node) - yw * Math.Cos(i) * Math.Sin(node);
			double y = xw * Math.Sin(node) + yw * Math.Cos(i) * Math.Cos(node);
			double z = yw * Math.Sin(i);
			return new Eci(new Vector(x / Eci.EarthRadiusKm, y / Eci.EarthRadiusKm, z / Eci.EarthRadiusKm));
		}
	}
}
