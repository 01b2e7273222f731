using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia
{
	/// <summary>
	/// Fixed elements: pericentre distance in km and the mean anomaly at the epoch (a Julian date),
	/// which advances by 360 degrees each period.
	/// </summary>
	public class EllipticalOrbit : Orbit
	{
		readonly double _pericentre;
		readonly double _eccentricity;
		readonly double _inclination;
		readonly double _ascendingNode;
		readonly double _argOfPericentre;
		readonly double _meanAnomaly;
		readonly double _period;
		readonly double _epoch;

		/// <summary>
		/// Every caller passes false for cache: positions are computed, never cached (OrbitCache).
		/// </summary>
		public EllipticalOrbit(double pericentreDistance, double eccentricity, double inclination, double ascendingNode,
			double argOfPericentre, double meanAnomalyAtEpoch, double period, double epoch, bool cache)
		{
			_pericentre = pericentreDistance;
			_eccentricity = eccentricity;
			_inclination = inclination;
			_ascendingNode = ascendingNode;
			_argOfPericentre = argOfPericentre;
			_meanAnomaly = meanAnomalyAtEpoch;
			_period = period;
			_epoch = epoch;
		}

		public override Vector3D PositionAtTime(double jd)
		{
			return Position(_pericentre / (1 - _eccentricity), _eccentricity, _inclination, _ascendingNode, _argOfPericentre,
				_meanAnomaly + 360 * (jd - _epoch) / _period);
		}

		public override double Period
		{
			get { return _period; }
		}

		public override double BoundingRadius
		{
			get { return _pericentre * (1 + _eccentricity) / (1 - _eccentricity); }
		}
	}
}
