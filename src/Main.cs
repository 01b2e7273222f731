using UnityEngine;
using Evrerel.Interface;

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
		Player.RegisterView("LoadingScreen/LoadingCamera", LoadingCameraView);
		new GameObject("RunApplication").AddComponent<RunApplication>();
	}

	static void BuildMainScene()
	{
		new GameObject("SunLight");
		new GameObject("planets").transform.parent = new GameObject("SolarAnimator").transform;
	}

	static GameObject LoadingCameraView()
	{
		GameObject view = new GameObject("LoadingCamera", typeof(Camera));
		LoadingCamera loading = view.AddComponent<LoadingCamera>();
		loading.logo = Child(view, "logo").AddComponent<Control>();
		loading.background = Child(view, "background").AddComponent<Control>();
		return view;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
