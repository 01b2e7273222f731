// Stand-in for the Unity engine's MeshFilter (UnityEngine): the mesh a renderer on the same object shows.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh ownMesh;

		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && sharedMesh != ownMesh)
				{
					ownMesh = (Mesh)sharedMesh.Copy();
					ownMesh.name = sharedMesh.name + " Instance";
					sharedMesh = ownMesh;
				}
				return sharedMesh;
			}
		}
	}
}
