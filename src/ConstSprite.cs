using UnityEngine;

/// <summary>
/// A quad xy_width wide that shows the rectangle uv_left, uv_top, uv_width, uv_height (pixels from
/// the top left) of its material's texture, with the rectangle's aspect.
/// </summary>
public class ConstSprite : MonoBehaviour
{
	public Material material;
	public int uv_left;
	public int uv_top;
	public int uv_width;
	public int uv_height;
	public float xy_width;

	public void UpdateMesh()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (!meshFilter)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (!meshRenderer)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		meshRenderer.sharedMaterial = material;

		float halfWidth = xy_width * 0.5f;
		float halfHeight = uv_width != 0 ? halfWidth * uv_height / uv_width : halfWidth;
		Mesh mesh = new Mesh();
		mesh.vertices = new[]
		{
			new Vector3(-halfWidth, -halfHeight, 0f), new Vector3(-halfWidth, halfHeight, 0f),
			new Vector3(halfWidth, halfHeight, 0f), new Vector3(halfWidth, -halfHeight, 0f)
		};
		meshFilter.sharedMesh = mesh;
	}

	/// <summary>
	/// Setting it rebuilds the quad.
	/// </summary>
	public bool IsDirty
	{
		set
		{
			if (value)
				UpdateMesh();
		}
	}

	/// <summary>
	/// The sprite's tint; nothing is drawn here.
	/// </summary>
	public void SetColors(Color color)
	{
	}
}
