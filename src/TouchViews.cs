using UnityEngine;

/// <summary>
/// The views of the touch and info-screen parts: a surface label of the planet atlas.
/// </summary>
public static class TouchViews
{
	public static void Register()
	{
		Player.RegisterView("POIItem", POIItemView);
	}

	/// A named place: its text as a mesh, which POIItem bends onto the body's surface.
	static GameObject POIItemView()
	{
		GameObject view = new GameObject("POIItem");
		POIItem item = view.AddComponent<POIItem>();
		item.spriteText = view.AddComponent<SolarWalkText.SpriteText>();
		return view;
	}
}
