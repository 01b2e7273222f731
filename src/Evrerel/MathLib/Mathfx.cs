using System;
using UnityEngine;

namespace Evrerel.MathLib
{
	public static class Mathfx
	{
		public static double Clamp(double value, double min, double max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		/// <summary>
		/// The angle equal to target modulo 2 pi (radians) that lies nearest to current.
		/// </summary>
		public static float FindNearestAngle(float current, float target)
		{
			return target + 2 * Mathf.PI * (float)Math.Round((current - target) / (2 * Mathf.PI));
		}

		public static float RandomNumber(System.Random random, float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		/// <summary>
		/// Unclamped linear map of v from [inMin, inMax] to [outMin, outMax].
		/// </summary>
		public static float remap_to_range(float v, float inMin, float inMax, float outMin, float outMax)
		{
			return outMin + (v - inMin) / (inMax - inMin) * (outMax - outMin);
		}

		/// <summary>
		/// The bodies' orientation quaternions are right-handed (x, y = north, z) and turn the
		/// universe into the body; the scene is that frame with x negated. Mirroring negates the y
		/// and z parts, and the conjugate then turns the body into the scene.
		/// </summary>
		public static Quaternion Rh2LhAndConjugate(Quaternion q)
		{
			return new Quaternion(-q.x, q.y, q.z, q.w);
		}
	}
}
