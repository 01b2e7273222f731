// Stand-in for the Unity engine's AnimationEvent (UnityEngine): a message sent by name when a clip's time passes it.
namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}
}
