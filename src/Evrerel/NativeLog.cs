/*
 * Passes native log messages unchanged to Unity's Debug.Log.
 */
namespace Evrerel
{
	public static class NativeLog
	{
		public static void Log(string message)
		{
			UnityEngine.Debug.Log(message);
		}
	}
}
