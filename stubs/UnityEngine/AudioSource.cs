// Stand-in for the Unity engine's AudioSource (UnityEngine): keeps its clip, position, volume, mute and whether it would be playing; plays nothing.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public float time;
		public float volume = 1;

		public bool isPlaying { get; private set; }

		/// Plays the clip from time; without a clip nothing plays.
		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Pause()
		{
			isPlaying = false;
		}
	}
}
