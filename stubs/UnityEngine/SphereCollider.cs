// Stand-in for the Unity engine's SphereCollider (UnityEngine): a sphere whose radius scales with the transform's largest scale axis.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}

		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * WorldRadius())); }
		}

		internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			Vector3 c = transform.TransformPoint(center);
			float r = WorldRadius();
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0 || oc.sqrMagnitude <= r * r)
				return false;
			distance = -b - Mathf.Sqrt(disc);
			if (distance < 0)
				return false;
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}
	}
}
