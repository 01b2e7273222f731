// Stand-in for the Unity engine's AudioClip (UnityEngine): a named sound that holds no samples.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}
}
