using UnityEngine;

/// <summary>
/// The gallery's views: the big picture's pooled item with its picture and background sprites, the placeholder
/// textures and the materials that thumbnails are shown with. Art is blank.
/// </summary>
public static class GalleryViews
{
	public static void Register()
	{
		Player.RegisterView("PictureItem", PictureItemView);
		Player.RegisterView("InterfaceTextures/dummy_210", () => new Texture2D(210, 210) { name = "dummy_210" });
		Player.RegisterView("Textures/Gallery/dummy_" + InfoProvider.ThumbSize.x, () => new Texture2D((int)InfoProvider.ThumbSize.x, (int)InfoProvider.ThumbSize.y) { name = "dummy_" + InfoProvider.ThumbSize.x });
		Player.RegisterView("Materials/SimpleColoredAlpha", () => new Material(Shader.Find("Unlit/Transparent")) { name = "SimpleColoredAlpha" });
		Player.RegisterView("Materials/SimpleColored", () => new Material(Shader.Find("Unlit/Texture")) { name = "SimpleColored" });
	}

	/// The picture in front of its background.
	static GameObject PictureItemView()
	{
		GameObject view = new GameObject("PictureItem");
		PictureItem item = view.AddComponent<PictureItem>();
		item.back = Views.Child(view, "back", typeof(ConstSprite)).GetComponent<ConstSprite>();
		item.back.transform.localPosition = new Vector3(0, 0, 1);
		item.main = Views.Child(view, "main", typeof(ConstSprite)).GetComponent<ConstSprite>();
		return view;
	}
}
