using UnityEngine;

/// <summary>
/// Set by a film's curve: the alpha of the colour of every renderer's material in its object and under it.
/// </summary>
public class AnimateMaterial : MonoBehaviour
{
	/// Alpha is the only channel.
	public void Animate(AnimateChannel channel, float value)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			Color color = renderer.material.color;
			color.a = value;
			renderer.material.color = color;
		}
	}
}
