using UnityEngine;

/// <summary>
/// A quad width by height, centred on its object.
/// </summary>
public class Billboard : MonoBehaviour
{
	public float width = 1;
	public float height = 1;

	public void UpdateMesh()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (!meshFilter)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		float x = width / 2, y = height / 2;
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-x, -y, 0), new Vector3(-x, y, 0), new Vector3(x, y, 0), new Vector3(x, -y, 0) };
		meshFilter.sharedMesh = mesh;
	}
}
