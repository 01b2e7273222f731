/*
 * A double-precision 3D vector with component-wise arithmetic, dot and cross products, length, and
 * conversions to and from Unity's float Vector3. QuaternionD builds its rotations on normalized
 * and Cross.
 */
using System;
using UnityEngine;

namespace Evrerel.MathLib
{
	/// <summary>
	/// Double-precision vector for body positions.
	/// </summary>
	public struct Vector3D
	{
		public double x;
		public double y;
		public double z;

		public Vector3D(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3D zero
		{
			get { return new Vector3D(0, 0, 0); }
		}

		public static Vector3D right
		{
			get { return new Vector3D(1, 0, 0); }
		}

		public static Vector3D up
		{
			get { return new Vector3D(0, 1, 0); }
		}

		public double magnitude
		{
			get { return Math.Sqrt(x * x + y * y + z * z); }
		}

		public Vector3D normalized
		{
			get
			{
				double m = magnitude;
				// A zero vector returns zero rather than dividing by zero into NaN components.
				return m > 0 ? this / m : zero;
			}
		}

		public static double Dot(Vector3D a, Vector3D b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3D Cross(Vector3D a, Vector3D b)
		{
			// Cross(right, up) gives (0, 0, 1); swapping the arguments negates the result.
			return new Vector3D(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static double Distance(Vector3D a, Vector3D b)
		{
			// Recomputes the difference vector and its square root on every call.
			return (a - b).magnitude;
		}

		public static Vector3D operator +(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3D operator -(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3D operator *(Vector3D a, double d)
		{
			return new Vector3D(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3D operator *(double d, Vector3D a)
		{
			return a * d;
		}

		public static Vector3D operator /(Vector3D a, double d)
		{
			// Dividing by zero gives infinities or NaN, as double arithmetic does, and never
			// throws.
			return new Vector3D(a.x / d, a.y / d, a.z / d);
		}

		/// <summary>
		/// Explicit even though widening float to double loses nothing.
		/// </summary>
		public static explicit operator Vector3D(Vector3 v)
		{
			return new Vector3D(v.x, v.y, v.z);
		}

		/// <summary>
		/// Implicit, so a Vector3D passes wherever a Vector3 is expected, and each component is
		/// silently rounded to float.
		/// </summary>
		public static implicit operator Vector3(Vector3D v)
		{
			return new Vector3((float)v.x, (float)v.y, (float)v.z);
		}
	}
}
