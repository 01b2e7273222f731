// Stand-in for the Unity engine's Texture2D (UnityEngine): a blank image of a size and format.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			pixelWidth = width;
			pixelHeight = height;
			this.format = format;
		}

		/// Takes the size of a PNG or JPEG image file; the pixels are not kept.
		public bool LoadImage(byte[] data)
		{
			Texture2D image = Blank(data, name);
			pixelWidth = image.pixelWidth;
			pixelHeight = image.pixelHeight;
			return true;
		}

		/// A blank texture the size of a PNG or JPEG image file (1x1 when the header can't be read).
		internal static Texture2D Blank(byte[] data, string name)
		{
			int w = 1, h = 1;
			if (data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			else
				for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
					if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3)
					{
						h = data[i + 5] << 8 | data[i + 6];
						w = data[i + 7] << 8 | data[i + 8];
						break;
					}
			return new Texture2D(w, h) { name = name };
		}
	}
}
