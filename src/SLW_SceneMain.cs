/*
 * Drives a standalone scene. Awake registers the static Instance, turns on auto-rotation, finds
 * the CameraManager object and can add a star point renderer to the star camera. Start applies the
 * scene's lightmaps and puts its own fog, ambient, halo, flare and skybox values into
 * RenderSettings after saving the old ones, and OnDisable restores them. While the component is
 * enabled, ExternalScreenManager events send the main and star cameras to the external texture and
 * back. CloseForm fades the screen and then loads "Solar Walk", and SceneInterface calls in here
 * for its target, info and close actions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Evrerel;
using Evrerel.Interface;
using Evrerel.SolarWalk;

public class SLW_SceneMain : MonoBehaviour
{
	public bool fog;
	public FogMode fogMode;
	public Color fogColor;
	public float fogDensity;
	public float fogStartDistance;
	public float fogEndDistance;
	
	public Color ambientLight;
	public float haloStrength;
	public float flareStrength;
	public Material skybox;

	/// <summary>
	/// These hold the RenderSettings values from before Start replaced them, and OnDisable writes
	/// them back.
	/// </summary>
	private bool prev_fog;
	private FogMode prev_fogMode;
	private Color prev_fogColor;
	private float prev_fogDensity;
	private float prev_fogStartDistance;
	private float prev_fogEndDistance;
	private Color prev_ambientLight;
	private float prev_haloStrength;
	private float prev_flareStrength;
	private Material prev_skybox;

	/// <summary>
	/// When this is set, Awake builds a star point renderer on the star camera.
	/// </summary>
	public bool DrawStars;

	public SceneInfoObject infoObject;
	public Texture2D[] lightmaps;
	
	private SceneCameraManager _sceneCameraManager;
	
	private GameObject goUI;
	private Button closeButton;
	private PointsManager pointsManager;
	
	public static SLW_SceneMain Instance;

	/// <summary>
	/// Cameras that are redirected to the external texture. Awake adds the main camera and the star
	/// camera if there is one.
	/// </summary>
	public List<Camera> camerasForExternalScreen = new List<Camera>();

	void Awake()
	{
		Instance = this;

		Screen.autorotateToPortrait = Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeLeft = Screen.autorotateToLandscapeRight = true;
		Screen.orientation = ScreenOrientation.AutoRotation;
		
		_sceneCameraManager = GameObject.Find("CameraManager").GetComponent<SceneCameraManager>();
		
		if(DrawStars)
		{
			if(!_sceneCameraManager.StarCamera)
			{
				Debug.LogError("Draw stars with no star camera");
			}
			
			// The renderer gets AllPoints1 only after LoadStars and ApplyTextures have run on the
			// manager.
			pointsManager = new PointsManager();
			pointsManager.LoadStars();
			pointsManager.ApplyTextures(false);
			var renderer = _sceneCameraManager.StarCamera.gameObject.AddComponent<GLPointRenderer>();
			renderer.ListPointsData.AddRange(pointsManager.AllPoints1);
		}
		
		camerasForExternalScreen.Add(_sceneCameraManager.MainCamera);

		if (_sceneCameraManager.StarCamera != null)
			camerasForExternalScreen.Add(_sceneCameraManager.StarCamera);
	}

	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = 60;
		// In Unity every Awake in the scene runs before any Start, so SceneInterface.Instance is
		// already set here.
		InfoProvider.Instance.InfoObject = infoObject;
		SceneInterface.Instance.UpdateDynamicLabel(infoObject.Title);

		// Each texture becomes the far map of one LightmapData in order, e.g. three textures fill
		// entries 0 to 2. With no textures, the current lightmap settings stay as they are.
		if (lightmaps != null && lightmaps.Length > 0)
		{
			LightmapData[] lightmap = new LightmapData[lightmaps.Length];
			LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
			int index = 0;
			foreach(Texture2D texture in lightmaps)
			{
				lightmap[index] = new LightmapData();
				lightmap[index].lightmapFar = texture;
				index++;
			}	
			LightmapSettings.lightmaps = lightmap;
		}

		// These values are saved before they are overwritten so that OnDisable can return the
		// lighting to its earlier state.
		prev_fog = RenderSettings.fog;
		prev_fogMode = RenderSettings.fogMode;
		prev_fogColor = RenderSettings.fogColor;
		prev_fogDensity = RenderSettings.fogDensity;
		prev_fogStartDistance = RenderSettings.fogStartDistance;
		prev_fogEndDistance = RenderSettings.fogEndDistance;
		prev_ambientLight = RenderSettings.ambientLight;
		prev_haloStrength = RenderSettings.haloStrength;
		prev_flareStrength = RenderSettings.flareStrength;
		prev_skybox = RenderSettings.skybox;
		
		RenderSettings.fog = fog;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;
		RenderSettings.ambientLight = ambientLight;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;
		RenderSettings.skybox = skybox;
	}

	void OnScreenChanged(bool hasExternaScreen)
	{
		if (hasExternaScreen)
			OnScreenConnected();
		else
			OnScreenDisconnected();
	}

	void OnScreenConnected()
	{
		// The effects output and every listed camera point at the same texture, and the resets
		// make aspect and matrices follow the new target.
		CamerasEffectsManager.Instance.ContentOutputRenderTexture = ExternalScreenManager.externalTexture;

		foreach (var camera in camerasForExternalScreen)
		{
			camera.targetTexture = ExternalScreenManager.externalTexture;
			camera.ResetAspect();
			camera.ResetProjectionMatrix();
			camera.ResetWorldToCameraMatrix();
		}
	}

	void OnScreenDisconnected()
	{
		// Mirrors OnScreenConnected: the cameras go back to the screen first, then the effects
		// output is cleared.
		foreach (var camera in camerasForExternalScreen)
		{
			camera.targetTexture = null;
			camera.ResetAspect();
			camera.ResetProjectionMatrix();
			camera.ResetWorldToCameraMatrix();
		}

		CamerasEffectsManager.Instance.ContentOutputRenderTexture = null;
	}
	
	void OnDisable()
	{
		// This pairs with the subscription in OnEnable, so a disabled scene stops getting screen
		// changes.
		ExternalScreenManager.ExternalScreenChanged -= OnScreenChanged;

		if (ExternalScreenManager.deviceCamera != null)
			ExternalScreenManager.deviceCamera.targetTexture = null;

		// Lightmaps are cleared here, not restored; only the RenderSettings values are put back.
		LightmapSettings.lightmaps = null;

		RenderSettings.fog = prev_fog;
		RenderSettings.fogMode = prev_fogMode;
		RenderSettings.fogColor = prev_fogColor;
		RenderSettings.fogDensity = prev_fogDensity;
		RenderSettings.fogStartDistance = prev_fogStartDistance;
		RenderSettings.fogEndDistance = prev_fogEndDistance;
		RenderSettings.ambientLight = prev_ambientLight;
		RenderSettings.haloStrength = prev_haloStrength;
		RenderSettings.flareStrength = prev_flareStrength;
		RenderSettings.skybox = prev_skybox;

		if (ExternalScreenManager.deviceCamera != null)
			ExternalScreenManager.deviceCamera.targetTexture = null;
	}

	void OnEnable()
	{
		// No change event arrives for a screen that is already attached, so an existing texture
		// triggers the connect path at once.
		ExternalScreenManager.ExternalScreenChanged += OnScreenChanged;
		if (ExternalScreenManager.HasExternalTexture)
		{
			OnScreenConnected();
		}
	}
	
	void OnDestroy()
	{
		Instance = null;
	}

	void LateUpdate()
	{
		// Both input managers are polled here once per frame, after every Update.
		MouseManager.Update();
		HardwareInputManager.Update();

		if (_sceneCameraManager.StarCamera != null)
		{
			// The star camera takes the main camera's rotation but a position scaled by 1e-10, so
			// moving through the scene hardly moves the stars, e.g. (1000,0,0) becomes (1e-7,0,0).
			_sceneCameraManager.StarCamera.transform.position = _sceneCameraManager.MainCamera.transform.position * 0.0000000001f;
			_sceneCameraManager.StarCamera.transform.rotation = _sceneCameraManager.MainCamera.transform.rotation;
		}

	}
	
	public void InfoAppear(bool appear)
	{
		// Only true has an effect; CloseInfoPanel passes false, which does nothing.
		if (appear)
		{
			InfoProvider.Instance.InfoObject = infoObject;
			SceneInterface.Instance.ShowInfoPanel();
		}
	}

	void ShowInfo()
	{
	}
	
	public void OnTarget()
	{
		// Returns quietly when the scene has no ControlCamera.
		var cc = FindObjectOfType(typeof(ControlCamera)) as ControlCamera;
		if (cc == null)
			return;

		cc.MoveToStartPosition();
	}

	public float baseDistance = 50f;
	public Vector3 baseDirection = Vector3.zero;

	public void CloseForm()
	{
		// The fade texture name depends on lib.Utils.ScreenProportionsAndOrientation. The fade
		// object goes on layer 9, or an error is logged if none was made.
		var fade = iTween.CameraFadeAdd(Resources.Load("InterfaceTextures/solarwalk" + lib.Utils.ScreenProportionsAndOrientation) as Texture2D);
		if (fade)
			fade.layer = 9;
		else
			Debug.LogError("CameraFade is null");
		
		// After a one-second fade to full, iTween calls CloseFormComplete on this gameObject by
		// name, so renaming that method stops the scene from closing.
		iTween.CameraFadeTo(iTween.Hash(
			"name", "FadeScreen",
			"amount", 1.0f,
			"time", 1.0f,
			"easetype", "easeInOutCubic",
			"oncomplete", "CloseFormComplete",
			"oncompletetarget", gameObject));
	}
	
	void CloseFormComplete()
	{
		SceneManager.LoadScene("Solar Walk");
	}

	void Update()
	{
		// Integer division sets the HUD orthographic size to half the screen height, e.g. 1080 or
		// 1081 rows both give 540.
		_sceneCameraManager.HudCamera.orthographicSize = Screen.height / 2;
		_sceneCameraManager.HudCamera.transform.position = new Vector3(0, 0, 0);

		FullScreen.CheckFullScreen();
	}

	public void OnApplicationPause(bool pause)
	{
		// When the app resumes after being launched by URL with a planet name, the scene closes
		// back to "Solar Walk".
		if (!pause)
		{
			string planetName = LaunchByURL.LaunchURLplanetName();
			if (!string.IsNullOrEmpty(planetName))
				CloseForm();
		}
	}
}
