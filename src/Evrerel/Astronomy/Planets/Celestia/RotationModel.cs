using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia
{
	/// <summary>
	/// Orientation of a body in the frame of its orbit (right-handed, y north). Both quaternions
	/// turn that frame into the body: the equator, then the spin about the body's y axis.
	/// </summary>
	public abstract class RotationModel
	{
		protected const double Deg = System.Math.PI / 180;

		/// <summary>
		/// Sidereal rotation period in days; negative for retrograde spin.
		/// </summary>
		public abstract double Period { get; }

		public abstract QuaternionD GetEquatorOrientation(double jd);

		public abstract QuaternionD GetSpin(double jd);

		/// <summary>
		/// The equator inclined by inclination about its ascending node, which lies at longitude
		/// node (degrees).
		/// </summary>
		protected static QuaternionD Equator(double inclination, double node)
		{
			return QuaternionD.AngleAxis(-inclination * Deg, Vector3D.right) * QuaternionD.AngleAxis(-node * Deg, Vector3D.up);
		}
	}
}
