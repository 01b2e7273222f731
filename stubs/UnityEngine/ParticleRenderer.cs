// Stand-in for the Unity engine's legacy ParticleRenderer (UnityEngine): the renderer of a ParticleEmitter's particles.
namespace UnityEngine
{
	public class ParticleRenderer : Renderer
	{
	}
}
