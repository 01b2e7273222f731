// Stand-in for the Unity engine's Screen (UnityEngine): a 1024x768 screen at 160 dpi.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 1024; }
		}

		public static int height
		{
			get { return 768; }
		}

		public static float dpi
		{
			get { return 160; }
		}

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}

		/// The device's screen keeps its size, so a requested resolution changes nothing.
		public static void SetResolution(int width, int height, bool fullscreen)
		{
		}

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static bool autorotateToPortrait { get; set; }

		public static bool autorotateToPortraitUpsideDown { get; set; }

		public static bool autorotateToLandscapeLeft { get; set; }

		public static bool autorotateToLandscapeRight { get; set; }
	}
}
