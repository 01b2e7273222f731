using UnityEngine;

namespace SSystem
{
	/// <summary>
	/// Calls to the host application. This app runs on its own, so no host asks for a planet,
	/// a planetarium launch or a memory warning.
	/// </summary>
	public static class ExternalFunctions
	{
		public static void SetProgress(float progress)
		{
			Debug.Log("Progress " + progress);
		}

		public static bool HasMemoryWarning()
		{
			return false;
		}

		public static bool PlanetariumLaunch()
		{
			return false;
		}

		public static string TargetPlanet()
		{
			return null;
		}

		public static void ShowSinglePlanetModeAlert()
		{
			Debug.Log("Single planet mode alert");
		}
	}
}
