/*
 * A float AnimatedEntity; Mathf.Lerp clamps t to the range 0 to 1.
 */
using UnityEngine;

namespace Evrerel.Interface
{
	public class AnimatedFloat : AnimatedEntity<float>
	{
		protected override float Interpolate(float from, float to, float t)
		{
			return Mathf.Lerp(from, to, t);
		}
	}
}
