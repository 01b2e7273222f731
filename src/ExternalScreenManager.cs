using System;
using UnityEngine;

/// <summary>
/// The second display. None is connected here: there is no external camera or texture, the event
/// never fires, and the device screen shows the content itself.
/// </summary>
public static class ExternalScreenManager
{
	public static event Action<bool> ExternalScreenChanged;

	public static Camera deviceCamera;
	public static Camera externalCamera;
	public static RenderTexture externalTexture;
	public static CameraRenderTexture deviceTextureScript;

	public static bool HasExternalTexture
	{
		get { return externalTexture != null; }
	}

	/// <summary>
	/// Maps a position on the device screen to the same place on the external texture.
	/// </summary>
	public static Vector2 ConvertPosition(Vector2 position)
	{
		if (!HasExternalTexture)
		{
			return position;
		}
		return new Vector2(position.x * externalTexture.width / Screen.width, position.y * externalTexture.height / Screen.height);
	}
}
