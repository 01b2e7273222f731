using System;
using UnityEngine;
using Evrerel.SolarWalk;

/// <summary>
/// The app's sounds: the music, on an AudioSource that Launch makes in the scene and that follows the Music switch
/// and the volumes, and the clicks, on a plain device stand-in that prints each request.
/// </summary>
public class Audio : MonoBehaviour
{
	public static Func<float> CustomVolume;
	public static float Volume = 1;
	static AudioSource music;

	public static void Launch()
	{
		if (!music)
		{
			music = new GameObject("Audio", typeof(Audio)).AddComponent<AudioSource>();
			music.clip = new AudioClip { name = "Music" };
		}
		OnMusicChanged();
	}

	static void OnMusicChanged()
	{
		if (States.isMusic == music.isPlaying)
			return;
		if (States.isMusic)
			music.Play();
		else
			music.Pause();
		Debug.Log("Audio: music " + (music.isPlaying ? "plays at volume " + music.volume : "stops"));
	}

	void Awake()
	{
		States.OnMusicChanged += OnMusicChanged;
	}

	void OnDestroy()
	{
		States.OnMusicChanged -= OnMusicChanged;
	}

	void Update()
	{
		float volume = (CustomVolume == null ? 1 : CustomVolume()) * Volume;
		if (music.isPlaying && volume != music.volume)
			Debug.Log("Audio: music volume " + volume);
		music.volume = volume;
	}

	public static void PlayClick()
	{
		if (!States.isSounds)
			return;
		Debug.Log("Audio: click");
	}
}
