// Stand-in for the Unity engine's Graphics (UnityEngine): blits and render-target switches that draw nothing.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
		{
			RenderTexture.active = colorBuffer.texture;
		}

		public static void Blit(Texture source, RenderTexture dest)
		{
			RenderTexture.active = dest;
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
		}
	}
}
