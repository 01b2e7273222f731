using System;
using System.IO;
using UnityEngine;

public static class Utils
{
	public static bool autorotateActive = true;

	public static string persistentDataPath
	{
		get { return Application.persistentDataPath; }
	}

	/// Screen pixels per point (1 at 160 dpi), never below minimum.
	public static float PixelScale(int minimum)
	{
		float scale = Screen.dpi > 0 ? Screen.dpi / 160f : 1f;
		return Mathf.Max(minimum, scale);
	}

	public static void PrintPixelScale()
	{
		Debug.Log("Screen " + Screen.width + "x" + Screen.height + " at " + Screen.dpi + " dpi, pixel scale " + PixelScale(0));
	}

	public static byte[] LoadBinaryFromStreamingAssets(string path)
	{
		return File.ReadAllBytes(path);
	}

	public static string LoadTextFromStreamingAssets(string path)
	{
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	public static string ReadAllText(string path)
	{
		return File.ReadAllText(path);
	}

	/// A perspective projection for a near plane of the given width and height, with the far plane at infinity.
	public static Matrix4x4 GetInfiniteMatrix(float width, float height, float zNear)
	{
		return new Matrix4x4
		{
			m00 = 2f * zNear / width,
			m11 = 2f * zNear / height,
			m22 = -1f,
			m23 = -2f * zNear,
			m32 = -1f
		};
	}

	public static void ColorizeRecursively(Transform root, Func<string, Color> colorByKey)
	{
		Evrerel.Interface.UIUtils.ColorizeRecursively(root, colorByKey);
	}

	public static void ChangeStyleRecursively(Transform root, Func<string, Color> colorByKey, Func<string, int> fontSizeByKey)
	{
		Evrerel.Interface.UIUtils.ChangeStyleRecursively(root, colorByKey, fontSizeByKey);
	}

	public static void SetLayerRecursively(GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform)
			SetLayerRecursively(child.gameObject, layer);
	}

	/// The path of the object below its root, as an animation on the root names its curves' targets.
	public static string GetGameObjectPath(GameObject gameObject)
	{
		string path = gameObject.name;
		for (Transform t = gameObject.transform.parent; t != null && t.parent != null; t = t.parent)
			path = t.name + "/" + path;
		return path;
	}
}
