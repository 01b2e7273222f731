using System.Linq;
using Evrerel.Interface;
using UnityEngine;

namespace Evrerel.SolarWalk
{
	/// <summary>
	/// The info screen (children "Title", "Text" and "Gallery"): the title of InfoProvider's object, the texts that the
	/// "info" table holds for its facts identifiers, and its gallery.
	/// </summary>
	public class InfoView : Panel
	{
		PictureItem bigPicture;

		public override void WillOpen()
		{
			IInfoObject info = InfoProvider.Instance.InfoObject;
			GetChild<SpriteText>("Title").Text = info.Title;
			string[] ids = info.GetFactsIdentifiers();
			GetChild<SpriteText>("Text").Text = string.Join("\n", ids.Select(id => Localization.Localize(id, "info")).Except(ids));
			GalleryVList gallery = GetChild<GalleryVList>("Gallery");
			gallery.infoProvider = InfoProvider.Instance;
			gallery.ResetContent();
			if (bigPicture != null)
				bigPicture.Deactivate();
			bigPicture = null;
			base.WillOpen();
		}

		/// <summary>
		/// Shows the gallery's picture at that index in front of the text: the placeholder until the picture is
		/// downloaded into the cache and loaded.
		/// </summary>
		public void ShowBigGallery(int index)
		{
			if (bigPicture != null)
				bigPicture.Deactivate();
			PictureItem picture = bigPicture = PictureItemStorage.ActivateItem(transform, index);
			SpriteText text = GetChild<SpriteText>("Text");
			picture.GetItemPosition = id => text.transform.position - transform.position + new Vector3(0, 0, -10);
			picture.GetItemSize = id => text.size * PixelScale;
			InfoProvider.Instance.GetTextureByMediaId(InfoProvider.Instance.galleryDescription[index], false, (id, texture) =>
			{
				if (picture == bigPicture)
					picture.main.material.mainTexture = texture;
			});
		}
	}
}
