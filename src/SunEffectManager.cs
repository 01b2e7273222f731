using System;
using UnityEngine;

/// <summary>
/// Tracks which body, the Sun or a selected star, the sun surface effect shows. EffectActive and
/// ObjectChanged fire only on a change, so listeners that appear later read the current state.
/// </summary>
public class SunEffectManager
{
	static SunEffectManager _instance;

	public static SunEffectManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SunEffectManager();
			}
			return _instance;
		}
	}

	public event Action<bool> EffectActive;
	public event Action<Transform, Color, Color, bool> ObjectChanged;

	public bool EffectEnabled { get; private set; }
	public Planet EffectPlanet { get; private set; }
	public Color MainColor { get; private set; }
	public Color GlowColor { get; private set; }
	public bool BlurEnabled { get; private set; }

	public static void SetSurfaceEffectParams(SunSurfaceEffect effect, Transform sunTransform, Color mainColor, Color glowColor, bool blur)
	{
		effect.sunTransform = sunTransform;
		effect.sunColor = mainColor;
		effect.enableBlur = blur;
	}

	/// <summary>
	/// The Sun's surface is blurred; a star is too far for its surface to show.
	/// </summary>
	public void ActivateWithSun(Planet sun)
	{
		Activate(sun, true);
	}

	public void ActivateWithStar(Planet star)
	{
		Activate(star, false);
	}

	public void Deactivate()
	{
		if (EffectEnabled)
		{
			EffectEnabled = false;
			if (EffectActive != null)
			{
				EffectActive(false);
			}
		}
	}

	void Activate(Planet planet, bool blur)
	{
		if (planet != EffectPlanet || planet.TargetColor != MainColor || planet.AtmosphereColor != GlowColor || blur != BlurEnabled)
		{
			EffectPlanet = planet;
			MainColor = planet.TargetColor;
			GlowColor = planet.AtmosphereColor;
			BlurEnabled = blur;
			if (ObjectChanged != null)
			{
				ObjectChanged(planet.SurfaceTransform, MainColor, GlowColor, BlurEnabled);
			}
		}
		if (!EffectEnabled)
		{
			EffectEnabled = true;
			if (EffectActive != null)
			{
				EffectActive(true);
			}
		}
	}
}
