// Stand-in for the Unity engine's AnimationState (UnityEngine): one named clip of an Animation and where it is in its time.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal bool playing;
		public float time;
		public float speed = 1;
		public int layer;
		public WrapMode wrapMode;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public AnimationClip clip { get; private set; }

		public string name { get; private set; }

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0; }
			set { time = value * length; }
		}

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}
}
