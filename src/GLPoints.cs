using UnityEngine;
using Platform;
using PointsArrays = Platform.PointRendererArrays;

// params
public struct GLPointsParams
{
	/* Min particle size */
	public float MinSize;

	/* Max particle size */
	public float MaxSize;

	/* Distance attenuation */
	public float DistanceAttenuation;

	/* Fade treshold */
	public float FadeTreshold;

	/* Max view alpha */
	public float MaxAlpha;

	/* Overall particle scale */
	public float SizeScale;

	/// <summary>
	/// MaxAlpha is not a parameter and always starts at 1.
	/// </summary>
	public GLPointsParams(float minSize, float maxSize, float sizeScale, float fadeTreshold, float distanceAttenuation)
	{
		MinSize = minSize;
		MaxSize = maxSize;
		SizeScale = sizeScale;
		FadeTreshold = fadeTreshold;
		DistanceAttenuation = distanceAttenuation;
		MaxAlpha = 1.0f;
	}
}

/// <summary>
/// Keeps a CPU copy of the point data alongside the native buffer built from it.
/// </summary>
public class GLPointsData
{
	public string name = string.Empty;

	// position and direction
	public Vector3 PointsDataPosition = Vector3.zero;
	public Quaternion PointsDataRotation = Quaternion.identity;

	// points data
	public Vector3[] Points;
	public ColorByte[] Colors;
	public float[] Sizes;

	// params for LineStrips renderer
	public GLPointsParams Params;

	// texture management
	protected Texture2D _tex;
	protected int _texId;

	public Texture2D Tex
	{
		get
		{
			return _tex;
		}
		set
		{
			_tex = value;
			// The native texture pointer is stored as an int; a null texture gives id 0.
			if (_tex != null) _texId = (int)_tex.GetNativeTexturePtr();
			else _texId = 0;
		}
	}

	public int TexId
	{
		get
		{
			return _texId;
		}
	}

	// active render flag
	public bool Active;

	// buffer data
	public PointsArrays VBO;

	// Update vertex buffer position/colors/sizes
	public void UpdateVBO()
	{
		// Rebuilds the whole buffer from Points, Colors and Sizes, so call it after bulk edits to
		// those arrays.
		VBO = GLPoints.GenerateArrays(Points, Colors, Sizes);
	}

	// Set Point Alpha
	public void SetPointAlpha(int index, float alpha)
	{
		// Only the native buffer is updated here, with white at the given alpha; Colors is left
		// unchanged.
		GLPoints.UpdatePointColor(VBO, index, new ColorByte[] { new ColorByte(1, 1, 1, alpha) });
	}

	// Set Point Color (Alpha too)
	public void SetPointColor(int index, Color c)
	{
		Colors[index] = new ColorByte(c.r, c.g, c.b, c.a);
		// Writes both the CPU copy and the native buffer so a later UpdateVBO keeps this colour.
		GLPoints.UpdatePointColor(VBO, index, new ColorByte[] { new ColorByte(c.r, c.g, c.b, c.a) });
	}
	
	// Set Point Position
	public void SetPointPosition(int index, Vector3 p)
	{
		Points[index] = p;
		GLPoints.UpdatePointPosition(VBO, index, new float[] { p.x, p.y, p.z });
	}
}
