/*
 * Both rotation queries on the satellite math class return the identity quaternion for any jd.
 */
using Evrerel.MathLib;

namespace Evrerel.Astronomy
{
	public partial class ArtificialSatelliteObjectMath
	{
		public QuaternionD GetEquatorOrientation(double jd)
		{
			return QuaternionD.identity;
		}

		public QuaternionD GetSpin(double jd)
		{
			return QuaternionD.identity;
		}
	}
}
