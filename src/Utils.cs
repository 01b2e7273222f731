using UnityEngine;

public static class Utils
{
	public static bool autorotateActive = true;

	public static string persistentDataPath
	{
		get { return Application.persistentDataPath; }
	}
}
