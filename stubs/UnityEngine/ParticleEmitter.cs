// Stand-in for the Unity engine's legacy ParticleEmitter (UnityEngine): emission settings kept as values; emits nothing.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public Vector3 worldVelocity;
	}
}
