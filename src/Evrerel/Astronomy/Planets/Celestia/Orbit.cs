using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia
{
	/// <summary>
	/// A Keplerian orbit. Positions are in km, in a right-handed frame with y toward the north of
	/// the reference plane and x toward its zero of longitude (z = -y of the plane's own axes).
	/// Angles are in degrees and periods in days.
	/// </summary>
	public abstract class Orbit
	{
		protected const double Deg = Math.PI / 180;

		public abstract Vector3D PositionAtTime(double jd);

		public abstract double Period { get; }

		/// <summary>
		/// Apocentre distance.
		/// </summary>
		public abstract double BoundingRadius { get; }

		protected static Vector3D Position(double a, double e, double inclination, double node, double argOfPericentre, double meanAnomaly)
		{
			double m = MathEx.Remainder(meanAnomaly * Deg + Math.PI, 2 * Math.PI) - Math.PI;
			// Danby's start and Newton's method solve Kepler's equation E - e sin E = M for any e < 1.
			double E = m + 0.85 * e * Math.Sign(Math.Sin(m));
			for (int i = 0; i < 50; i++)
			{
				double dE = (E - e * Math.Sin(E) - m) / (1 - e * Math.Cos(E));
				E -= dE;
				if (Math.Abs(dE) < 1e-14)
					break;
			}
			var inPlane = new Vector3D(a * (Math.Cos(E) - e), 0, -a * Math.Sqrt(1 - e * e) * Math.Sin(E));
			return QuaternionD.AngleAxis(node * Deg, Vector3D.up)
				* QuaternionD.AngleAxis(inclination * Deg, Vector3D.right)
				* QuaternionD.AngleAxis(argOfPericentre * Deg, Vector3D.up) * inPlane;
		}
	}
}
