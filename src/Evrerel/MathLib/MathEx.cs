using System;
using UnityEngine;

namespace Evrerel.MathLib
{
	public static class MathEx
	{
		public static void go_to(ref float value, float target, float step)
		{
			if (value < target)
				value = System.Math.Min(value + step, target);
			else
				value = System.Math.Max(value - step, target);
		}

		/// <summary>
		/// Linear map of v from [inMin, inMax] to [outMin, outMax], clamped to the output range.
		/// </summary>
		public static float RemapToRange(float v, float inMin, float inMax, float outMin, float outMax)
		{
			return Mathf.Lerp(outMin, outMax, (v - inMin) / (inMax - inMin));
		}

		/// <summary>
		/// Piecewise-linear table lookup; xs ascending, ends held.
		/// </summary>
		public static float Interpolate(float x, float[] xs, float[] ys)
		{
			if (x <= xs[0])
				return ys[0];
			for (int i = 1; i < xs.Length; i++)
			{
				if (x < xs[i])
					return Mathf.Lerp(ys[i - 1], ys[i], (x - xs[i - 1]) / (xs[i] - xs[i - 1]));
			}
			return ys[ys.Length - 1];
		}

		public static double Remainder(double a, double b)
		{
			return a - b * Math.Floor(a / b);
		}

		/// <summary>
		/// Wraps an angle in radians into [-pi, pi).
		/// </summary>
		public static float CircleRemainder(float angle)
		{
			return (float)(Remainder(angle + Math.PI, 2 * Math.PI) - Math.PI);
		}

		/// <summary>
		/// Point on the unit sphere of a body for an east longitude and latitude: y to the north pole,
		/// longitude 0 on +x, east counter-clockwise seen from the north, as POIItem bends its label onto the sphere.
		/// </summary>
		public static Vector3 LonLatRadToDecart(float lon, float lat)
		{
			return new Vector3(Mathf.Cos(lat) * Mathf.Cos(lon), Mathf.Sin(lat), Mathf.Cos(lat) * Mathf.Sin(lon));
		}

		public static Vector3 LonLatDegToDecart(float lon, float lat)
		{
			return LonLatRadToDecart(lon * Mathf.Deg2Rad, lat * Mathf.Deg2Rad);
		}

		/// <summary>
		/// Camera angles of a direction, the inverse of CameraManager.PositionFromAlphaTheta:
		/// (sin(-lon)cos(lat), sin(lat), cos(-lon)cos(lat)).
		/// </summary>
		public static void DecartToLonLatRad(Vector3D v, out double lon, out double lat)
		{
			lon = -Math.Atan2(v.x, v.z);
			lat = Math.Atan2(v.y, Math.Sqrt(v.x * v.x + v.z * v.z));
		}

		public static void OldDecartToLonLatRad(Vector3 v, out double lon, out double lat)
		{
			DecartToLonLatRad((Vector3D)v, out lon, out lat);
		}

		/// <summary>
		/// The two points, relative to the centre, where lines from the camera touch a sphere of
		/// radius r (r2 = r * r), taken in the plane through the camera direction and world up.
		/// </summary>
		public static Vector3[] CircleTangent(Vector3 camera, Vector3 centre, float r, float r2)
		{
			Vector3 d = camera - centre;
			float dist = d.magnitude;
			Vector3 side = Vector3.Cross(d, Vector3.up);
			if (side.sqrMagnitude < 1e-12f * dist * dist)
				side = Vector3.Cross(d, Vector3.right);
			side = side.normalized;
			Vector3 foot = d * (r2 / (dist * dist));
			float h = r * Mathf.Sqrt(Mathf.Max(0f, dist * dist - r2)) / dist;
			return new Vector3[] { foot + side * h, foot - side * h };
		}
	}
}
