using System.Collections.Generic;
using Evrerel.MathLib;

namespace Evrerel
{
	/// <summary>
	/// One gallery picture: its name and the attachments it comes in, named "WxH" by size.
	/// </summary>
	public class GalleryPictureData
	{
		public Vector2I[] sizes;
		public string name;

		Dictionary<string, string> contentTypes;

		public GalleryPictureData(string id, Vector2I[] sizes, Dictionary<string, string> contentTypes, string name, string description, string copyright)
		{
			this.sizes = sizes;
			this.contentTypes = contentTypes;
			this.name = name;
		}

		public string ContentType(string attachmentId)
		{
			string type;
			return attachmentId != null && contentTypes.TryGetValue(attachmentId, out type) ? type : null;
		}

		/// <summary>
		/// The file extension for the attachment's content type, empty for an unknown one.
		/// </summary>
		public string Extension(string attachmentId)
		{
			switch (ContentType(attachmentId))
			{
				case "image/jpeg":
					return ".jpg";
				case "image/png":
					return ".png";
				default:
					return "";
			}
		}
	}
}
