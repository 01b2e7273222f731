// Stand-in for the Unity engine's Resources (UnityEngine): registered views, then files under Resources/ beside the output (images as blank textures).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			Object view = Player.LoadView(path);
			if (view != null)
				return view;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
				return Texture2D.Blank(File.ReadAllBytes(file), Path.GetFileName(path));
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// This unloads nothing and only returns a new operation. Unity frees the assets that
			// nothing references.
			return new AsyncOperation();
		}

		public static Object Load(string path, Type type)
		{
			Object asset = Load(path);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}
}
