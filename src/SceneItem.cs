using UnityEngine;

/// <summary>
/// A 3D scene as search lists it: its title, the name of the scene it opens, and its icon.
/// </summary>
public class SceneItem
{
	public string sceneTitle;
	public string sceneStringID;
	public Texture sceneIcon;

	public SceneItem(string title, string stringID, Texture icon)
	{
		sceneTitle = title;
		sceneStringID = stringID;
		sceneIcon = icon;
	}
}
