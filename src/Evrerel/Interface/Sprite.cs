using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A textured quad in the interface: its texture (or an atlas of icons), material and the UV rect shown.
	/// </summary>
	public class Sprite : Control
	{
		public Texture texture;
		public Material material;
		public float uv_left;
		public float uv_top;
		public float uv_width;
		public float uv_height;
		public Vector2 uv_size;

		public void SetTexture(Texture value)
		{
			texture = value;
			if (material != null)
				material.mainTexture = value;
		}

		public void SetTexture(string atlasPath, string iconName)
		{
			SetTexture(UnityEngine.Resources.Load(atlasPath) as Texture);
		}

		public void SetMaterial(Material value)
		{
			material = value;
			if (material != null)
				material.mainTexture = texture;
		}
	}
}
