// Stand-in for the Unity engine's Collider (UnityEngine): a shape in the world that rays are cast against for real.
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;

		public abstract Bounds bounds { get; }

		internal abstract bool Hit(Ray ray, out float distance, out Vector3 normal);

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!enabled || !gameObject.activeInHierarchy || !Hit(ray, out distance, out normal) || distance > maxDistance)
				return false;
			hitInfo.point = ray.GetPoint(distance);
			hitInfo.normal = normal;
			hitInfo.distance = distance;
			return true;
		}

		/// The world axis-aligned box around a local box placed by the transform.
		internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 c = t.TransformPoint(center);
			Vector3 e = Vector3.zero;
			foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
			{
				Vector3 a = t.TransformPoint(center + Vector3.Scale(axis, size) * 0.5f) - c;
				e += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
			}
			return new Bounds(c, e * 2);
		}
	}
}
