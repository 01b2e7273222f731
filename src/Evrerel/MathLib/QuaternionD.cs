/*
 * A double-precision quaternion that is built from an axis and an angle, combined by the Hamilton
 * product, applied to Vector3D points and narrowed to Unity's float Quaternion. Its components are
 * public fields, so nothing keeps a value at unit length.
 */
using System;
using UnityEngine;

namespace Evrerel.MathLib
{
	/// <summary>
	/// Double-precision rotation; AngleAxis takes radians.
	/// </summary>
	public struct QuaternionD
	{
		public double x;
		public double y;
		public double z;
		public double w;

		public QuaternionD(double x, double y, double z, double w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static QuaternionD identity
		{
			get { return new QuaternionD(0, 0, 0, 1); }
		}

		public static QuaternionD AngleAxis(double angle, Vector3D axis)
		{
			// Half-angle form: a rotation of π about the up axis gives (0, 1, 0, 0) up to
			// rounding; a zero axis normalizes to zero, leaving only w.
			Vector3D n = axis.normalized * Math.Sin(angle / 2);
			return new QuaternionD(n.x, n.y, n.z, Math.Cos(angle / 2));
		}

		/// <summary>
		/// Returns the conjugate, which equals the inverse only for unit quaternions such as those
		/// AngleAxis builds.
		/// </summary>
		public static QuaternionD Inverse(QuaternionD q)
		{
			return new QuaternionD(-q.x, -q.y, -q.z, q.w);
		}

		/// <summary>
		/// In a * b, b's rotation is applied first and then a's.
		/// </summary>
		public static QuaternionD operator *(QuaternionD a, QuaternionD b)
		{
			return new QuaternionD(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// <summary>
		/// Computes v + w·t + u×t with t = 2(u×v), which rotates v correctly only when q has unit
		/// length.
		/// </summary>
		public static Vector3D operator *(QuaternionD q, Vector3D v)
		{
			Vector3D u = new Vector3D(q.x, q.y, q.z);
			Vector3D t = 2 * Vector3D.Cross(u, v);
			return v + q.w * t + Vector3D.Cross(u, t);
		}

		/// <summary>
		/// Each component is rounded to float.
		/// </summary>
		public static explicit operator Quaternion(QuaternionD q)
		{
			return new Quaternion((float)q.x, (float)q.y, (float)q.z, (float)q.w);
		}
	}
}
