/*
 * Stores a color as four bytes by scaling each 0–1 float channel by 255 and truncating (0.5
 * becomes 127); color divides back by 255.
 */
using UnityEngine;

public struct ColorByte
{
	public byte r;
	public byte g;
	public byte b;
	public byte a;

	public ColorByte(UnityEngine.Color c)
	{
		r = (byte) (c.r*255);
		g = (byte) (c.g*255);
		b = (byte) (c.b*255);
		a = (byte) (c.a*255);
	}

	public ColorByte(float rr, float gg, float bb, float aa)
	{
		r = (byte) (rr*255);
		g = (byte) (gg*255);
		b = (byte) (bb*255);
		a = (byte) (aa*255);
	}
	

	public Color color {
	    get { return new UnityEngine.Color(r/255f, g/255f, b/255f, a/255f); }
	}
}
