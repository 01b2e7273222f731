// Stand-in for the Unity engine's Texture (UnityEngine): size and sampling settings of an image that is never drawn.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int pixelWidth;
		internal int pixelHeight;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;

		public int width
		{
			get { return pixelWidth; }
		}

		public int height
		{
			get { return pixelHeight; }
		}

		public IntPtr GetNativeTexturePtr()
		{
			return new IntPtr(GetInstanceID());
		}
	}
}
