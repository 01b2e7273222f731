// Stand-in for the Unity engine's TerrainCollider (UnityEngine): a flat terrain, the plane through the object facing its up axis.
namespace UnityEngine
{
	public class TerrainCollider : Collider
	{
		public override Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			normal = transform.up;
			float along = Vector3.Dot(ray.direction, normal);
			distance = along == 0 ? -1 : Vector3.Dot(transform.position - ray.origin, normal) / along;
			return distance >= 0;
		}
	}
}
