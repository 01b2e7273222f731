using UnityEngine;

/// <summary>
/// The sun surface image effect on an eye camera: the sun it follows, its colour and whether blur
/// and shafts are on. Drawing is the renderer's part.
/// </summary>
public class SunSurfaceEffect : MonoBehaviour
{
	public Shader maskShader;
	public Shader screenBlendShader;
	public Shader blurShader;
	public Shader downsampleShader;
	public Shader sunShaftsShader;
	public Transform sunTransform;
	public bool enableBlur;
	public bool enableShaft = true;
	public Color sunColor = Color.white;
}
