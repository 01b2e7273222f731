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
	}
}
