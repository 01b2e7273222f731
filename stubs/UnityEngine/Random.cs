// Stand-in for the Unity engine's Random (UnityEngine): System.Random underneath.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random _random = new System.Random();

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
		}
	}
}
