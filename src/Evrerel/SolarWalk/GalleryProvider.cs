/*
 * Loads picture galleries from a remote server and caches their files in a "Gallery" folder under
 * the app's temporary cache path. UpdateGalleryTags fills galleryTags, a map from tag name to id.
 * UpdateGallery uses that map to fetch one gallery's JSON, which ParseJSONGallery turns into
 * galleryDescription, a list of pictures with their available pixel sizes. DownloadIfRequired then
 * fetches single images into a temporary file and moves it to its final name when the download
 * succeeds. imageUrl looks the image id up in galleryDescription, so a gallery must be loaded
 * before its images are requested. Callers waiting on the same temporary path share one download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Evrerel.Network;
using MiniJSON;

namespace Evrerel.SolarWalk {
	public class GalleryProvider
	{
		/// <summary>
		/// Raised after the tags are parsed; UpdateGallery also uses it as a one-shot continuation
		/// while the tags are still missing.
		/// </summary>
		public Action galleryTagsUpdated;
		/// <summary>
		/// Raised with the gallery name once ParseJSONGallery has filled galleryDescription.
		/// </summary>
		public Action<string> galleryUpdated;
		private static GalleryProvider instance = null;
	
		/// <summary>
		/// Pictures of the gallery loaded last; UpdateGallery clears it before every load.
		/// </summary>
		public List<GalleryPictureData> galleryDescription = new List<GalleryPictureData>();
		/// <summary>
		/// Tag name to tag id, with the id kept as a decimal string for building the inodes URL.
		/// </summary>
		public Dictionary<string, string> galleryTags = new Dictionary<string, string>();
		
		private string newServerUrl = "http://gallery.example/-/";
		private string cdnUrl = "http://cdn.gallery.example/-/";
		
		/// <summary>
		/// Temporary image paths with a download in flight, so the same file is not queued twice.
		/// </summary>
		public HashSet<string> downloadingItems = new HashSet<string>();

        public static GalleryProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GalleryProvider();
                }
                return instance;
            }
        }

		public GalleryProvider()
		{
		}

		/// <summary>
		/// The tags are cleared at once, so until the download and parse finish, a call to
		/// UpdateGallery takes its deferred path again. On a failed download the handler does
		/// nothing and no event is raised.
		/// </summary>
		public void UpdateGalleryTags() 
		{
			galleryTags.Clear();
			
			string url = newServerUrl + "tags/";
			string tag_path = Path.Combine(GalleryDir(), "tags");
			DownloadFile.EnqueueLoad(new Uri(url), tag_path, 
			    (DownloadFile.DownloadStatus status) => {
					if (status == DownloadFile.DownloadStatus.OK) {
						ParseJSONGalleryTags(tag_path);
					}
				});
		}
		
		/// <summary>
		/// Expects {"rows":[{"key":tag,"value":number}, ...]}; a value of 12 is stored as "12", and
		/// a repeated key keeps its last value. Any exception stops the parse, logs, and skips the
		/// event, while rows read before the failure stay in galleryTags.
		/// </summary>
		private void ParseJSONGalleryTags(string path)
		{
            string data = null;
            try
            {
                data = Utils.ReadAllText(path);
				var dict = Json.Deserialize(data) as Dictionary<string, object>;
				if (dict == null) 
				{
					return;
				}
				
				List<object> rows = dict["rows"] as List<object>;
				if (rows != null)
				{
					foreach (var row in rows)
					{
						Dictionary<string, object> row_dict = row as Dictionary<string, object>;
						string tag = row_dict["key"] as string;
						string tag_id = Convert.ToInt32(row_dict["value"]).ToString();
						
						this.galleryTags[tag] = tag_id;
					}
				}
				
				// Raised even when "rows" is not a list and no tags were added.
				if (this.galleryTagsUpdated != null) this.galleryTagsUpdated();
			}
			catch (Exception)
			{
				Debug.Log("Gallery provider: can't parse tags");
			}
		}

		public void UpdateGallery(string objectGalleryName)
		{
			this.galleryDescription.Clear();
			
			if (this.galleryTags.Count == 0) 
			{
				// Replaces any earlier waiting gallery and removes itself when it runs, so only the
				// latest gallery name loads once the tags arrive.
				this.galleryTagsUpdated = () => { this.galleryTagsUpdated = null; this.UpdateGallery(objectGalleryName); };
				this.UpdateGalleryTags();
				return;
			}
			
			string url;
			
			// An unknown gallery name returns quietly: galleryDescription stays empty and
			// galleryUpdated is not raised.
			if (this.galleryTags.ContainsKey(objectGalleryName))
			{
				url = this.newServerUrl + "inodes/" + this.galleryTags[objectGalleryName];
			}
			else
			{
				return;
			}
			
			// The gallery name becomes part of a file name, so a name such as "../x" that would
			// resolve outside the gallery folder is rejected.
			string json_path = Path.Combine(GalleryDir(), objectGalleryName + ".json");
			if (!IsInGalleryDir(json_path))
			{
				return;
			}
			DownloadFile.EnqueueLoad(new Uri(url), json_path, 
			    (DownloadFile.DownloadStatus status) => {
					if (status == DownloadFile.DownloadStatus.OK) {
						ParseJSONGallery(json_path, objectGalleryName);
					}
				});
		}

		private void ParseJSONGallery(string path, string objectGalleryName)
		{
            string data = null;
            try
            {
                data = Utils.ReadAllText(path);
				var dict = Json.Deserialize(data) as Dictionary<string, object>;
				if (dict == null) 
				{
					return;
				}
				
				List<object> rows = dict["rows"] as List<object>;
				if (rows != null)
				{
					foreach (var row in rows)
					{
						Dictionary<string, object> row_dict = row as Dictionary<string, object>;
						Dictionary<string, object> doc_dict = row_dict["doc"] as Dictionary<string, object>;
						Dictionary<string, object> attachments_dict = doc_dict["_attachments"] as Dictionary<string, object>;
						if (attachments_dict.ContainsKey("video")) continue;
						
						string id = row_dict["id"] as string;
						// A null id skips this check, and the picture is still added.
						if (id != null && !IsInGalleryDir(Path.Combine(GalleryDir(), id + ".jpg"))) continue;
						
						string name = null;
						string description = null;
						string copyright = null;
						
						if (doc_dict.ContainsKey("name"))
						{
							name = doc_dict["name"] as string;
						}
						if (doc_dict.ContainsKey("description"))
						{
							description = doc_dict["description"] as string;
						}
						if (doc_dict.ContainsKey("copyright"))
						{
							copyright = doc_dict["copyright"] as string;
						}
						
						List<int[]> sizes = new List<int[]>();
						foreach (string key in attachments_dict.Keys)
						{
							string[] size = key.Split('x');
							if (size.Length != 2) continue;
							
							int[] s = new int[2];
							if (int.TryParse(size[0], out s[0]) && int.TryParse(size[1], out s[1]))
							{
								sizes.Add(s);
							}
						}
						
						this.galleryDescription.Add(new GalleryPictureData(id, sizes.ToArray(), name, description, copyright));
					}
				}
				
				this.galleryUpdated(objectGalleryName);
			}
			catch (Exception)
			{
				Debug.Log("Gallery provider: can't parse json");
			}
		}
		
		private static string _galleryDir = null;
		
		/// <summary>
		/// The folder is created on first use only; the path is cached afterwards, so a folder
		/// removed later is not created again.
		/// </summary>
		private static string GalleryDir()
		{
			if (_galleryDir == null)
			{
				_galleryDir = Path.Combine(Application.temporaryCachePath, "Gallery");
				if (!Directory.Exists(_galleryDir))
				{
					Directory.CreateDirectory(_galleryDir);
				} 
			}
			return _galleryDir;
		}
		
		private static bool IsInGalleryDir(string path)
		{
			// The trailing separator stops a sibling such as "Gallery2/x" from passing as inside
			// "Gallery".
			string dir = Path.GetFullPath(GalleryDir()).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(dir, StringComparison.Ordinal);
		}
		
		/// <summary>
		/// Picks the largest size whose long and short sides both fit ImageSize, so orientation
		/// does not matter; if none fits, it picks the smallest area. For thumbs it then picks the
		/// size whose short side is nearest the thumb height, with an aspect ratio within 0.05.
		/// Example with ImageSize 1920x1080 and sizes 2048x1536, 1024x768, 320x240: 2048 is too
		/// long, so 1024x768 is chosen. With a thumb height of 196, the short-side gaps are 1340,
		/// 572 and 44, so 320x240 wins.
		/// </summary>
		private string imageUrl(string imageId, bool isThumb)
		{
			int galleryDescIndex = this.galleryDescription.FindIndex(delegate(GalleryPictureData gpd) { return gpd.id == imageId; } );
			GalleryPictureData galleryData = this.galleryDescription[galleryDescIndex];
				
			int selArea = 0;
			int selMinArea = Int32.MaxValue;
			int[] selSize = null;
			int[] minSize = null;
			foreach (int[] s in galleryData.sizes)
			{
				if (s.Length != 2) continue;
				int area = s[0] * s[1];
				if (Math.Max(s[0], s[1]) <= Math.Max(ImageSize[0], ImageSize[1]))
				{
					if (Math.Min(s[0], s[1]) <= Math.Min(ImageSize[0], ImageSize[1]))
					{
						if (area > selArea)
						{
							selSize = s;
							selArea = area;
						}
					}
				}
				if (area < selMinArea)
				{
					minSize = s;
					selMinArea = area;
				}
			}
			
			if (selSize == null)
			{
				selSize = minSize;
			}
			
			if (isThumb)
			{
				float imgRatio = (float)selSize[0] / selSize[1];
				int thumbHeight = (int)(ThumbSize.x * Utils.PixelScale(1));
			
				int selDiff = Int32.MaxValue;
				foreach (int[] s in galleryData.sizes)
				{
					if (s.Length != 2) continue;
					int diff = Math.Abs(Math.Min(s[0], s[1]) - thumbHeight);
					// Equal gaps let the later size win.
					if (diff > selDiff) continue;
					if (Math.Abs(((float)s[0] / (float)s[1]) - imgRatio) >= 0.05f) continue;
					selSize = s;
					selDiff = diff;
				}
			}
			
			// Builds the CDN address as id + "/WxH".
			return this.cdnUrl + imageId + "/" + selSize[0].ToString() + "x" + selSize[1].ToString();
		}
		
		private static Vector2? _thumbSize = null;
		
		public static Vector2 ThumbSize
		{
			get
			{
				if (_thumbSize == null)
				{
					float thumbSize = 0;
					if (Device.IsTablet)
					{
						thumbSize = 119;
					}
					else
					{
						thumbSize = 98;
					}
			
					_thumbSize = new Vector2(thumbSize, thumbSize);
				}
				return (Vector2)_thumbSize;
			}
		}
		
		
		private static Vector2? _dummythumbSize = null;
		
		/// <summary>
		/// Computed once from ScreenProportions on first access.
		/// </summary>
		public static Vector2 DummyThumbSize
		{
			get
			{
				if (_dummythumbSize == null)
				{
					switch (ScreenProportions)
					{
					case 0:
						_dummythumbSize = new Vector2(210, 158);
						break;
					case 1:
						_dummythumbSize = new Vector2(142, 94);
						break;
					case 2:
						_dummythumbSize = new Vector2(168, 94);
						break;
					default:
						_dummythumbSize = Vector2.zero;
						break;
					}
				}
				return (Vector2)_dummythumbSize;
			}
		}
		
		/// <summary>
		/// Thumb dummies are named after DummyThumbSize.x, so proportions class 1 gives
		/// "dummy_142"; full-size dummies are named by proportions class.
		/// </summary>
		public static string dummyResourcePath(bool isThumb)
		{
			if (isThumb)
			{
				return "Textures/Gallery/dummy_" + GalleryProvider.DummyThumbSize.x;
			} 
			else
			{
				switch (GalleryProvider.ScreenProportions)
				{
				case 0:
					return "Textures/Gallery/dummy_" + 1024;
				case 1:
					return "Textures/Gallery/dummy_" + 480;
				case 2:
					return "Textures/Gallery/dummy_" + 568;
				default:
					return "Textures/Gallery/dummy_" + 480;
				}
			}
		}
		
		/// <summary>
		/// Long screen side in x and short side in y, fixed at first access.
		/// </summary>
		public static Vector2 ImageSize
		{
			get
			{
				if (imageSize == null) {
					imageSize = new Vector2(
						Math.Max(Screen.width, Screen.height),
						Math.Min(Screen.width, Screen.height)
					);
				}
				return (Vector2)imageSize;
			}
		}
		
		private static Vector2? imageSize = null;
		
		/// <summary>
		/// For id "abc", a temporary thumb is "&lt;gallery&gt;/abc_thumb_temp.jpg". Throws
		/// ArgumentException when the id would place the file outside the gallery folder.
		/// </summary>
		public static string imagePath(string imageId, bool isThumb, bool isTemp)
		{
			string path = Path.Combine(GalleryDir(), imageId);
			if (isThumb)
			{
				if (isTemp)
				{
					path += "_thumb_temp.jpg";
				}
				else
				{
					path += "_thumb.jpg";
				}
			}
			else
			{
				if (isTemp)
				{
					path += "_temp.jpg";
				}
				else
				{
					path += ".jpg";
				}
			}
			if (!IsInGalleryDir(path))
			{
				throw new ArgumentException("Image id does not name a file in the gallery folder: " + imageId);
			}
			return path;
		}
		
		public void DownloadIfRequired(string imageId, bool isThumb, Action<string> complete)
		{
			string _imageId = imageId.ToString();
			
            string imagePathFinal = GalleryProvider.imagePath(_imageId, isThumb, false);
            string imagePathTemp = GalleryProvider.imagePath(_imageId, isThumb, true);
			string url = imageUrl(imageId, isThumb);
			
			if (File.Exists(imagePathFinal))
			{
				if (complete != null) complete(imageId);
				return;
			}
			
			// Callbacks are keyed by temporary path, so a thumb and a full image of one id wait
			// separately.
			if (downloadCompleteCallbacks.ContainsKey(imagePathTemp))
			{
				downloadCompleteCallbacks[imagePathTemp].PictureDownloaded += complete;
			}
			else
			{
				downloadCompleteCallbacks[imagePathTemp] = new PictureDownloadCallback();
				downloadCompleteCallbacks[imagePathTemp].PictureDownloaded += complete;
			}
			
			// Already downloading: the callback added above fires when that download completes.
			if (downloadingItems.Contains(imagePathTemp)) return;
			
			downloadingItems.Add(imagePathTemp);
			
			DownloadFile.EnqueueLoad(new Uri(url), imagePathTemp, 
				    (DownloadFile.DownloadStatus status) => {
				            if (status == DownloadFile.DownloadStatus.OK) {
							// Callbacks fire only on success. After a failure they stay registered
							// and fire with the next successful download of the same path.
							File.Move(imagePathTemp, imagePathFinal);
							downloadCompleteCallbacks[imagePathTemp].FireEvent(imageId);
						}
						downloadingItems.Remove(imagePathTemp);
					});
		}
		
		/// <summary>
		/// Collects handlers behind locked add and remove. FireEvent calls each handler once and
		/// then empties the list, so the entry can be reused for the next download.
		/// </summary>
		public class PictureDownloadCallback
		{
	        private Action<string> ev = null;

	        public event Action<string> PictureDownloaded
	        {
	            add
	            {
	                lock (this)
	                {
	                    ev += value;
	                }
	            }
	            remove
	            {
	                lock(this)
	                {
	                    ev -= value;
	                }
	            }
	        }
	
	        public void FireEvent(string imageId)
	        {
	            if (ev != null)
	            {
	                ev(imageId);
	            }
	            ev = null;
	        }
		}
		
		/// <summary>
		/// Entries are kept after firing and reused for the same temporary path.
		/// </summary>
		public Dictionary<string, PictureDownloadCallback> downloadCompleteCallbacks = new Dictionary<string, PictureDownloadCallback>();
		
		/// <summary>
		/// Classifies the long-to-short ratio by midpoints: below about 1.417 (between 4:3 and 3:2)
		/// gives 0, below about 1.639 (between 3:2 and 16:9) gives 1, and otherwise 2. For example,
		/// 1920x1080 has a ratio of 1.778 and gives 2.
		/// </summary>
		public static int ScreenProportions
		{
			get
			{
				float longSide = Math.Max(Screen.width, Screen.height);
                float shortSide = Math.Min(Screen.width, Screen.height);
				float ratio = longSide / shortSide;
				if (ratio < (4/3f + 3/2f)/2)
				{
					return 0;
				}
				if (ratio < (3/2f + 16/9f)/2)
				{
					return 1;
				}
				return 2;
			}
		}
	}
}
