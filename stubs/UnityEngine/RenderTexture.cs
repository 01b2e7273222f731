// Stand-in for the Unity engine's RenderTexture (UnityEngine): a render target with its size and format; nothing is rendered into it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();
		public int depth;
		public RenderTextureFormat format;
		public RenderTextureReadWrite readWrite;
		internal bool temporary;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32,
			RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
		{
			pixelWidth = width;
			pixelHeight = height;
			this.depth = depth;
			this.format = format;
			this.readWrite = readWrite;
		}

		public static RenderTexture active { get; set; }

		public RenderBuffer colorBuffer
		{
			get { return new RenderBuffer { texture = this }; }
		}

		public RenderBuffer depthBuffer
		{
			get { return new RenderBuffer { texture = this, depth = true }; }
		}

		/// <summary>
		/// Both overloads do nothing here, because nothing is ever drawn into the texture. Unity
		/// discards the texture's contents.
		/// </summary>
		public void DiscardContents()
		{
		}

		public void DiscardContents(bool discardColor, bool discardDepth)
		{
		}

		public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32)
		{
			RenderTexture rt = pool.FirstOrDefault(t => t && t.width == width && t.height == height && t.depth == depth && t.format == format);
			if (rt != null)
				pool.Remove(rt);
			else
				rt = new RenderTexture(width, height, depth, format) { temporary = true };
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture rt)
		{
			if (rt && rt.temporary && !pool.Contains(rt))
				pool.Add(rt);
		}
	}
}
