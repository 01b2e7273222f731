/*
 * Raises BackPressed on the frame Escape goes down, but only when Update is called every frame.
 */
using UnityEngine;

public static class HardwareInputManager
{
	public delegate void EventHardwareInputManagerHandler();

	public static event EventHardwareInputManagerHandler BackPressed;

	public static void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && BackPressed != null)
			BackPressed();
	}
}
