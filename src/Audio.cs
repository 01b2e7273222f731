using System;
using UnityEngine;

/// <summary>
/// The app's sounds, on a plain device stand-in that prints each request.
/// </summary>
public static class Audio
{
	public static Func<float> CustomVolume;
	public static float Volume = 1;

	public static void Launch()
	{
		Debug.Log("Audio: launch");
	}

	public static void PlayClick()
	{
		if (!Evrerel.SolarWalk.States.isSounds)
			return;
		Debug.Log("Audio: click");
	}
}
