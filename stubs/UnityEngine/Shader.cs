// Stand-in for the Unity engine's Shader (UnityEngine): a named shader; a build holds every shader, so Find always answers.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly HashSet<string> keywords = new HashSet<string>();
		static readonly Dictionary<string, Texture> globalTextures = new Dictionary<string, Texture>();

		Shader()
		{
		}

		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader))
				shaders[name] = shader = new Shader { name = name };
			return shader;
		}

		public static void EnableKeyword(string keyword)
		{
			keywords.Add(keyword);
		}

		public static void DisableKeyword(string keyword)
		{
			keywords.Remove(keyword);
		}

		public static void SetGlobalTexture(string propertyName, Texture texture)
		{
			globalTextures[propertyName] = texture;
		}
	}
}
