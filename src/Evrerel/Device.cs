using UnityEngine;

namespace Evrerel
{
	public static class Device
	{
		/// A screen of 7 inches or more across.
		public static bool IsTablet
		{
			get
			{
				float dpi = Screen.dpi > 0 ? Screen.dpi : 160f;
				return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi >= 7f;
			}
		}

		/// The graphics quality the device runs at: high where it can show the high-resolution surfaces.
		public static string Quality
		{
			get { return FeaturesAvailability.HiSurfaceCapable ? "High" : "Low"; }
		}
	}
}
