// Stand-in for the Unity engine's BoxCollider (UnityEngine): a box in local space, placed, turned and scaled by the transform.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return WorldBounds(transform, center, size); }
		}

		internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			Vector3 scale = transform.lossyScale;
			Vector3 local = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 dir = transform.InverseTransformDirection(ray.direction);
			float[] s = { scale.x, scale.y, scale.z };
			float[] o = { local.x, local.y, local.z };
			float[] d = { dir.x / scale.x, dir.y / scale.y, dir.z / scale.z };
			float[] half = { Mathf.Abs(size.x) * 0.5f, Mathf.Abs(size.y) * 0.5f, Mathf.Abs(size.z) * 0.5f };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int face = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-12f)
				{
					if (Mathf.Abs(o[i]) > half[i])
						return false;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				if (Mathf.Min(t1, t2) > near)
				{
					near = Mathf.Min(t1, t2);
					face = i;
				}
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (face < 0 || near > far || near < 0)
				return false;
			float[] n = new float[3];
			n[face] = (d[face] > 0 ? -1 : 1) / s[face];
			normal = transform.TransformDirection(new Vector3(n[0], n[1], n[2])).normalized;
			distance = near;
			return true;
		}
	}
}
