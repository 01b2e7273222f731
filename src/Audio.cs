using UnityEngine;

public static class Audio
{
	public static void PlayClick()
	{
		Debug.Log("Audio: click");
	}
}
