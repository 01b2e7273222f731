using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia.Rotation
{
	/// <summary>
	/// Constant spin: the prime meridian is meridianAngle degrees east of the equator's ascending
	/// node at the epoch (a Julian date) and turns once per period (days).
	/// </summary>
	public class UniformRotationModel : RotationModel
	{
		protected readonly double _period;
		protected readonly double _meridianAngle;
		protected readonly double _epoch;
		protected readonly double _inclination;
		protected readonly double _ascendingNode;

		public UniformRotationModel(double period, double meridianAngle, double epoch, double inclination, double ascendingNode)
		{
			_period = period;
			_meridianAngle = meridianAngle;
			_epoch = epoch;
			_inclination = inclination;
			_ascendingNode = ascendingNode;
		}

		public override double Period
		{
			get { return _period; }
		}

		public override QuaternionD GetEquatorOrientation(double jd)
		{
			return Equator(_inclination, _ascendingNode);
		}

		public override QuaternionD GetSpin(double jd)
		{
			double turns = (jd - _epoch) / _period;
			double angle = (turns - Math.Floor(turns)) * 360 + _meridianAngle;
			return QuaternionD.AngleAxis(-angle * Deg, Vector3D.up);
		}
	}
}
