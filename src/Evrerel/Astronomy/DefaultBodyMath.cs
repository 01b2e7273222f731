/*
 * Placeholder body that sits at the origin with identity orientation and spin. It reports that it
 * rotates, accepts every date, and returns 1 for orbit period, orbit size and rotation period.
 */
using Evrerel.MathLib;
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.Astronomy.Planets.Celestia.Rotation;

namespace Evrerel.Astronomy
{
	public class DefaultBodyMath : IBodyMath
	{

		#region IBodyMathBase implementation
		public DefaultBodyMath ()
		{
		}
		#endregion
		#region IBodyMath implementation
		public bool HasRotation ()
		{
			return true;
		}
		
		public bool Validate (double jd)
		{
			return true;
		}
		
		public virtual QuaternionD GetEquatorOrientation (double jd)
		{
			return QuaternionD.identity;
		}
		
		public virtual QuaternionD GetSpin (double jd)
		{
			return QuaternionD.identity;
		}
		
		public Vector3D GetPosition (double jd)
		{
			return Vector3D.zero;
		}
		
		public virtual double OrbitPeriod (double jd)
		{
			return 1;
		}
		
		public virtual double OrbitSize (double jd)
		{
			return 1;
		}
		
		public virtual OrbitCache Cache {
			get {
				return null;
			}
			set {
			}
		}
		
		/// <summary>
		/// Same bounds as StarBodyMath. Validate ignores them and returns true.
		/// </summary>
		public virtual double MaxValidDate {
			get {
				return 4277795.0;
			}
		}
		
		public virtual double MinValidDate {
			get {
				return 1721423.770160;
			}
		}

		public virtual double Curvature {
			get {
				return 100;
			}
		}
		
		public virtual double RotationPeriod {
			get {
				return 1;
			}
		}
		#endregion
	}

}
