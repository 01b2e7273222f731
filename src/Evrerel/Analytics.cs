/*
 * Writes usage events and screen names to the Unity log, each as one line that starts with
 * "Analytics" and is followed by its parts, separated by spaces.
 */
using UnityEngine;

namespace Evrerel
{
	/// Usage events; this build prints them to the log.
	public static class Analytics
	{
		public static void LogEvent(string category, string action, bool timed = false)
		{
			Debug.Log("Analytics " + category + " " + action);
		}

		/// <summary>
		/// Writes the same line with the label added after the action.
		/// </summary>
		public static void LogEvent(string category, string action, string label, bool timed)
		{
			Debug.Log("Analytics " + category + " " + action + " " + label);
		}

		public static void LogScreen(string screen)
		{
			Debug.Log("Analytics screen " + screen);
		}
	}
}
