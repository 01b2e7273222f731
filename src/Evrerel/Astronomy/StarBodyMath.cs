/*
 * A body fixed at one point: the Unity Vector3 given to the constructor is converted once to
 * Vector3D and returned for every date. It has identity orientation and spin, reports no rotation,
 * and accepts every date in Validate.
 */
using Evrerel.MathLib;
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.Astronomy.Planets.Celestia.Rotation;

namespace Evrerel.Astronomy
{
	public class StarBodyMath : IBodyMath
	{
		Vector3D position;
		
		#region IBodyMathBase implementation
		public StarBodyMath (UnityEngine.Vector3 pos)
		{
			position = (Vector3D)pos;
		}
		#endregion
		#region IBodyMath implementation
		public bool HasRotation ()
		{
			return false;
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
			return position;
		}
		
		/// <summary>
		/// Zero, because the position never changes. RotationPeriod below returns double.MaxValue
		/// instead.
		/// </summary>
		public virtual double OrbitPeriod (double jd)
		{
			return 0;
		}
		
		public virtual double OrbitSize (double jd)
		{
			return 1;
		}
		
		public virtual double RotationPeriod {
			get {
				return double.MaxValue;
			}
		}
		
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
		
		public virtual OrbitCache Cache {
			get {
				return null;
			}
			set {
			}
		}
		
		public virtual double Curvature {
			get {
				return 100;
			}
		}
		#endregion
	}

}
