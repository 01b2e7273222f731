/*
 * Serves files written under the data root's served folder through a FileServer, and publishes
 * that server's Url in DOWNLOAD_SERVER; Dispose stops the server and clears the variable.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace AppTests
{
	/// <summary>
	/// A replacement server on 127.0.0.1 for the test's downloads, named by the setting DOWNLOAD_SERVER.
	/// </summary>
	public class Served : IDisposable
	{
		readonly string folder = Path.Combine(Application.DataRoot, "served");
		readonly FileServer server;

		public Served()
		{
			server = new FileServer(folder);
			Environment.SetEnvironmentVariable("DOWNLOAD_SERVER", server.Url);
		}

		public string Serve(string path, byte[] content)
		{
			string file = Path.Combine(folder, path);
			// A path with subfolders, such as a/b.bin, needs its directories to exist before the
			// write.
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, content);
			return file;
		}

		public void Serve(string path, string text)
		{
			Serve(path, Encoding.UTF8.GetBytes(text));
		}

		public void Dispose()
		{
			server.Dispose();
			Environment.SetEnvironmentVariable("DOWNLOAD_SERVER", null);
		}
	}
}
