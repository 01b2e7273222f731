using Evrerel.MathLib;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// Position (in Earth radii, relative to the primary, in the scene frame) and orientation of a
	/// body for a Julian date. Periods are in days.
	/// </summary>
	public interface IBodyMath
	{
		bool HasRotation();
		bool Validate(double jd);
		QuaternionD GetEquatorOrientation(double jd);
		QuaternionD GetSpin(double jd);
		Vector3D GetPosition(double jd);
		double OrbitPeriod(double jd);
		double OrbitSize(double jd);
		double RotationPeriod { get; }
		double MinValidDate { get; }
		double MaxValidDate { get; }
	}
}
