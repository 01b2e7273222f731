// Stand-in for the Unity engine's Display (UnityEngine): the device's own screen, the only display there is.
namespace UnityEngine
{
	public class Display
	{
		public static Display main { get; } = new Display();

		public int renderingWidth
		{
			get { return Screen.width; }
		}

		public int renderingHeight
		{
			get { return Screen.height; }
		}
	}
}
