using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Evrerel
{
	/// <summary>
	/// Loads planet textures by name (a path without its extension, from PlanetUtils.GetTextureName)
	/// and size, and keeps each one while references to it are held. A texture file loads as a blank
	/// texture of the requested size.
	/// </summary>
	public class TextureManager
	{
		class Entry
		{
			public Texture texture;
			public int references;
		}

		static TextureManager _instance;

		readonly Dictionary<string, Entry> _textures = new Dictionary<string, Entry>();

		public static TextureManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new TextureManager();
				}
				return _instance;
			}
		}

		static string Key(string name, int size)
		{
			return name + "@" + size;
		}

		static string Extension
		{
			get
			{
				return Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer ? ".dds" : ".pvr";
			}
		}

		public bool FileExists(string path)
		{
			return File.Exists(path);
		}

		public Texture GetTextureSimple(string name, int size)
		{
			Entry entry;
			return _textures.TryGetValue(Key(name, size), out entry) ? entry.texture : null;
		}

		public void GetTexture(string name, int size, Action<Texture> onLoaded)
		{
			Texture texture = GetTextureSimple(name, size);
			if (texture == null)
			{
				texture = Load(name, size);
				if (texture == null)
				{
					return;
				}
				_textures[Key(name, size)] = new Entry { texture = texture };
			}
			onLoaded(texture);
		}

		/// The texture at once, or null. The flag (the caller's is always true) changes nothing here.
		public Texture LoadTextureSynch(string name, int size, bool flag)
		{
			Texture texture = null;
			GetTexture(name, size, loaded => texture = loaded);
			return texture;
		}

		public void AddRef(string name, int size, Texture texture)
		{
			Entry entry;
			if (!_textures.TryGetValue(Key(name, size), out entry))
			{
				entry = new Entry { texture = texture };
				_textures[Key(name, size)] = entry;
			}
			entry.references++;
		}

		/// <summary>
		/// The texture is freed when its last reference goes.
		/// </summary>
		public void RemoveRef(string name, int size)
		{
			Entry entry;
			if (!_textures.TryGetValue(Key(name, size), out entry))
			{
				return;
			}
			entry.references--;
			if (entry.references <= 0)
			{
				_textures.Remove(Key(name, size));
				UnityEngine.Object.Destroy(entry.texture);
			}
		}

		/// <summary>
		/// Forgets the texture whatever its references, so that the caller can destroy it.
		/// </summary>
		public void FreeTextureMemory(Texture texture)
		{
			foreach (string key in _textures.Where(pair => pair.Value.texture == texture).Select(pair => pair.Key).ToList())
			{
				_textures.Remove(key);
			}
		}

		static Texture Load(string name, int size)
		{
			string path = name + Extension;
			if (!File.Exists(path))
			{
				Debug.LogError("Texture not found: " + path);
				return null;
			}
			Texture2D texture = new Texture2D(size, size);
			texture.name = Path.GetFileName(name);
			return texture;
		}
	}
}
