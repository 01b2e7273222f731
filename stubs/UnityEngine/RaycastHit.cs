// Stand-in for the Unity engine's RaycastHit (UnityEngine): the result values a raycast fills in.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}
}
