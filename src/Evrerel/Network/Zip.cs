using System.IO;
using System.IO.Compression;

namespace Evrerel.Network
{
	public static class Zip
	{
		/// <summary>
		/// Unpacks a gzip archive into one file.
		/// </summary>
		public static void UnzipFile(string archivePath, string outputPath)
		{
			using (var input = new GZipStream(File.OpenRead(archivePath), CompressionMode.Decompress))
			using (var output = File.Create(outputPath))
				input.CopyTo(output);
		}
	}
}
