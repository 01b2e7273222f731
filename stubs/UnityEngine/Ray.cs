// Stand-in for the Unity engine's Ray (UnityEngine): origin and unit direction.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 _direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			_direction = direction.normalized;
		}

		public Vector3 origin { get; set; }

		public Vector3 direction
		{
			get { return _direction; }
		}

		public Vector3 GetPoint(float distance) => origin + _direction * distance;
	}
}
