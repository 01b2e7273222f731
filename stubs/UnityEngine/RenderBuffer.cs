// Stand-in for the Unity engine's RenderBuffer (UnityEngine): the color or depth part of a render texture.
namespace UnityEngine
{
	public struct RenderBuffer
	{
		internal RenderTexture texture;
		internal bool depth;
	}
}
