// Stand-in for a second display plugged into the device (HDMI or wireless): a test or the setting EXTERNAL_DISPLAY plugs it in and out.
using System;
using UnityEngine;

/// <summary>
/// The display is plugged in from frame plugIn until frame pullOut. EXTERNAL_DISPLAY is "WIDTHxHEIGHT" (plugged in from
/// the start) or "WIDTHxHEIGHT@FROM-TO" (plugged in at frame FROM, pulled out at frame TO).
/// </summary>
public static class ExternalDisplay
{
	static int plugIn = int.MaxValue;
	static int pullOut = int.MaxValue;

	static ExternalDisplay()
	{
		string setting = Environment.GetEnvironmentVariable("EXTERNAL_DISPLAY");
		if (string.IsNullOrEmpty(setting))
			return;
		string[] parts = setting.Split('x', '@', '-');
		width = int.Parse(parts[0]);
		height = int.Parse(parts[1]);
		plugIn = parts.Length > 2 ? int.Parse(parts[2]) : 0;
		pullOut = parts.Length > 3 ? int.Parse(parts[3]) : int.MaxValue;
	}

	public static int width { get; private set; }

	public static int height { get; private set; }

	public static bool connected
	{
		get { return Time.frameCount >= plugIn && Time.frameCount < pullOut; }
	}

	public static void Connect(int width, int height)
	{
		ExternalDisplay.width = width;
		ExternalDisplay.height = height;
		plugIn = Time.frameCount;
		pullOut = int.MaxValue;
	}

	public static void Disconnect()
	{
		plugIn = pullOut = int.MaxValue;
	}
}
