// Stand-in for the Unity engine's FogMode (UnityEngine): the fog falloff modes.
namespace UnityEngine
{
	public enum FogMode
	{
		ExponentialSquared = 3
	}
}
