using Evrerel.Interface;
using Evrerel.SolarWalk;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The 3D scenes: "SceneBlank", which opens the scene named by SolarSystem.currentSceneName, and each scene's
/// objects that the code finds, with the views they load. Scene art is not here.
/// </summary>
public static class SceneViews
{
	public static void Register()
	{
		Player.RegisterScene("SceneBlank", () => SceneManager.LoadScene(SolarSystem.currentSceneName));
		Player.RegisterScene("Scene4", () => BuildScene("LunarRover"));
		Player.RegisterView("Prefabs/Interface/DynamicLabel", DynamicLabelView);
		Player.RegisterView("Prefabs/Interface/Info/InfoView", InfoViewView);
	}

	/// The cameras, the overlay with its close button and panel manager, and the scene's controller with the info
	/// object named infoName (its title and info are Localization's). Awake runs in this order.
	static void BuildScene(string infoName)
	{
		SceneCameraManager cameras = new GameObject("CameraManager").AddComponent<SceneCameraManager>();
		cameras.MainCamera = new GameObject("MainCamera", typeof(Camera)).GetComponent<Camera>();
		cameras.HudCamera = new GameObject("HudCamera", typeof(Camera)).GetComponent<Camera>();
		cameras.HudCamera.orthographic = true;
		cameras.HudCamera.depth = 10;
		GameObject overlay = new GameObject("SceneInterface");
		Place<Button>(overlay, "CloseButton", Control.anchor.MIN_SIDE, Control.anchor.MAX_SIDE, 44, 44).BorderMax = new Vector2(0, 10);
		overlay.AddComponent<SceneInterface>().panelManager = overlay.AddComponent<Evrerel.Interface.PanelManager>();
		SLW_SceneMain main = new GameObject(infoName).AddComponent<SLW_SceneMain>();
		main.infoObject = main.gameObject.AddComponent<SceneInfoObject>();
		main.infoObject.sceneName = main.infoObject.objectName = infoName;
	}

	/// The caption between the target (left) and info (right) buttons, at the bottom centre.
	static GameObject DynamicLabelView()
	{
		GameObject view = new GameObject("DynamicLabel");
		DynamicLabel label = view.AddComponent<DynamicLabel>();
		label.Anchor = new[] { Control.anchor.CENTER, Control.anchor.MIN_SIDE };
		label.DesignSize = new Vector2(320, 44);
		label.BorderMin = new Vector2(0, 10);
		Place<Button>(view, "LeftButton", Control.anchor.MIN_SIDE, Control.anchor.BOTH_SIDE, 44, 44);
		Place<SpriteText>(view, "Caption", Control.anchor.CENTER, Control.anchor.BOTH_SIDE, 232, 44).colorTag = "navigationTextColor";
		Place<Button>(view, "RightButton", Control.anchor.MAX_SIDE, Control.anchor.BOTH_SIDE, 44, 44);
		return view;
	}

	/// The title along the top, the Interior and Atlas switches under it, the text below them (or the atlas's places
	/// under the back to its categories) and the gallery along the bottom.
	static GameObject InfoViewView()
	{
		GameObject view = new GameObject("InfoView", typeof(InfoView));
		Place<SpriteText>(view, "Title", Control.anchor.BOTH_SIDE, Control.anchor.MAX_SIDE, 0, 44).colorTag = "navigationTextColor";
		Place<Switcher>(view, "Interior", Control.anchor.MIN_SIDE, Control.anchor.MAX_SIDE, 160, 44).BorderMax = new Vector2(0, 44);
		Place<Switcher>(view, "Atlas", Control.anchor.MAX_SIDE, Control.anchor.MAX_SIDE, 160, 44).BorderMax = new Vector2(0, 44);
		SpriteText text = Place<SpriteText>(view, "Text", Control.anchor.BOTH_SIDE, Control.anchor.BOTH_SIDE, 0, 0);
		text.BorderMax = new Vector2(0, 88);
		text.BorderMin = new Vector2(0, 250);
		text.colorTag = "PanelContentInterface";
		Button back = Place<Button>(view, "AtlasBack", Control.anchor.BOTH_SIDE, Control.anchor.MAX_SIDE, 0, 44);
		back.BorderMax = new Vector2(0, 88);
		Place<SpriteText>(back.gameObject, "title", Control.anchor.BOTH_SIDE, Control.anchor.BOTH_SIDE, 0, 0).colorTag = "navigationTextColor";
		AtlasList list = Place<AtlasList>(view, "AtlasList", Control.anchor.BOTH_SIDE, Control.anchor.BOTH_SIDE, 0, 0);
		list.BorderMax = new Vector2(0, 132);
		list.BorderMin = new Vector2(0, 250);
		Place<GalleryVList>(view, "Gallery", Control.anchor.BOTH_SIDE, Control.anchor.MIN_SIDE, 0, 250);
		return view;
	}

	static T Place<T>(GameObject parent, string name, Control.anchor x, Control.anchor y, float width, float height) where T : Control
	{
		T control = Views.Child(parent, name, typeof(T)).GetComponent<T>();
		control.Anchor = new[] { x, y };
		control.DesignSize = new Vector2(width, height);
		return control;
	}
}
