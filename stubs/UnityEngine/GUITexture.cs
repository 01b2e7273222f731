// Stand-in for the Unity engine's legacy GUITexture (UnityEngine): a screen-space image with its tint; draws nothing.
namespace UnityEngine
{
	public sealed class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
	}
}
