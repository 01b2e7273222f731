using UnityEngine;

/// <summary>
/// Fades the point clouds by the camera's distance from the Sun, measured in the reference length
/// that UpdateFix is given (Jupiter's orbit in the current view mode): the belts show around the
/// planets, the stars fade far outside them, and the Milky Way particles fade in at galactic
/// distances.
/// </summary>
public class GalaxyModel : MonoBehaviour
{
	/// <summary>
	/// The Sun's place in the frame of the galaxy points. Star and galaxy points are loaded relative
	/// to the Sun.
	/// </summary>
	public static Vector3 SunPos
	{
		get { return Vector3.zero; }
	}

	public float AsteroidsOpacity { get; private set; }
	public float KuiperOpacity { get; private set; }
	public float StarsOpacity { get; private set; }
	public float GalaxyParticlesOpacity { get; private set; }

	public void UpdateFix(Vector3 cameraPos, float planetScreenSize, Vector3 sunPos, Vector3 refPos)
	{
		float distance = (cameraPos - sunPos).magnitude / Mathf.Max((refPos - sunPos).magnitude, 1e-6f);
		float lg = Mathf.Log(Mathf.Max(distance, 1e-6f), 10f);
		// A body that fills the screen hides the belts behind it.
		float belts = Ramp(planetScreenSize, 2f, 0.5f);
		AsteroidsOpacity = belts * Band(lg, -1.5f, -0.7f, 1.5f, 2.5f);
		KuiperOpacity = belts * Band(lg, -0.5f, 0.5f, 3f, 4f);
		StarsOpacity = 1f - Ramp(lg, 7f, 9f);
		GalaxyParticlesOpacity = Ramp(lg, 6f, 8f);
	}

	static float Ramp(float value, float from, float to)
	{
		return Mathf.Clamp01((value - from) / (to - from));
	}

	static float Band(float value, float inStart, float inEnd, float outStart, float outEnd)
	{
		return Mathf.Min(Ramp(value, inStart, inEnd), 1f - Ramp(value, outStart, outEnd));
	}
}
