// Stand-in for the Unity engine's Mesh (UnityEngine): vertices and the bounds recalculated from them, UVs and triangles kept.
namespace UnityEngine
{
	/// <summary>
	/// Keeps copies of the vertices and recomputes the bounds from their minimum and maximum on
	/// every vertices assignment.
	/// </summary>
	public sealed class Mesh : Object
	{
		Vector3[] vertexList = new Vector3[0];

		public Bounds bounds { get; set; }

		public Vector2[] uv { get; set; }

		public int[] triangles { get; set; }

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexList.Clone(); }
			set
			{
				vertexList = (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
			if (vertexList.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = vertexList[0], max = vertexList[0];
			foreach (Vector3 v in vertexList)
			{
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}
}
