using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Evrerel.SolarWalk;

/// <summary>
/// The start: builds the boot scene, registers the main scene and the views, and runs the player loop.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Boot();
		return Player.Run(args);
	}

	public static void Boot()
	{
		Player.Reset();
		Player.RegisterScene("Solar Walk", BuildMainScene);
		Views.Register();
		PanelViews.Register();
		MenuViews.Register();
		MovieViews.Register();
		TouchViews.Register();
		SceneViews.Register();
		GalleryViews.Register();
		new GameObject("ExternalScreenManager", typeof(ExternalScreenManager));
		new GameObject("RunApplication").AddComponent<RunApplication>();
	}

	/// <summary>
	/// The main scene: what the code finds by name, path or type, with the components it takes from them. The
	/// cameras draw sky, stars, star labels, bodies, HUD and interface in that order; HUD and interface are
	/// orthographic in pixels. The main camera starts outside the solar system: the first selection flies from there.
	/// Awake runs in the order of creation, so SolarSystem comes last; its object goes before SolarWalkUI's, since a
	/// scene change destroys them in that order and the state SolarSystem saves then reads the live time controls.
	/// </summary>
	static void BuildMainScene()
	{
		new GameObject("Orientation", typeof(Orientation));
		GameObject solarAnimator = new GameObject("SolarAnimator", typeof(Animation), typeof(SolarAnimator));
		Views.Child(solarAnimator, "planets");
		Camera mainCamera = Depth(Views.Child(solarAnimator, "MainCamera", typeof(Camera), typeof(GLLineRenderer), typeof(SunSurfaceEffect)), 10);
		mainCamera.transform.position = new Vector3(0, 0, -SolarSystem.SOLAR_SYSTEM_SIZE);
		Depth(new GameObject("SkyCamera", typeof(Camera)), 0);
		Depth(new GameObject("StarCamera", typeof(Camera)), 1);
		Depth(new GameObject("StarLabelCamera", typeof(Camera)), 2);
		Depth(new GameObject("HudCamera", typeof(Camera), typeof(CameraSizeChanged)), 20).orthographic = true;
		Depth(new GameObject("InterfaceCamera", typeof(Camera), typeof(CameraSizeChanged), typeof(BlurOptimized), typeof(CamerasEffectsManager)), 30).orthographic = true;
		new GameObject("CameraManager", typeof(CameraManager));
		new GameObject("SunLight");
		GameObject panels = new GameObject("PanelManager", typeof(Evrerel.Interface.Control));
		panels.GetComponent<Evrerel.Interface.Control>().mouseControl = false;
		Views.Child(panels, "BlurManager", typeof(BlurManager));
		GameObject solarSystem = new GameObject("SolarSystem", typeof(SunGlowFake));
		GameObject ui = new GameObject("SolarWalkUI");
		TimeManager timeManager = TimeViews.BuildTimeControls(ui.transform);
		SolarWalkUI solarWalkUI = ui.AddComponent<SolarWalkUI>();
		solarWalkUI.timeManager = timeManager;
		solarWalkUI.panelManager = panels.AddComponent<Evrerel.SolarWalk.PanelManager>();
		solarWalkUI.panelManager.parentObject = panels;
		solarSystem.AddComponent<SolarSystem>().sunGlowFake = solarSystem.GetComponent<SunGlowFake>();
	}

	static Camera Depth(GameObject cameraObject, float depth)
	{
		Camera camera = cameraObject.GetComponent<Camera>();
		camera.depth = depth;
		return camera;
	}
}
