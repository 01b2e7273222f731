// Stand-in for the Unity engine's GUIUtility (UnityEngine): GUI buttons answer on release, so no control holds the mouse.
namespace UnityEngine
{
	public static class GUIUtility
	{
		public static int hotControl
		{
			get { return 0; }
		}
	}
}
