using UnityEngine;

public static class GLExt
{
	/// <summary>
	/// Draws a textured quad over rect in the current pixel matrix, with the texture's full range.
	/// </summary>
	public static void DrawQuad(Rect rect)
	{
		GL.Begin(GL.QUADS);
		GL.TexCoord2(0f, 0f);
		GL.Vertex3(rect.xMin, rect.yMin, 0f);
		GL.TexCoord2(0f, 1f);
		GL.Vertex3(rect.xMin, rect.yMax, 0f);
		GL.TexCoord2(1f, 1f);
		GL.Vertex3(rect.xMax, rect.yMax, 0f);
		GL.TexCoord2(1f, 0f);
		GL.Vertex3(rect.xMax, rect.yMin, 0f);
		GL.End();
	}
}
