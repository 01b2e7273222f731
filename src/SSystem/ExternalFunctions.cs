using UnityEngine;

namespace SSystem
{
	/// <summary>
	/// Calls to the host application.
	/// </summary>
	public static class ExternalFunctions
	{
		public static void SetProgress(float progress)
		{
			Debug.Log("Progress " + progress);
		}
	}
}
