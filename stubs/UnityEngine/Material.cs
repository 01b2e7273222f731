// Stand-in for the Unity engine's Material (UnityEngine): a shader and property values kept by name; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stores property values in a dictionary keyed by name, with texture offset and scale under
	/// their own derived keys. Unset properties read back as white, null, a zero offset or a unit
	/// scale.
	/// </summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		internal Renderer instanceOwner;
		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		T Get<T>(string property, T fallback)
		{
			object value;
			return properties.TryGetValue(property, out value) ? (T)value : fallback;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		/// <summary>
		/// True only once a value has been set, unlike in Unity, which asks the shader whether it
		/// declares the property.
		/// </summary>
		public bool HasProperty(string property)
		{
			return properties.ContainsKey(property);
		}

		public void SetColor(string property, Color value)
		{
			properties[property] = value;
		}

		public Color GetColor(string property)
		{
			return Get(property, Color.white);
		}

		public void SetFloat(string property, float value)
		{
			properties[property] = value;
		}

		public void SetVector(string property, Vector4 value)
		{
			properties[property] = value;
		}

		public void SetTexture(string property, Texture value)
		{
			properties[property] = value;
		}

		public Texture GetTexture(string property)
		{
			return Get<Texture>(property, null);
		}

		public void SetTextureOffset(string property, Vector2 value)
		{
			properties[property + "_ST.offset"] = value;
		}

		public Vector2 GetTextureOffset(string property)
		{
			return Get(property + "_ST.offset", Vector2.zero);
		}

		public void SetTextureScale(string property, Vector2 value)
		{
			properties[property + "_ST.scale"] = value;
		}

		public Vector2 GetTextureScale(string property)
		{
			return Get(property + "_ST.scale", new Vector2(1, 1));
		}

		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
