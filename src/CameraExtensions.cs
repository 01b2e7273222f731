using UnityEngine;

public static class CameraExtensions
{
	/// A screen point measured from the centre of the camera's pixel rect, as the HUD places its objects.
	public static Vector2 ScreenToScreenCenteredPoint(this Camera camera, Vector2 screenPoint)
	{
		Rect rect = camera.pixelRect;
		return new Vector2(screenPoint.x - rect.x - rect.width / 2, screenPoint.y - rect.y - rect.height / 2);
	}

	public static Vector2 WorldToScreenCenteredPoint(this Camera camera, Vector3 position)
	{
		return camera.ScreenToScreenCenteredPoint(camera.WorldToScreenPoint(position));
	}

	public static TValue GetOrElse<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> dictionary, TKey key)
	{
		TValue value;
		dictionary.TryGetValue(key, out value);
		return value;
	}
}
