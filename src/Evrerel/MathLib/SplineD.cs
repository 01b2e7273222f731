using System;
using System.Collections.Generic;

namespace Evrerel.MathLib
{
	/// <summary>
	/// Catmull-Rom interpolation of CalcVal between cached samples Step days apart. An irregular
	/// spline halves the spacing wherever the curve misses the true midpoint of a span by more than
	/// epsilon of that point's distance.
	/// </summary>
	public class SplineD
	{
		public Func<double, Vector3D> CalcVal;
		public Func<string> GetName;
		public bool Regular;
		public double Step;

		const int MaxLevel = 30;
		double _epsilon;
		int _hashLimit = int.MaxValue;
		readonly Dictionary<(int, long), Vector3D> _samples = new Dictionary<(int, long), Vector3D>();

		public void SetEpsilon(double epsilon)
		{
			_epsilon = epsilon;
		}

		public void SetHashLimit(int limit)
		{
			_hashLimit = limit;
		}

		public Vector3D GetValue(double jd)
		{
			for (int level = 0; ; level++)
			{
				double s = jd / Spacing(level);
				long k = (long)Math.Floor(s);
				if (!Regular && level < MaxLevel)
				{
					Vector3D mid = Sample(level + 1, 2 * k + 1);
					if ((Span(level, k, 0.5) - mid).magnitude > _epsilon * mid.magnitude)
						continue;
				}
				return Span(level, k, s - k);
			}
		}

		double Spacing(int level)
		{
			return Step / Math.Pow(2, level);
		}

		Vector3D Span(int level, long k, double t)
		{
			Vector3D p0 = Sample(level, k - 1);
			Vector3D p1 = Sample(level, k);
			Vector3D p2 = Sample(level, k + 1);
			Vector3D p3 = Sample(level, k + 2);
			double t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * p1 + (t3 - 2 * t2 + t) * 0.5 * (p2 - p0)
				+ (3 * t2 - 2 * t3) * p2 + (t3 - t2) * 0.5 * (p3 - p1);
		}

		Vector3D Sample(int level, long index)
		{
			Vector3D value;
			if (_samples.TryGetValue((level, index), out value))
				return value;
			if (_samples.Count >= _hashLimit)
				_samples.Clear();
			value = CalcVal(index * Spacing(level));
			_samples[(level, index)] = value;
			return value;
		}
	}
}
