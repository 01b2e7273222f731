// Stand-in for the Unity engine's Renderer (UnityEngine): materials, world bounds and visibility to the scene's cameras; draws nothing.
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] materialList = new Material[0];

		public Material sharedMaterial
		{
			get { return materialList.Length > 0 ? materialList[0] : null; }
			set
			{
				Material[] list = materialList.Length > 0 ? (Material[])materialList.Clone() : new Material[1];
				list[0] = value;
				materialList = list;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])materialList.Clone(); }
			set { materialList = (Material[])value.Clone(); }
		}

		Material Own(int index)
		{
			Material m = materialList[index];
			if (m != null && m.instanceOwner != this)
			{
				m = new Material(m) { name = m.name + " (Instance)", instanceOwner = this };
				materialList[index] = m;
			}
			return m;
		}

		public Material material
		{
			get { return materialList.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < materialList.Length; i++)
					Own(i);
				return (Material[])materialList.Clone();
			}
			set { materialList = (Material[])value.Clone(); }
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = filter && filter.sharedMesh ? filter.sharedMesh.bounds : new Bounds();
				return Collider.WorldBounds(transform, local.center, local.size);
			}
		}

		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return false;
				// Visibility is decided here at the moment of the call, by testing a sphere around
				// the world bounds against each active camera's culling mask and frustum. Unity
				// instead reports whether any camera rendered the renderer.
				Bounds b = bounds;
				float radius = b.extents.magnitude;
				return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>()
					.Any(c => (c.cullingMask & (1 << gameObject.layer)) != 0 && InFrustum(c, b.center, radius));
			}
		}

		static bool InFrustum(Camera camera, Vector3 center, float radius)
		{
			Vector3 v = camera.worldToCameraMatrix.MultiplyPoint(center);
			float depth = -v.z;
			if (depth + radius < camera.nearClipPlane || depth - radius > camera.farClipPlane)
				return false;
			if (camera.orthographic)
				return Mathf.Abs(v.x) <= camera.orthographicSize * camera.aspect + radius && Mathf.Abs(v.y) <= camera.orthographicSize + radius;
			float ty = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float tx = ty * camera.aspect;
			return (Mathf.Abs(v.x) - depth * tx) / Mathf.Sqrt(1 + tx * tx) <= radius
				&& (Mathf.Abs(v.y) - depth * ty) / Mathf.Sqrt(1 + ty * ty) <= radius;
		}
	}
}
