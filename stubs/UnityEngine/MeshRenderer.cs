// Stand-in for the Unity engine's MeshRenderer (UnityEngine): the renderer of a MeshFilter's mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
