// Stand-in for the Unity engine's TouchScreenKeyboard (UnityEngine): the open keyboard's text is what the input file's `type TEXT` sets.
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard open;

		public string text { get; set; }

		public bool active
		{
			set { open = value ? this : open == this ? null : open; }
		}

		public static TouchScreenKeyboard Open(string text)
		{
			return open = new TouchScreenKeyboard { text = text };
		}

		internal static void Type(string text)
		{
			if (open != null)
				open.text = text;
		}
	}
}
