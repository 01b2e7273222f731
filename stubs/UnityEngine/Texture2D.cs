// Stand-in for the Unity engine's Texture2D (UnityEngine): a blank image of a size and format.
using System.IO;
using System.IO.Compression;
using System.Text;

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

		/// Takes the pixels of the active render texture, into which nothing is drawn: the image stays blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		/// The image as a PNG file: its size, every pixel black (and transparent when it has alpha).
		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			Int(header, 0, width);
			Int(header, 4, height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", header);
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + width * (alpha ? 4 : 3)];
				for (int y = 0; y < height; y++)
					zlib.Write(row);
			}
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Int(byte[] buffer, int at, int value)
		{
			for (int i = 0; i < 4; i++)
				buffer[at + i] = (byte)(value >> (24 - 8 * i));
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] head = new byte[8];
			Int(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			Int(tail, 0, (int)~crc);
			png.Write(head);
			png.Write(data);
			png.Write(tail);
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
