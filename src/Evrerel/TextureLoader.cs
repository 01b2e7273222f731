using System;
using System.IO;
using UnityEngine;

namespace Evrerel
{
	public static class TextureLoader
	{
		/// <summary>
		/// Loads an image file named by a "file://" URL into a texture; null if there is no such file.
		/// </summary>
		public static void LoadTextureDirect(string url, Action<Texture2D> done)
		{
			string path = new Uri(url).LocalPath;
			if (!File.Exists(path))
			{
				done(null);
				return;
			}
			Texture2D texture = new Texture2D(1, 1);
			texture.LoadImage(File.ReadAllBytes(path));
			done(texture);
		}
	}
}
