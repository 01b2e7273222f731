// Stand-in for the Unity engine's TextMesh (UnityEngine): 3D text whose string and size are kept; the dump prints the text.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text = "";
		public int fontSize;
		public float characterSize = 1;
	}
}
