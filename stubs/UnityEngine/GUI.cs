// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine): a button answers a tap released inside it; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
	public static class GUI
	{
		/// The rect is in GUI space: from the top left of the screen, y down.
		public static bool Button(Rect position, string text)
		{
			return Input.touches.Any(t => t.phase == TouchPhase.Ended && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y)));
		}

		public static void Label(Rect position, string text)
		{
		}
	}
}
