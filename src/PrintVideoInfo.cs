/*
 * Gathers hardware and operating-system facts from SystemInfo in Start, joining them into one
 * newline-separated string. It logs that string once and then draws it as a label on every GUI
 * pass.
 */
using UnityEngine;

public class PrintVideoInfo : MonoBehaviour
{
	/// <summary>
	/// Starts empty, so any OnGUI pass before Start draws a blank label.
	/// </summary>
	string res = string.Empty;
	
	void Start()
	{
		res += "deviceModel = " + SystemInfo.deviceModel + "\n";
		res += "deviceName = " + SystemInfo.deviceName + "\n";
		// This identifying value goes into the log and the on-screen text along with the rest.
		res += "deviceUniqueIdentifier = " + SystemInfo.deviceUniqueIdentifier + "\n";
		res += "graphicsDeviceID = " + SystemInfo.graphicsDeviceID + "\n";
		res += "graphicsDeviceName = " + SystemInfo.graphicsDeviceName + "\n";
		res += "graphicsDeviceVendor = " + SystemInfo.graphicsDeviceVendor + "\n";
		res += "graphicsDeviceVendorID = " + SystemInfo.graphicsDeviceVendorID + "\n";
		res += "graphicsDeviceVersion = " + SystemInfo.graphicsDeviceVersion + "\n";
		res += "graphicsMemorySize = " + SystemInfo.graphicsMemorySize + "\n";
		res += "graphicsPixelFillrate = " + SystemInfo.graphicsPixelFillrate + "\n";
		res += "graphicsShaderLevel = " + SystemInfo.graphicsShaderLevel + "\n";
		res += "operatingSystem = " + SystemInfo.operatingSystem + "\n";
		res += "processorCount = " + SystemInfo.processorCount + "\n";
		res += "processorType = " + SystemInfo.processorType + "\n";
		res += "supportsImageEffects = " + SystemInfo.supportsImageEffects + "\n";
		res += "supportsRenderTextures = " + SystemInfo.supportsRenderTextures + "\n";
		res += "supportsShadows = " + SystemInfo.supportsShadows + "\n";
		res += "supportsVertexPrograms = " + SystemInfo.supportsVertexPrograms + "\n";
		res += "systemMemorySize = " + SystemInfo.systemMemorySize + "\n";
		
		// Writes the whole block as a single log entry rather than one entry per line.
		Debug.Log(res);
	}
	
	void OnGUI()
	{
		// Draws at x=100, y=0 in a 600×600 pixel box, so text past that area is clipped.
		GUI.Label(new Rect(100,0,600,600), res);
	}
}
