using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia.Rotation
{
	/// <summary>
	/// Uniform spin whose equator's ascending node regresses by 360 degrees every precession period
	/// (days).
	/// </summary>
	public class PrecessingRotationModel : UniformRotationModel
	{
		readonly double _precessionPeriod;

		public PrecessingRotationModel(double period, double meridianAngle, double epoch, double inclination, double ascendingNode,
			double precessionPeriod)
			: base(period, meridianAngle, epoch, inclination, ascendingNode)
		{
			_precessionPeriod = precessionPeriod;
		}

		public override QuaternionD GetEquatorOrientation(double jd)
		{
			return Equator(_inclination, _ascendingNode - 360 * (jd - _epoch) / _precessionPeriod);
		}
	}
}
