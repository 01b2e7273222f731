/*
 * Downloads gallery metadata and image files from a gallery server and a CDN into a cache folder
 * under Unity's temporary cache path, parses the saved JSON and keeps the results in memory. Each
 * Request method returns cached data at once if it has any. Otherwise it adds the caller's
 * callback to a queue and starts at most one download per key. When that download completes, the
 * file is parsed and stored, and every queued callback is called once and then cleared. Pending
 * work is tracked in paired dictionaries holding a downloading flag and a multicast callback per
 * key, and every local file name goes through GalleryFilePath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

using Evrerel.MathLib;

namespace Evrerel
{
    /// <summary>
    /// One folder row from the folders list; ParseFoldersJSON adds these as a flat list and leaves
    /// parentFolder and subFolders empty.
    /// </summary>
    public class GalleryFolderData
    {
        public List<string> pathComponents;
        public GalleryFolderData parentFolder;
        public List<GalleryFolderData> subFolders;

        public string id;
        public string sortOrderValue;
        public string name;

        public GalleryFolderData(string id, string sortOrderValue, string name)
        {
            this.id = id;
            this.sortOrderValue = sortOrderValue;
            this.name = name;

            parentFolder = null;
            subFolders = new List<GalleryFolderData>();

            // The id arrives escaped, so it is unescaped before splitting: an id "a%2Fb" becomes
            // "a/b" and gives the components ["a", "b"].
            var path = Uri.UnescapeDataString(id);
            pathComponents = new List<string>(path.Split(new char[] { '/' }));
        }
    }

    public class GalleryProvider
    {
        /// <summary>
        /// Created on first access to Instance and reused after that.
        /// </summary>
        private static GalleryProvider instance = null;
        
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
        private string newServerUrl = "http://gallery.example/-/";
        private string cdnUrl = "http://gallery-cdn.example/gallery-v2/";
        
        // tag name/folder name
        private Dictionary<string, string> galleryTags = new Dictionary<string, string>();
        
        // folder id; pics
        private List<GalleryFolderData> galleryFolders = new List<GalleryFolderData>();
        /// <summary>
        /// Keyed by escaped folder id; each value lists that folder's media ids in the order the
        /// server returned them.
        /// </summary>
        private Dictionary<string, List<string>> galleryFolderMedia = new Dictionary<string, List<string>>();
        /// <summary>
        /// Keyed by media id; a value can be null when parsing failed, and that null stays cached.
        /// </summary>
        private Dictionary<string, GalleryPictureData> media = new Dictionary<string, GalleryPictureData>();
        
        // downloads handling
		private bool downloadingTags = false;
		/// <summary>
		/// Multicast delegate that collects the callbacks of every caller who arrives while the
		/// tags download is running.
		/// </summary>
		private Action<Dictionary<string, string>> tagsDownloaded = null;
        private bool downloadingFolders = false;
        private Action<List<GalleryFolderData>> foldersDownloaded = null;

        /// <summary>
        /// A missing or false entry means no download is running for that key, so a new one may
        /// start.
        /// </summary>
        private Dictionary<string, bool> downloadingFolderMedia = new Dictionary<string, bool>();
        private Dictionary<string, Action<List<string>>> folderMediaDownloaded = new Dictionary<string, Action<List<string>>>();

        private Dictionary<string, bool> downloadingMediaData = new Dictionary<string, bool>();
        private Dictionary<string, Action<GalleryPictureData>> mediaDataDownloaded = new Dictionary<string, Action<GalleryPictureData>>();

        private Dictionary<string, bool> downloadingMediaAttachment = new Dictionary<string, bool>();
        private Dictionary<string, Action<string>> mediaAttachmentDownloaded = new Dictionary<string, Action<string>>();

        /// <summary>
        /// Set by GalleryDir on its first call.
        /// </summary>
        private string _galleryDir = null;
        public GalleryProvider()
        {
        }


        /// <summary>
        /// Returns null for an unknown tag or before the tags have loaded; a found value is an
        /// escaped folder id that matches the ids in galleryFolders.
        /// </summary>
        public string getFolderId(string tag)
        {
            string res = null;
            if (galleryTags.ContainsKey(tag))
                res = galleryTags[tag];

            return res;
        }
        
        /// <summary>
        /// True only once a download has parsed at least one tag.
        /// </summary>
        public bool hasTags()
        {
            bool res = false;

            if (galleryTags != null && galleryTags.Count > 0)
                res = true;

            return res;
        }
        
        /// <summary>
        /// Null until RequestGalleryFolderMedia has completed for this id.
        /// </summary>
        public List<string> getFolderMedia(string folderId)
        {
            List<string> res = null;

            if (galleryFolderMedia.ContainsKey(folderId))
                res = galleryFolderMedia[folderId];

            return res;
        }

        /// <summary>
        /// Null both for an id never requested and for one whose metadata failed to parse.
        /// </summary>
        public GalleryPictureData getMedia(string mediaId)
        {
            GalleryPictureData res = null;

            if (media.ContainsKey(mediaId))
                res = media[mediaId];

            return res;
        }
        
        public void RequestGalleryTags(Action<Dictionary<string,string>> tagsUpdated)
        {
            // An empty dictionary counts as not loaded, so a parse that produced no tags leads to
            // a new download on the next call.
            if (galleryTags == null || galleryTags.Count == 0)
            {
                string url  = newServerUrl + "tags/";
                string path = System.IO.Path.Combine(GalleryDir(), "tags");

				// The callback is queued before the flag is checked, so a caller who joins a
				// download already in progress is still notified when it finishes.
				tagsDownloaded += tagsUpdated;
                if (!downloadingTags)
				{
					downloadingTags = true;
					// The file is saved as "tags" in the cache folder, and ParseTagsJSON reads it
					// back from that same path.
					Network.DownloadFile.Load (new System.Uri (url), path, (status) =>
					{
						if (status == Network.DownloadFile.DownloadStatus.Complete)
						{
							galleryTags = ParseTagsJSON();

							tagsDownloaded(galleryTags);
                            // Clearing the queue after the call keeps later requests from firing
                            // these callbacks again.
                            tagsDownloaded = null;
						}

						// The flag is cleared for any status, but on failure the queued callbacks
						// stay attached and only fire after a later download completes.
						downloadingTags = false;
					}, false);
				}
            }
            else
            {
                tagsUpdated(galleryTags);
            }
        }

        /// <summary>
        /// Same queue-and-download flow as RequestGalleryTags, for the folder list saved as
        /// "folders" and parsed by ParseFoldersJSON.
        /// </summary>
        public void RequestGalleryFolders(Action<List<GalleryFolderData>> foldersUpdated)
        {
            if (galleryFolders == null || galleryFolders.Count == 0)
            {
                string url = newServerUrl + "folders";
                string path = System.IO.Path.Combine(GalleryDir(), "folders");

                foldersDownloaded += foldersUpdated;
                if (!downloadingFolders)
                {
                    downloadingFolders = true;
                    Network.DownloadFile.Load(new System.Uri(url), path, (status) =>
                    {
                        if (status == Network.DownloadFile.DownloadStatus.Complete)
                        {
                            galleryFolders = ParseFoldersJSON();

                            foldersDownloaded(galleryFolders);
                            foldersDownloaded = null;
                        }

                        downloadingFolders = false;
                    }, false);
                }
            }
            else
            {
                foldersUpdated(galleryFolders);
            }
        }


        public void RequestGalleryFolderMedia(string folderId, Action<List<string>> folderUpdated)
        {
            // An empty list counts as not loaded, so a folder that parsed to zero media is
            // downloaded again on every request.
            if (!galleryFolderMedia.ContainsKey(folderId) || galleryFolderMedia[folderId].Count == 0)
            {
                string url  = newServerUrl + "folders/" + folderId;
                string path = FolderPath (folderId);

                // The first callback for a key is assigned directly, and later ones are combined
                // into it with +=.
                if (!folderMediaDownloaded.ContainsKey (folderId) || folderMediaDownloaded[folderId] == null)
                {
                    folderMediaDownloaded [folderId] = folderUpdated;
                }
                else
                {
                    folderMediaDownloaded[folderId] += folderUpdated;
                }

                if (!downloadingFolderMedia.ContainsKey(folderId) || downloadingFolderMedia[folderId] == false)
                {
                    downloadingFolderMedia[folderId] = true;

                    Uri uri = new Uri(url);
                    UriHelper.ForceCanonicalPathAndQuery(uri);

                    Network.DownloadFile.Load(uri, path, (status) =>
                    {
                        if (status == Network.DownloadFile.DownloadStatus.Complete)
                        {
                                // The folder file is written to FolderPath(folderId), which is the
                                // path ParseFolderJSON reads.
                                galleryFolderMedia [folderId] = ParseFolderJSON (folderId);

                                folderMediaDownloaded[folderId] (galleryFolderMedia [folderId]);

                                folderMediaDownloaded[folderId] = null;
                        }

                        // Cleared whatever the status; after a failure the queued callbacks for
                        // this folder wait for the next successful download.
                        downloadingFolderMedia[folderId] = false;
                    }, false);
                }
            }
            else
            {
                folderUpdated(galleryFolderMedia[folderId]);
            }
        }

        public void RequestMediaData (string mediaId, Action<GalleryPictureData> mediaDataUpdated)
        {
            // Only the key's presence is checked, so a null left by a failed parse is handed back
            // from the cache and never downloaded again.
            if (!media.ContainsKey (mediaId))
            {
                // The id is escaped for the URL but used unescaped as the local file name, where
                // GalleryFilePath throws if it resolves outside the cache folder.
                string url  = newServerUrl + Uri.EscapeDataString (mediaId);
                string path = GalleryFilePath(mediaId);

                if (!mediaDataDownloaded.ContainsKey(mediaId) || mediaDataDownloaded[mediaId] == null)
                {
                    mediaDataDownloaded[mediaId] = mediaDataUpdated;
                }
                else
                {
                    mediaDataDownloaded[mediaId] += mediaDataUpdated;
                }
                
                if (!downloadingMediaData.ContainsKey(mediaId) || downloadingMediaData[mediaId] == false)
                {
                    downloadingMediaData[mediaId] = true;

                    Network.DownloadFile.Load(new System.Uri(url), path, (status) =>
                    {
                        if (status == Network.DownloadFile.DownloadStatus.Complete)
                        {
                            media[mediaId] = ParseMediaJSON (mediaId);

                            mediaDataDownloaded[mediaId](media[mediaId]);
                            mediaDataDownloaded[mediaId] = null;
                        }

                        downloadingMediaData[mediaId] = false;
                    }, false);
                }
            }
            else
            {
                mediaDataUpdated(media[mediaId]);
            }
        }

        /// <summary>
        /// Keyed by the local image path, so two requests for the same image and attachment share
        /// one download.
        /// </summary>
        public void RequestMediaAttachment (string imageId, string attachmentId, Action<string> mediaAttachmentUpdated)
        {
            // ImagePath needs this image's metadata in the media cache to add the file extension;
            // without it the path is null.
            string imagePath = ImagePath(imageId, attachmentId);
            string legacyImagePath = ImagePathLegacy(imageId, attachmentId);
            string imagePathTemp = imagePath + "_tmp";
            string url  = ImageUrl(imageId, attachmentId);

            // A file at the old extensionless name is renamed to the new name, or deleted if a
            // file already exists under the new name.
            if (File.Exists(legacyImagePath))
            {
                // move image from legacy path
                if (!File.Exists(imagePath))
                {
                    File.Move(legacyImagePath, imagePath);
                }
                else
                {
                    File.Delete(legacyImagePath);
                }
            }

            if (!File.Exists(imagePath))
            {
                if (!mediaAttachmentDownloaded.ContainsKey(imagePath) || mediaAttachmentDownloaded[imagePath] == null)
                {
                    mediaAttachmentDownloaded[imagePath] = mediaAttachmentUpdated;
                }
                else
                {
                    mediaAttachmentDownloaded[imagePath] += mediaAttachmentUpdated;
                }

                if (!downloadingMediaAttachment.ContainsKey(imagePath) || downloadingMediaAttachment[imagePath] == false)
                {
                    downloadingMediaAttachment[imagePath] = true;

                    // Downloading to a temporary name and moving it afterwards means imagePath
                    // only exists once the file is complete, since File.Exists on that path is the
                    // cache test.
                    Network.DownloadFile.Load(new System.Uri(url), imagePathTemp, (status) =>
                    {
                        if (status == Network.DownloadFile.DownloadStatus.Complete)
                        {
                            File.Move(imagePathTemp, imagePath);
                                
                            mediaAttachmentDownloaded[imagePath](imagePath);
                            mediaAttachmentDownloaded[imagePath] = null;
                        }

                        downloadingMediaAttachment[imagePath] = false;
                    }, false);
                }
            }
            else
            {
                // The file is already cached, so the callback runs straight away with its path.
                mediaAttachmentUpdated(imagePath);
            }
        }

        /// <summary>
        /// Expects a top-level "rows" list whose rows hold "key" (tag name) and "id". The
        /// "folder_2_" prefix is stripped and the id escaped, so values match the folder ids built
        /// by ParseFoldersJSON. A repeated tag name keeps the last row's id. On any exception the
        /// message is logged and the rows read before the failure are returned.
        /// </summary>
        Dictionary<string, string> ParseTagsJSON()
        {
            string tagsPath = System.IO.Path.Combine(GalleryDir(), "tags");
            var tags = new Dictionary<string, string>();

            string json = null;
            try
            {
                json = Evrerel.Utils.ReadAllText(tagsPath);

                IDictionary document = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
                IList       rowsObj  = document["rows"] as List<object>;
                if (rowsObj != null)
                {
                    foreach (IDictionary row in rowsObj)
                    {
                        string tagName = row["key"] as string;
                        string id = row["id"] as string;

                        if (id.StartsWith ("folder_2_"))
                        {
                            id = id.Remove(0, "folder_2_".Length);
                        }

                        tags[tagName] = Uri.EscapeDataString(id);
                    }
                }
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.Log("Gallery provider: can't parse tags");
            }

            return tags;
        }

        /// <summary>
        /// Each row gives "key" as the sort order value, "value" as the display name and "id" as
        /// the folder id, which gets the same prefix stripping and escaping as tag ids. On an
        /// exception, the folders parsed before it are returned.
        /// </summary>
        List<GalleryFolderData> ParseFoldersJSON()
        {
            string foldersPath = System.IO.Path.Combine(GalleryDir(), "folders");
            var folders = new List<GalleryFolderData>();
            string json = null;
            try
            {
                json = Evrerel.Utils.ReadAllText(foldersPath);

                IDictionary document = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
                IList rowsObj = document["rows"] as List<object>;
                if (rowsObj != null)
                {
                    foreach (IDictionary row in rowsObj)
                    {
                        string sortOrderValue = row["key"] as string;
                        string tagName = row["value"] as string;
                        string id = row["id"] as string;

                        if (id.StartsWith("folder_2_"))
                        {
                            id = id.Remove(0, "folder_2_".Length);
                        }

                        id = Uri.EscapeDataString(id);

                        folders.Add(new GalleryFolderData (id, sortOrderValue, tagName));
                    }
                }
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.Log("Gallery provider: can't parse tags");
            }

            return folders;
        }

        /// <summary>
        /// Collects the "id" of each row in order; on an exception it returns the ids gathered so
        /// far.
        /// </summary>
        List<string> ParseFolderJSON(string folderID)
        {
            string picsPath = FolderPath(folderID);
            var pictures = new List<string>();
            string json = null;
            try
            {
                json = Evrerel.Utils.ReadAllText(picsPath);

                IDictionary document = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
                IList rowsObj = document["rows"] as List<object>;
                if (rowsObj != null)
                {
                    foreach (IDictionary row in rowsObj)
                    {
                        string picId = row["id"] as string;

                        pictures.Add(picId);
                    }
                }
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.Log("Gallery provider: can't parse folder json");
            }

            return pictures;
        }

        GalleryPictureData ParseMediaJSON (string mediaId)
        {
            string mediaPath = ImagePath(mediaId);
            GalleryPictureData mediaData = null;
            string json = null;

            try
            {
                json = Evrerel.Utils.ReadAllText(mediaPath);

                var document = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;

                var data = document["data"] as Dictionary<string, object>;
                var attachments = document["_attachments"] as Dictionary<string, object>;

                string id = document["_id"] as string;

                string name = null;
                string description = null;
                string copyright = null;

                if (data.ContainsKey("name"))
                    name = data["name"] as string;

                if (data.ContainsKey("description"))
                    description = data["description"] as string;

                if (data.ContainsKey("copyright"))
                    copyright = data["copyright"] as string;

                List<Vector2I> attachmentsSizes = new List<Vector2I>();
                var contentTypes = new Dictionary<string, string>();

                foreach (string attachmentName in attachments.Keys)
                {
                    // "320x240" splits into 320 and 240; a name with no 'x' or more than one is
                    // no size, but its content type is still recorded.
                    var parts = attachmentName.Split(new char[] {'x'});

                    Vector2I size = default(Vector2I);
                    if (parts.Length == 2 && Int32.TryParse(parts[0], out size.x) && Int32.TryParse(parts[1], out size.y))
                    {
                        attachmentsSizes.Add(size);
                    }

                    var attachment = attachments[attachmentName] as Dictionary<string, object>;

                    contentTypes[attachmentName] = attachment["content_type"] as string;
                }

               // Sizes are kept in the order of attachments.Keys, and only the attachments whose
               // names parsed as sizes are included.
               mediaData = new GalleryPictureData (id, attachmentsSizes.ToArray (), contentTypes, name, description, copyright);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log("Gallery provider: can't parse folder json "  + ex.Message);
            }

            return mediaData;
        }

        /// <summary>
        /// The folder is created on the first call and the path is reused after that.
        /// </summary>
        string GalleryDir()
        {
            if (_galleryDir == null)
            {
                _galleryDir = System.IO.Path.Combine(Application.temporaryCachePath, "Gallery");
                if (!System.IO.Directory.Exists(_galleryDir))
                {
                    System.IO.Directory.CreateDirectory(_galleryDir);
                }
            }

            return _galleryDir;
        }

        /// <summary>
        /// Rejects names that resolve outside the cache folder. For example, "../x" resolves beside
        /// "Gallery", so it does not start with the base path and throws. The trailing separator
        /// added to the base also rejects a sibling folder such as "Gallery2".
        /// </summary>
        private string GalleryFilePath(string name)
        {
            string dir = GalleryDir();
            string path = System.IO.Path.Combine(dir, name);

            string baseFull = System.IO.Path.GetFullPath(dir).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path);
            if (!full.StartsWith(baseFull, StringComparison.Ordinal))
                throw new ArgumentException("Path is outside the gallery directory: " + name);

            return path;
        }
        

        public string ImageUrl(string imageId, string attachmentId)
        {
            // The ids are joined into the URL unescaped.
            return cdnUrl + imageId + "/" + attachmentId;
        }

        public string ImagePath(string imageId)
        {
            return GalleryFilePath(imageId);
        }

        /// <summary>
        /// Gives the file name imageId + "_" + attachmentId plus the extension reported by the
        /// cached picture data, or null when that data is missing or null.
        /// </summary>
        public string ImagePath(string imageId, string attachmentId)
        {
            if (media.ContainsKey(imageId) && media[imageId] != null)
            {
                return GalleryFilePath(imageId + "_" + attachmentId + media[imageId].Extension(attachmentId));
            }

            return null;
        }

        public string ImagePathLegacy(string imageId, string attachmentId)
        {
            // Same name without the extension, used only to move older files to the new name.
            return GalleryFilePath(imageId + "_" + attachmentId);
        }

        public string FolderPath(string id)
        {
            return GalleryFilePath(id);
        }
    }
}
