// Stand-in for the Unity engine's Time (UnityEngine): a fixed 1/30 s a frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime
		{
			get { return 1f / 30; }
		}

		public static float time { get; internal set; }

		public static int frameCount { get; internal set; }

		public static float realtimeSinceStartup
		{
			get { return time; }
		}
	}
}
