using System.Linq;
using Evrerel.Interface;
using UnityEngine;

namespace Evrerel.SolarWalk
{
	/// <summary>
	/// The info screen (children "Title", "Text" and "Gallery"): the title of InfoProvider's object, the texts that the
	/// "info" table holds for its facts identifiers, and its gallery. The switches "Interior" and "Atlas" show where the
	/// body has a cut-away or an atlas; with the atlas on, "AtlasList" lists its places in place of the text.
	/// </summary>
	public class InfoView : Panel
	{
		PictureItem bigPicture;

		public override void Awake()
		{
			base.Awake();
			GetChild<Switcher>("Interior").OnSwitcherClick = (who, on) => SolarSystem.Instance.ShowInterior(on);
			GetChild<Switcher>("Atlas").OnSwitcherClick = (who, on) =>
			{
				SolarSystem.Instance.ShowAtlas(on);
				ShowPlaces(on);
			};
			GetChild<Button>("AtlasBack").OnButtonClick = who => OpenGroup(-1);
		}

		public override void WillOpen()
		{
			IInfoObject info = InfoProvider.Instance.InfoObject;
			GetChild<SpriteText>("Title").Text = info.Title;
			Planet planet = info as Planet;
			Switcher interior = GetChild<Switcher>("Interior");
			interior.SetActive(planet != null && Resources.Load("PlanetSection/" + planet.name + "/dissection") != null);
			interior.SetOn(false, false);
			Switcher atlas = GetChild<Switcher>("Atlas");
			atlas.SetActive(info.AtlasAvailability);
			atlas.SetOn(false, false);
			ShowPlaces(false);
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

		void ShowPlaces(bool on)
		{
			GetChild<SpriteText>("Text").SetActive(!on);
			GetChild<AtlasList>("AtlasList").SetActive(on);
			OpenGroup(-1);
		}

		/// <summary>
		/// The places of the atlas's category at that index, under the back to the categories and the category's
		/// title; -1 is the categories.
		/// </summary>
		public void OpenGroup(int group)
		{
			AtlasList list = GetChild<AtlasList>("AtlasList");
			list.atlasProvider.CurrentGroup = group;
			list.ResetContent();
			list.ScrollToItem(0, 0, false);
			Button back = GetChild<Button>("AtlasBack");
			back.SetActive(group != -1);
			if (group != -1)
				back.GetChild<SpriteText>("title").Text = list.atlasProvider.GroupTitle;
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
