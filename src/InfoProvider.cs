using System.Collections.Generic;
using Evrerel;
using Evrerel.MathLib;
using Evrerel.SolarWalk;
using UnityEngine;

/// <summary>
/// Holds the object whose information the info screen shows, and the pictures of its gallery.
/// </summary>
public class InfoProvider : PictureProvider
{
	static InfoProvider _instance;

	IInfoObject infoObject;

	InfoProvider() : base(Evrerel.GalleryProvider.Instance)
	{
	}

	public static InfoProvider Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new InfoProvider();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Square, 119 on tablets and 98 otherwise.
	/// </summary>
	public static Vector2 ThumbSize
	{
		get
		{
			float size = Device.IsTablet ? 119 : 98;
			return new Vector2(size, size);
		}
	}

	/// <summary>
	/// The picture ids of InfoObject's gallery; empty until its listing is downloaded.
	/// </summary>
	public List<string> galleryDescription { get; private set; } = new List<string>();

	/// <summary>
	/// Setting an object starts the download of its gallery listing: the tags, then the folder of its tag.
	/// </summary>
	public IInfoObject InfoObject
	{
		get { return infoObject; }
		set
		{
			infoObject = value;
			galleryDescription = new List<string>();
			if (value == null)
				return;
			galleryProvider.RequestGalleryTags(tags =>
			{
				string folderId = galleryProvider.getFolderId(value.GalleryTag);
				if (folderId != null && infoObject == value)
					galleryProvider.RequestGalleryFolderMedia(folderId, pictures =>
					{
						if (infoObject == value)
							galleryDescription = pictures;
					});
			});
		}
	}

	/// <summary>
	/// Downloads the picture's data and then its image into the cache, unless they are there already.
	/// </summary>
	public void DownloadIfRequired(string imageId, bool isThumb)
	{
		galleryProvider.RequestMediaData(imageId, picData =>
		{
			if (picData != null)
				galleryProvider.RequestMediaAttachment(imageId, imageAttachment(picData, isThumb), path => { GalleryVList list = (GalleryVList)Object.FindObjectOfType(typeof(GalleryVList)); if (isThumb && list) list.ThumbUpdate(imageId); });
		});
	}

	/// <summary>
	/// The "WxH" attachment to show: for a thumbnail the one whose shorter side is nearest the
	/// thumbnail's pixels, else the largest that fits the screen (the smallest if none does).
	/// </summary>
	protected override string imageAttachment(GalleryPictureData picData, bool isThumb)
	{
		if (picData == null || picData.sizes.Length == 0)
			return null;
		Vector2I best = picData.sizes[0];
		foreach (Vector2I size in picData.sizes)
			if (Better(size, best, isThumb))
				best = size;
		return best.x + "x" + best.y;
	}

	static bool Better(Vector2I a, Vector2I b, bool isThumb)
	{
		if (isThumb)
		{
			float thumb = ThumbSize.x * Utils.PixelScale(1);
			return Mathf.Abs(Mathf.Min(a.x, a.y) - thumb) < Mathf.Abs(Mathf.Min(b.x, b.y) - thumb);
		}
		if (Fits(a) != Fits(b))
			return Fits(a);
		return Fits(a) ? a.x * a.y > b.x * b.y : a.x * a.y < b.x * b.y;
	}

	static bool Fits(Vector2I size)
	{
		return Mathf.Max(size.x, size.y) <= Mathf.Max(Screen.width, Screen.height) && Mathf.Min(size.x, size.y) <= Mathf.Min(Screen.width, Screen.height);
	}
}
