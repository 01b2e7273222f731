using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The second display, on a boot object kept across scenes. Each frame it asks the device whether one is plugged in.
/// Plugged in: the external texture at the display's size, the camera that shows it on the display, the device camera
/// that mirrors it on the device screen; the scene's external cameras render to the texture. Pulled out: all of that
/// goes and the cameras render to the screen again. Each change raises ExternalScreenChanged and DisplaysChanged.
/// </summary>
public class ExternalScreenManager : MonoBehaviour
{
	public static event Action<bool> ExternalScreenChanged;
	public static event Action<bool> DisplaysChanged;

	public static Camera deviceCamera;
	public static Camera externalCamera;
	public static RenderTexture externalTexture;
	public static CameraRenderTexture deviceTextureScript;

	public static bool HasExternalTexture
	{
		get { return externalTexture != null; }
	}

	public static bool HasMultipleDisplays
	{
		get { return HasExternalTexture; }
	}

	/// <summary>
	/// Maps a position on the device screen to the same place on the external texture, through the central crop to the
	/// device's aspect that CameraRenderTexture shows.
	/// </summary>
	public static Vector2 ConvertPosition(Vector2 position)
	{
		if (!HasExternalTexture)
		{
			return position;
		}
		float scale = Mathf.Min((float)externalTexture.width / Screen.width, (float)externalTexture.height / Screen.height);
		return new Vector2(externalTexture.width + (2 * position.x - Screen.width) * scale, externalTexture.height + (2 * position.y - Screen.height) * scale) / 2;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (ExternalDisplay.connected == HasExternalTexture)
			return;
		if (HasExternalTexture)
			Disconnect();
		else
			Connect();
	}

	void Connect()
	{
		externalTexture = new RenderTexture(ExternalDisplay.width, ExternalDisplay.height, 24) { name = "ExternalTexture" };
		externalCamera = NewCamera("ExternalCamera");
		deviceCamera = NewCamera("DeviceCamera");
		deviceTextureScript = deviceCamera.GetComponent<CameraRenderTexture>();
		Route(externalTexture);
		Debug.Log("External display " + externalTexture.width + "x" + externalTexture.height + " connected; on its texture: "
			+ string.Join(", ", FindObjectsOfType(typeof(Camera)).Where(c => ((Camera)c).targetTexture == externalTexture).Select(c => c.name)));
		ExternalScreenChanged.Raise(true);
		DisplaysChanged.Raise(true);
	}

	void Disconnect()
	{
		Debug.Log("External display disconnected");
		Destroy(externalCamera.gameObject);
		Destroy(deviceCamera.gameObject);
		externalCamera = deviceCamera = null;
		deviceTextureScript = null;
		externalTexture = null;
		Route(null);
		ExternalScreenChanged.Raise(false);
		DisplaysChanged.Raise(false);
	}

	/// <summary>
	/// The scene's camera manager points its external cameras at the texture, or back at the screen for null. A camera
	/// manager created later does this itself in Awake.
	/// </summary>
	static void Route(RenderTexture texture)
	{
		BaseCameraManager cameras = (BaseCameraManager)FindObjectOfType(typeof(BaseCameraManager));
		if (cameras)
			cameras.UpdateExternalCameras(texture);
	}

	Camera NewCamera(string name)
	{
		GameObject camera = new GameObject(name, typeof(Camera), typeof(CameraRenderTexture));
		camera.transform.parent = transform;
		camera.GetComponent<CameraRenderTexture>().activeTexture = externalTexture;
		return camera.GetComponent<Camera>();
	}
}
