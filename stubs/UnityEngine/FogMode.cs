// Stand-in for the Unity engine's FogMode (UnityEngine): the fog falloff modes.
namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}
}
