using Evrerel.MathLib;
using Evrerel.Astronomy.Planets.Celestia;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// A body on an orbit around its primary. The orbit and the rotation model are given in a frame
	/// (right-handed, y to the north of its plane) that the frame quaternion turns into the
	/// ecliptic one; the scene is that ecliptic frame with x negated, in Earth radii.
	/// </summary>
	public class BodyMath : IBodyMath
	{
		public static readonly QuaternionD EclipticFrame = QuaternionD.identity;

		const double EarthRadiusKm = 6371;

		readonly Orbit _orbit;
		readonly RotationModel _rotation;
		readonly QuaternionD _frame;
		readonly IBodyMath _primary;

		public BodyMath(Orbit orbit, RotationModel rotation, QuaternionD frame, IBodyMath primary)
		{
			_orbit = orbit;
			_rotation = rotation;
			_frame = frame;
			_primary = primary;
		}

		public bool HasRotation()
		{
			return _rotation != null;
		}

		public bool Validate(double jd)
		{
			return jd >= MinValidDate && jd <= MaxValidDate;
		}

		public QuaternionD GetEquatorOrientation(double jd)
		{
			return _rotation.GetEquatorOrientation(jd) * QuaternionD.Inverse(_frame);
		}

		public QuaternionD GetSpin(double jd)
		{
			return _rotation.GetSpin(jd);
		}

		public Vector3D GetPosition(double jd)
		{
			Vector3D p = _frame * _orbit.PositionAtTime(jd);
			return new Vector3D(-p.x, p.y, p.z) / EarthRadiusKm;
		}

		public double OrbitPeriod(double jd)
		{
			return _orbit.Period;
		}

		public double OrbitSize(double jd)
		{
			return _orbit.BoundingRadius / EarthRadiusKm;
		}

		public double RotationPeriod
		{
			get { return _rotation != null ? _rotation.Period : 0; }
		}

		/// <summary>
		/// A body is placed only where its primary is.
		/// </summary>
		public double MinValidDate
		{
			get { return _primary.MinValidDate; }
		}

		public double MaxValidDate
		{
			get { return _primary.MaxValidDate; }
		}
	}
}
