using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the scene's Animation and the named states that SolarSystem waits on. The info states
/// drive CameraManager.AnimatedDistance from their progress; the orrery states move every body's
/// multipliers and radius, and the camera distance, between the two view modes. Each ends on its
/// exact target the frame its state stops.
/// </summary>
public class SolarAnimator : MonoBehaviour
{
	const string InfoAppearState = "info_appear_state";
	const string InfoDisappearState = "info_disappear_state";
	const string InfoCameraState = "info_camera_state";

	static readonly string[] StateNames =
	{
		"list_planets_appear_state", "list_planets_disappear_state", InfoAppearState, InfoDisappearState, InfoCameraState,
		"GlassesSmouthShow", "demo_text_show"
	};
	static readonly float[] StateLengths = { 2f, 2f, 1.5f, 1.5f, 1f, 1f, 3f };

	struct ViewModeStep
	{
		public Planet body;
		public Vector3 from;
		public Vector3 to;
	}

	/// <summary>
	/// Runs 0 to 1 through the playing state; each state's clip lasts as long as this curve.
	/// </summary>
	public float progress;

	Animation _animation;
	string _infoState;
	string _viewModeState;
	readonly List<ViewModeStep> _viewModeSteps = new List<ViewModeStep>();
	float _fromDistanceLn;
	float _toDistanceLn;

	public Animation Animation
	{
		get { return _animation; }
	}

	void Awake()
	{
		_animation = GetComponent<Animation>();
		for (int i = 0; i < StateNames.Length; i++)
		{
			if (_animation.GetClip(StateNames[i]) == null)
			{
				AnimationClip clip = new AnimationClip();
				clip.legacy = true;
				clip.SetCurve("", typeof(SolarAnimator), "progress", AnimationCurve.EaseInOut(0f, 0f, StateLengths[i], 1f));
				_animation.AddClip(clip, StateNames[i]);
			}
		}
	}

	void Update()
	{
		SolarSystem solarSystem = SolarSystem.Instance;
		if (!solarSystem)
		{
			return;
		}
		CameraManager cameraManager = solarSystem.SolarCameraManager;
		if (_infoState != null)
		{
			bool playing = _animation.IsPlaying(_infoState);
			cameraManager.AnimatedDistance = playing ? Mathf.Clamp01(_animation[_infoState].normalizedTime) : 1f;
			if (!playing)
			{
				cameraManager.UpdateInfoAnimation();
				_infoState = null;
			}
		}
		if (_viewModeState != null)
		{
			bool playing = _animation.IsPlaying(_viewModeState);
			float t = playing ? progress : 1f;
			foreach (ViewModeStep step in _viewModeSteps)
			{
				Vector3 v = playing ? Vector3.Lerp(step.from, step.to, t) : step.to;
				step.body.GlobalMultiplier = v.x;
				step.body.LocalMultiplier = v.y;
				step.body.Radius = v.z * step.body.RealRadius;
				step.body.UpdateRings(v.z);
			}
			cameraManager.DistanceLn = Mathf.Lerp(_fromDistanceLn, _toDistanceLn, t);
			cameraManager.Distance = Mathf.Exp(cameraManager.DistanceLn);
			if (!playing)
			{
				_viewModeState = null;
			}
		}
	}

	void PlayFromStart(string state)
	{
		progress = 0f;
		_animation.Stop(state);
		_animation.Play(state);
	}

	public static void AddEvent(AnimationClip clip, float time, string functionName, string param)
	{
		AnimationEvent animationEvent = new AnimationEvent();
		animationEvent.time = time;
		animationEvent.functionName = functionName;
		animationEvent.stringParameter = param;
		clip.AddEvent(animationEvent);
	}

	public void PlayAnimation(string name, int layer, AnimationClip clip, WrapMode mode)
	{
		clip.wrapMode = mode;
		_animation.AddClip(clip, name);
		_animation[name].layer = layer;
		_animation.Play(name);
	}

	/// <summary>
	/// The receiver of the "StopAnimation" event that AddEvent puts on a clip. Ending the planet
	/// rotation lets the planet settle on its target rotation.
	/// </summary>
	void StopAnimation(string name)
	{
		_animation.Stop(name);
		if (name == "rotate_planet_in_info" && SolarSystem.CurrentPlanet != null)
		{
			SolarSystem.CurrentPlanet.PostRotatePlanet();
		}
	}

	public void TurnOrreryOn(SolarSystem solarSystem)
	{
		StartViewMode(solarSystem, true, "list_planets_appear_state");
	}

	public void TurnOrreryOff(SolarSystem solarSystem)
	{
		StartViewMode(solarSystem, false, "list_planets_disappear_state");
	}

	/// <summary>
	/// The targets are those SolarSystem.SetViewMode sets. In orrery mode the main planets take the
	/// selected system's multiplier, its artificial satellites their own, and the moons of other
	/// systems vanish (0); orbits and radii take their orrery factors. Proportional mode sets every
	/// multiplier and factor back to 1 and the orbits to their base. The camera keeps the selected
	/// body's size on screen.
	/// </summary>
	void StartViewMode(SolarSystem solarSystem, bool orrery, string state)
	{
		Planet starSystem = solarSystem.SelectedPlanet;
		while (!starSystem.IsMainPlanet)
		{
			starSystem = starSystem.ParentPlanet;
		}
		solarSystem.TotalMultiplier = starSystem.BaseGlobalMultiplier;
		_viewModeSteps.Clear();
		foreach (Planet body in solarSystem.AllPlanets)
		{
			float global = body.GlobalMultiplier;
			if (!orrery)
			{
				global = 1f;
			}
			else if (body.IsMainPlanet)
			{
				global = solarSystem.TotalMultiplier;
			}
			else if (body.IsArtificialSatellite && body.ParentPlanet == starSystem)
			{
				global = body.BaseGlobalMultiplier;
			}
			else if (body.ParentPlanet != starSystem)
			{
				global = 0f;
			}
			AddStep(body, global, orrery);
		}
		foreach (Planet star in solarSystem.AllStars)
		{
			AddStep(star, orrery ? star.GlobalMultiplier : 1f, orrery);
		}
		CameraManager cameraManager = solarSystem.SolarCameraManager;
		Planet selected = solarSystem.SelectedPlanet;
		_fromDistanceLn = Mathf.Log(cameraManager.Distance);
		_toDistanceLn = _fromDistanceLn + Mathf.Log((orrery ? selected.MultRadius : 1f) * selected.RealRadius / selected.Radius);
		_viewModeState = state;
		PlayFromStart(state);
	}

	void AddStep(Planet body, float global, bool orrery)
	{
		ViewModeStep step = new ViewModeStep();
		step.body = body;
		step.from = new Vector3(body.GlobalMultiplier, body.LocalMultiplier, body.Radius / body.RealRadius);
		step.to = orrery ? new Vector3(global, body.MultOrbit, body.MultRadius) : new Vector3(global, body.BaseMultOrbit, 1f);
		_viewModeSteps.Add(step);
	}

	/// <summary>
	/// Appearing moves the camera to the info framing, 80% of the screen (all of it on an external
	/// screen); disappearing returns it to the distance saved when the info opened.
	/// </summary>
	public void InfoAnimation(SolarSystem solarSystem, bool appear)
	{
		CameraManager cameraManager = solarSystem.SolarCameraManager;
		if (appear)
		{
			float screenPercent = !ExternalScreenManager.HasExternalTexture ? 0.8f : 1.0f;
			cameraManager.PrepareForInfoAnimation(cameraManager.GetDistanceToObjectByScreenSize(screenPercent, solarSystem.SelectedPlanet.Radius));
			_infoState = InfoAppearState;
		}
		else
		{
			cameraManager.PrepareForInfoAnimation(cameraManager.PreviousDistance);
			_infoState = InfoDisappearState;
		}
		PlayFromStart(_infoState);
	}

	/// <summary>
	/// Moves the camera, in the info screen, to the distance given over 1 s: back to the info
	/// framing when the atlas closes, or to a feature's framing.
	/// </summary>
	public void CameraInfoAnimation(SolarSystem solarSystem, float distance)
	{
		solarSystem.SolarCameraManager.PrepareForInfoAnimation(distance);
		_infoState = InfoCameraState;
		PlayFromStart(_infoState);
	}
}
